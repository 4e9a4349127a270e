/*
 * Extension methods that let a reactive view model expose commands, collections and reactive
 * properties as lazily built properties. Each method passes a factory to viewModel.LazyProperty,
 * which uses the calling property's name as the key. In ViewModelWithLazyProperty, that means the
 * factory runs on the first get and later gets return the stored object. The command, collection
 * and plain property helpers also pass the created object to AddTo with viewModel.Disposables.
 * Commands built from a handler also put the handler's subscription there. Shorter overloads
 * forward to fuller ones: an omitted initial executable state becomes true, and an omitted
 * observable becomes Observable.Empty<bool>().
 */
using System;
using System.Threading.Tasks;

namespace Pelrotix.ReactiveViewModel
{
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    public static class ReactiveViewModelExtensions
    {
        #region ReactiveCommand

        /// <summary>
        /// Builds the command with the caller's factory through LazyProperty, then passes the
        /// returned command to AddTo with viewModel.Disposables before handing it back.
        /// </summary>
        public static AsyncReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, Func<AsyncReactiveCommand> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }

        /// <summary>
        /// Same as the factory overload above, for commands whose parameter is of type T.
        /// </summary>
        public static AsyncReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, Func<AsyncReactiveCommand<T>> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }

        /// <summary>
        /// The command's CanExecute follows executableObservable. WithSubscribe attaches
        /// executeHandler and stores that subscription in Disposables, then AddTo adds the command.
        /// Both steps sit inside the factory, so they run only when the factory runs.
        /// </summary>
        public static AsyncReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, IObservable<bool> executableObservable, Func<Task> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => executableObservable
                                .ToAsyncReactiveCommand()
                                .WithSubscribe(viewModel.Disposables, executeHandler)
                                .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        /// <summary>
        /// Typed variant: executeHandler receives the command parameter of type T on each
        /// execution.
        /// </summary>
        public static AsyncReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, IObservable<bool> executableObservable, Func<T, Task> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => executableObservable
                                .ToAsyncReactiveCommand<T>()
                                .WithSubscribe(viewModel.Disposables, executeHandler)
                                .AddTo(viewModel.Disposables)
                                , propertyName);
        }

        /// <summary>
        /// With no observable, the command starts from new AsyncReactiveCommand(). This
        /// WithSubscribe overload hands the handler subscription to the callback, which adds it to
        /// Disposables, and the command is added afterwards.
        /// </summary>
        public static AsyncReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, Func<Task> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => new AsyncReactiveCommand()
                                .WithSubscribe(executeHandler, x =>
                                {
                                    x.AddTo(viewModel.Disposables);
                                })
                                .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        /// <summary>
        /// Typed counterpart of the overload above; each execution passes its T parameter to
        /// executeHandler.
        /// </summary>
        public static AsyncReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, Func<T, Task> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => new AsyncReactiveCommand<T>()
                                .WithSubscribe(executeHandler, x =>
                                {
                                    x.AddTo(viewModel.Disposables);
                                })
                                .AddTo(viewModel.Disposables)
                        , propertyName);
        }


        /// <summary>
        /// Stores the ReactiveCollection from valueProvider under propertyName and passes it to
        /// AddTo with Disposables.
        /// </summary>
        public static ReactiveCollection<T> LazyReactiveCollection<T>(this IReactiveViewModel viewModel, Func<ReactiveCollection<T>> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }



        /// <summary>
        /// Synchronous ReactiveCommand version of the factory overload.
        /// </summary>
        public static ReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, Func<ReactiveCommand> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }

        /// <summary>
        /// Typed synchronous ReactiveCommand version of the factory overload.
        /// </summary>
        public static ReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, Func<ReactiveCommand<T>> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }

        #region custom extension

        /// <summary>
        /// Core synchronous overload that the shorter ones below forward to.
        /// ToReactiveCommand(initialValue) starts CanExecute at initialValue, then follows each
        /// value executableObservable pushes. The handler subscription and the command both end up
        /// in Disposables.
        /// </summary>
        public static ReactiveCommand LazyReactiveCommand(
            this IReactiveViewModel viewModel
            , IObservable<bool> executableObservable
            , bool initialValue
            , Action executeHandler
            , [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => executableObservable
                                    .ToReactiveCommand(initialValue)
                                    .WithSubscribe(viewModel.Disposables, executeHandler)
                                    .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        /// <summary>
        /// Typed form of the core overload; executeHandler gets each execution's T parameter.
        /// </summary>
        public static ReactiveCommand<T> LazyReactiveCommand<T>(
            this IReactiveViewModel viewModel
            , IObservable<bool> executableObservable
            , bool initialValue
            , Action<T> executeHandler
            , [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => executableObservable
                                    .ToReactiveCommand<T>(initialValue)
                                    .WithSubscribe(viewModel.Disposables, executeHandler)
                                    .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        /// <summary>
        /// Passes true as initialValue, so the command is executable until executableObservable
        /// first pushes false.
        /// </summary>
        public static ReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, IObservable<bool> executableObservable, Action executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyReactiveCommand(executableObservable, true, executeHandler, propertyName);
        }

        /// <summary>
        /// Typed form: initialValue is true, and the call forwards to the core overload.
        /// </summary>
        public static ReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, IObservable<bool> executableObservable, Action<T> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyReactiveCommand<T>(executableObservable, true, executeHandler, propertyName);
        }


        /// <summary>
        /// Observable.Empty&lt;bool&gt;() completes without emitting, so CanExecute stays at
        /// initialValue; for example, passing false yields a command that never becomes executable.
        /// </summary>
        public static ReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, bool initialValue, Action executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyReactiveCommand(System.Reactive.Linq.Observable.Empty<bool>(), initialValue, executeHandler, propertyName);

        }

        /// <summary>
        /// Typed form of the fixed-state overload, again using Observable.Empty&lt;bool&gt;().
        /// </summary>
        public static ReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, bool initialValue, Action<T> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyReactiveCommand<T>(System.Reactive.Linq.Observable.Empty<bool>(), initialValue, executeHandler, propertyName);
        }

        /// <summary>
        /// Builds a plain ReactiveCommand with no executable source. The callback records
        /// executeHandler's subscription in Disposables, and AddTo records the command itself.
        /// </summary>
        public static ReactiveCommand LazyReactiveCommand(this IReactiveViewModel viewModel, Action executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => new ReactiveCommand()
                                .WithSubscribe(executeHandler, x =>
                                {
                                    x.AddTo(viewModel.Disposables);
                                })
                                .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        /// <summary>
        /// Typed form of the plain command overload.
        /// </summary>
        public static ReactiveCommand<T> LazyReactiveCommand<T>(this IReactiveViewModel viewModel, Action<T> executeHandler, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(
                        () => new ReactiveCommand<T>()
                                .WithSubscribe(executeHandler, x =>
                                {
                                    x.AddTo(viewModel.Disposables);
                                })
                                .AddTo(viewModel.Disposables)
                        , propertyName);
        }

        #endregion // end custom extension


        #endregion // end ReactiveCommand
        #region ReactiveProperty

        /// <summary>
        /// Stores the ReactiveProperty from valueProvider under propertyName and adds it to
        /// Disposables.
        /// </summary>
        public static ReactiveProperty<T> LazyReactiveProperty<T>(this IReactiveViewModel viewModel, Func<ReactiveProperty<T>> valueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyProperty(valueProvider, propertyName).AddTo(viewModel.Disposables);
        }

        /// <summary>
        /// Wraps the default value in a new ReactiveProperty and forwards to the factory overload.
        /// Because the wrapping sits in a lambda, defaultValueProvider runs only when the factory
        /// does.
        /// </summary>
        public static ReactiveProperty<T> LazyReactiveProperty<T>(this IReactiveViewModel viewModel, Func<T> defaultValueProvider, [CallerMemberName]string propertyName = null)
        {
            return viewModel.LazyReactiveProperty<T>(() => new ReactiveProperty<T>(defaultValueProvider.Invoke()), propertyName);
        }

        /// <summary>
        /// Builds the property with ToReactiveProperty from source and the member picked by
        /// propertySelector. The INotifyPropertyChanged constraint lets that extension observe
        /// changes on source. The result is not passed to AddTo here.
        /// </summary>
        public static ReactiveProperty<TValue> LazyReactivePropertyFrom<TSource, TValue>(
            this IReactiveViewModel viewModel
            , TSource source
            , Expression<Func<TSource, TValue>> propertySelector
            , [CallerMemberName]string propertyName = null)
            where TSource : INotifyPropertyChanged
        {
            return viewModel.LazyProperty(() => source.ToReactiveProperty(propertySelector), propertyName);
        }

        /// <summary>
        /// Read-only counterpart of the overload above, built with ToReadOnlyReactiveProperty.
        /// </summary>
        public static ReadOnlyReactiveProperty<TValue> LazyReadOnlyReactivePropertyFrom<TSource, TValue>(
            this IReactiveViewModel viewModel
            , TSource source
            , Expression<Func<TSource, TValue>> propertySelector
            , [CallerMemberName]string propertyName = null)
            where TSource : INotifyPropertyChanged
        {
            return viewModel.LazyProperty(() => source.ToReadOnlyReactiveProperty(propertySelector), propertyName);
        }

        /// <summary>
        /// valueConverter maps each selected TValue to TConverted before it becomes the property's
        /// value, for example an int count turned into a string label.
        /// </summary>
        public static ReadOnlyReactiveProperty<TConverted> LazyReadOnlyReactivePropertyFrom<TSource, TValue, TConverted>(
            this IReactiveViewModel viewModel
            , TSource source
            , Expression<Func<TSource, TValue>> propertySelector
            , Func<TValue, TConverted> valueConverter
            , [CallerMemberName]string propertyName = null)
            where TSource : INotifyPropertyChanged
        {
            return viewModel.LazyProperty(() => source.ToReadOnlyReactiveProperty(propertySelector, valueConverter), propertyName);
        }



        /// <summary>
        /// If IReactiveViewModel disposed, ReadOnlyReactiveProperty was not dispose.
        /// </summary>
        public static ReadOnlyReactiveProperty<TValue> LazyReadOnlyReactivePropertyFrom<TSource, TValue>(
            this IReactiveViewModel viewModel
            , TimeSpan interval
            , TSource source
            , Expression<Func<TSource, TValue>> propertySelector
            , [CallerMemberName]string propertyName = null)
            where TSource : INotifyPropertyChanged
        {
            // Only creation is deferred; interval is handed unchanged to
            // ToReadOnlyReactiveProperty along with the selector.
            return viewModel.LazyProperty(() => source.ToReadOnlyReactiveProperty(interval, propertySelector), propertyName);
        }

        /// <summary>
        /// Combines the interval overload with a valueConverter applied to each selected value.
        /// </summary>
        public static ReadOnlyReactiveProperty<TConverted> LazyReadOnlyReactivePropertyFrom<TSource, TValue, TConverted>(
            this IReactiveViewModel viewModel
            , TimeSpan interval
            , TSource source
            , Expression<Func<TSource, TValue>> propertySelector
            , Func<TValue, TConverted> valueConverter
            , [CallerMemberName]string propertyName = null)
            where TSource : INotifyPropertyChanged
        {
            return viewModel.LazyProperty(() => source.ToReadOnlyReactiveProperty(interval, propertySelector, valueConverter), propertyName);
        }

        #endregion // ReactiveProperty
    }


}
