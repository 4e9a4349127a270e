/*
 * xUnit tests of the reactive view-model library. They cover the property bag's GetValue and
 * SetValue with their change events, and the name-keyed value cache shared by GetOrCreateValue and
 * the Lazy helpers. They also cover lazily created commands and reactive properties disposed
 * together with the view model, and properties that follow a NotifyPropertyChangeBase source
 * directly or sampled over time.
 */
namespace Pelrotix.ReactiveViewModel.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Reactive.Concurrency;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using Reactive.Bindings;
    using Xunit;

    public class ReactiveViewModelTests
    {
        /// <summary>
        /// ReactivePropertyScheduler.SetDefault is static, so the scheduler it sets applies to
        /// every test in the process.
        /// </summary>
        public ReactiveViewModelTests()
        {
            // xunit runs each test under its own SynchronizationContext; commands here follow their observable at once, as in a console program.
            ReactivePropertyScheduler.SetDefault(ImmediateScheduler.Instance);
        }

        public class Source : NotifyPropertyChangeBase
        {
            private int value;

            public int Value
            {
                get => this.value;
                // Raises only PropertyChanged, and on every write, which is what the followed
                // properties listen to.
                set { this.value = value; this.RaisePropertyChanged(nameof(this.Value)); }
            }
        }

        public class ViewModel : ReactiveViewModelBase
        {
            public string Name
            {
                // "none" is what the getter returns while nothing has been stored for Name.
                get => this.GetValue("none");
                // Changed records SetValue's result: true only when the stored value actually
                // changed.
                set => this.Changed = this.SetValue(value);
            }

            public bool Changed { get; private set; }

            /// <summary>
            /// The explicit key "Created" is the same key that LazyProperty uses later in the
            /// tests, which shows that both read one cache.
            /// </summary>
            public object Created(Func<object> provider) => this.GetOrCreateValue(provider, "Created");
        }

        [Fact]
        public void PropertyBagNotifiesChangesOnly()
        {
            var viewModel = new ViewModel();
            var events = new List<string>();
            viewModel.PropertyChanging += (s, e) => events.Add("changing " + e.PropertyName);
            viewModel.PropertyChanged += (s, e) => events.Add("changed " + e.PropertyName);

            Assert.Equal("none", viewModel.Name);
            viewModel.Name = "a";
            Assert.True(viewModel.Changed);
            Assert.Equal("a", viewModel.Name);
            // Exactly one changing/changed pair, in that order, for the first real change.
            Assert.Equal(new[] { "changing Name", "changed Name" }, events);

            // Writing the same value again must return false and raise no event, so the count
            // stays at 2.
            viewModel.Name = "a";
            Assert.False(viewModel.Changed);
            Assert.Equal(2, events.Count);
        }

        [Fact]
        public void ValuesAreCreatedOnce()
        {
            var viewModel = new ViewModel();
            var first = viewModel.Created(() => new object());
            Assert.Same(first, viewModel.Created(() => new object()));
            Assert.Same(first, viewModel.LazyProperty(() => new object(), "Created"));
            Assert.NotSame(first, viewModel.LazyProperty(() => new object(), "Other"));

            var calls = 0;
            // A null result is cached as well, so the factory runs only once over the two calls.
            Assert.Null(viewModel.LazyProperty<object>(() => { calls++; return null; }, "Empty"));
            Assert.Null(viewModel.LazyProperty<object>(() => { calls++; return null; }, "Empty"));
            Assert.Equal(1, calls);

            // A null factory or a null key must throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => viewModel.LazyProperty<object>(null, "Created"));
            Assert.Throws<ArgumentNullException>(() => viewModel.LazyProperty(() => 1, null));
        }

        [Fact]
        public async Task LazyCommandsRunAndAreDisposedWithTheViewModel()
        {
            var viewModel = new ViewModel();
            // The subject has emitted nothing yet; commands built on it start from their own
            // initial state.
            var canExecute = new Subject<bool>();
            var runs = new List<string>();
            var commands = new List<ReactiveCommand>
            {
                viewModel.LazyReactiveCommand(() => runs.Add("action"), "A"),
                viewModel.LazyReactiveCommand(false, () => runs.Add("initial"), "B"),
                viewModel.LazyReactiveCommand(canExecute, () => runs.Add("observable"), "C"),
                viewModel.LazyReactiveCommand(() => new ReactiveCommand(), "D"),
            };
            // Initial value false keeps this command disabled until canExecute emits true.
            var typed = viewModel.LazyReactiveCommand<string>(canExecute, false, x => runs.Add(x), "E");
            var asyncCommand = viewModel.LazyReactiveCommand(() => { runs.Add("async"); return Task.CompletedTask; }, "F");
            var asyncObserving = viewModel.LazyReactiveCommand(canExecute, () => { runs.Add("async observable"); return Task.CompletedTask; }, "H");
            var asyncTyped = viewModel.LazyReactiveCommand<string>(canExecute, x => { runs.Add(x); return Task.CompletedTask; }, "G");

            // Key "A" already exists, so the first command is returned and the new action is
            // ignored.
            Assert.Same(commands[0], viewModel.LazyReactiveCommand(() => runs.Add("again"), "A"));
            Assert.False(commands[1].CanExecute());
            Assert.False(typed.CanExecute());
            canExecute.OnNext(true);
            Assert.True(typed.CanExecute());
            Assert.True(asyncTyped.CanExecute());
            canExecute.OnNext(false);
            Assert.False(commands[2].CanExecute());
            // Re-enabled so that the commands built on canExecute run when executed below.
            canExecute.OnNext(true);

            commands[0].Execute();
            commands[2].Execute();
            typed.Execute("typed");
            await asyncCommand.ExecuteAsync();
            await asyncObserving.ExecuteAsync();
            await asyncTyped.ExecuteAsync("async typed");
            // B is never executed and D has no action of its own, so neither adds an entry; the
            // rest appear in call order.
            Assert.Equal(new[] { "action", "observable", "typed", "async", "async observable", "async typed" }, runs);

            var completed = 0;
            // Disposing the view model must complete every lazily created command: four in the
            // list plus typed gives 5.
            commands.ForEach(x => x.Subscribe(_ => { }, () => completed++));
            typed.Subscribe(_ => { }, () => completed++);
            viewModel.Dispose();
            Assert.Equal(5, completed);
            runs.Clear();
            // After disposal the async commands must no longer run their handlers.
            await asyncCommand.ExecuteAsync();
            await asyncObserving.ExecuteAsync();
            await asyncTyped.ExecuteAsync("after dispose");
            Assert.Empty(runs);
        }

        [Fact]
        public void LazyReactivePropertiesAreCreatedOnceAndDisposedWithTheViewModel()
        {
            var viewModel = new ViewModel();
            var property = viewModel.LazyReactiveProperty(() => 5, "P");
            var collection = viewModel.LazyReactiveCollection(() => new ReactiveCollection<int> { 1 }, "Q");
            // The second factory is ignored, so the value stays 5.
            Assert.Same(property, viewModel.LazyReactiveProperty(() => 6, "P"));
            Assert.Equal(5, property.Value);
            Assert.Same(collection, viewModel.LazyReactiveCollection(() => new ReactiveCollection<int>(), "Q"));

            var changes = 0;
            // Subscribing pushes the current value once, so changes becomes 1. Disposal must stop
            // the notification for 7, so it stays 1.
            property.Subscribe(_ => changes++);
            viewModel.Dispose();
            property.Value = 7;
            Assert.Equal(1, changes);
        }

        [Fact]
        public void PropertiesFollowTheirSource()
        {
            var viewModel = new ViewModel();
            var source = new Source { Value = 1 };
            var readWrite = viewModel.LazyReactivePropertyFrom(source, x => x.Value, "ReadWrite");
            var readOnly = viewModel.LazyReadOnlyReactivePropertyFrom(source, x => x.Value, "ReadOnly");
            var converted = viewModel.LazyReadOnlyReactivePropertyFrom(source, x => x.Value, x => $"#{x}", "Converted");
            // With a 20 ms sample, the starting value is computed directly: 1 * 10 = 10.
            var sampled = viewModel.LazyReadOnlyReactivePropertyFrom(TimeSpan.FromMilliseconds(20), source, x => x.Value, x => x * 10, "Sampled");
            Assert.Equal(10, sampled.Value);

            // The direct followers update synchronously when the source raises PropertyChanged.
            source.Value = 2;
            Assert.Equal(2, readWrite.Value);
            Assert.Equal(2, readOnly.Value);
            Assert.Equal("#2", converted.Value);
            // Writing the two-way property sets the source, whose event then updates the read-only
            // follower.
            readWrite.Value = 3;
            Assert.Equal(3, source.Value);
            Assert.Equal(3, readOnly.Value);

            // Polls for up to 100 × 20 ms = 2 s until a sample tick delivers 3 * 10 = 30.
            for (var i = 0; i < 100 && sampled.Value != 30; i++)
            {
                Thread.Sleep(20);
            }
            Assert.Equal(30, sampled.Value);
        }
    }
}
