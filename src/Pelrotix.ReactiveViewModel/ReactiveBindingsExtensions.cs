/*
 * Extension methods over Reactive.Bindings types. The WithSubscribe overloads attach an execute
 * handler to a command and put the resulting subscription into a disposables collection, so
 * disposing that collection stops the handler. The other methods build reactive properties from
 * one property of an INotifyPropertyChanged source. The read-write kind is synchronised both ways,
 * and the read-only kind follows changes, optionally through a converter. The sampled variants
 * pass on at most the latest change per interval.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrotix.ReactiveViewModel
{
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Reactive.Linq;

    public static class ReactiveBindingsExtensions
    {
        #region WithSubscribe

        public static AsyncReactiveCommand WithSubscribe(this AsyncReactiveCommand command, ICollection<IDisposable> disposables, Func<Task> executeHandler)
        {
            // The library overload receives the subscription's IDisposable in the callback, and
            // AddTo adds it to the caller's collection; the three overloads below follow the same
            // pattern.
            return command.WithSubscribe(executeHandler, x => x.AddTo(disposables));
        }

        public static AsyncReactiveCommand<T> WithSubscribe<T>(this AsyncReactiveCommand<T> command, ICollection<IDisposable> disposables, Func<T, Task> executeHandler)
        {
            return command.WithSubscribe(executeHandler, x => x.AddTo(disposables));
        }

        public static ReactiveCommand WithSubscribe(this ReactiveCommand command, ICollection<IDisposable> disposables, Action executeHandler)
        {
            return command.WithSubscribe(executeHandler, x => x.AddTo(disposables));
        }

        public static ReactiveCommand<T> WithSubscribe<T>(this ReactiveCommand<T> command, ICollection<IDisposable> disposables, Action<T> executeHandler)
        {
            return command.WithSubscribe(executeHandler, x => x.AddTo(disposables));
        }

        #endregion
        #region Property of a source

        public static ReactiveProperty<TValue> ToReactiveProperty<TSource, TValue>(this TSource source, Expression<Func<TSource, TValue>> propertySelector)
            where TSource : INotifyPropertyChanged
        {
            // Two-way link: writing the returned property's Value sets the source property, and
            // source change events update the returned property.
            return source.ToReactivePropertyAsSynchronized(propertySelector);
        }

        public static ReadOnlyReactiveProperty<TValue> ToReadOnlyReactiveProperty<TSource, TValue>(this TSource source, Expression<Func<TSource, TValue>> propertySelector)
            where TSource : INotifyPropertyChanged
        {
            // Passes an identity converter, so a single implementation serves both overloads.
            return source.ToReadOnlyReactiveProperty(propertySelector, x => x);
        }

        public static ReadOnlyReactiveProperty<TConverted> ToReadOnlyReactiveProperty<TSource, TValue, TConverted>(this TSource source, Expression<Func<TSource, TValue>> propertySelector, Func<TValue, TConverted> valueConverter)
            where TSource : INotifyPropertyChanged
        {
            // ObserveProperty pushes the current value when subscribed, so the property starts
            // with the source's value at once, e.g. Value 1 gives 1 before any change.
            return source.ObserveProperty(propertySelector).Select(valueConverter).ToReadOnlyReactiveProperty();
        }

        public static ReadOnlyReactiveProperty<TValue> ToReadOnlyReactiveProperty<TSource, TValue>(this TSource source, TimeSpan interval, Expression<Func<TSource, TValue>> propertySelector)
            where TSource : INotifyPropertyChanged
        {
            return source.ToReadOnlyReactiveProperty(interval, propertySelector, x => x);
        }

        public static ReadOnlyReactiveProperty<TConverted> ToReadOnlyReactiveProperty<TSource, TValue, TConverted>(this TSource source, TimeSpan interval, Expression<Func<TSource, TValue>> propertySelector, Func<TValue, TConverted> valueConverter)
            where TSource : INotifyPropertyChanged
        {
            // The initial push is turned off because Sample would hold it back for up to one
            // interval. Instead the selector is compiled on every call and run on the source for
            // an immediate starting value. Example: Value 1 with converter x * 10 gives 10 at
            // once; after Value becomes 3, 30 arrives at the next tick.
            return source.ObserveProperty(propertySelector, false)
                         .Sample(interval)
                         .Select(valueConverter)
                         .ToReadOnlyReactiveProperty(valueConverter(propertySelector.Compile().Invoke(source)));
        }

        #endregion
    }
}
