/*
 * Small console demo of the reactive view-model library. A Counter model raises PropertyChanged,
 * and a view model exposes it through lazily created members: a constant title, a read-only text
 * that follows Count through a converter, and a command that increments it. Main reads the text,
 * runs the command twice, then changes the model directly, and expects to print count = 0, count =
 * 2 and count = 10.
 */
namespace Pelrotix.ReactiveViewModel.Example
{
    using System;
    using Reactive.Bindings;

    public class Counter : NotifyPropertyChangeBase
    {
        private int count;

        public int Count
        {
            get => this.count;
            // Raises PropertyChanged on every write, even when the value is unchanged.
            set { this.count = value; this.RaisePropertyChanged(nameof(this.Count)); }
        }
    }

    public class CounterViewModel : ReactiveViewModelBase
    {
        public CounterViewModel(Counter counter)
        {
            this.Counter = counter;
        }

        public Counter Counter { get; }

        public string Title => this.LazyProperty(() => "Counter");

        public ReadOnlyReactiveProperty<string> CountText => this.LazyReadOnlyReactivePropertyFrom(this.Counter, x => x.Count, x => $"count = {x}");

        public ReactiveCommand IncrementCommand => this.LazyReactiveCommand(() => this.Counter.Count++);
    }

    public static class Program
    {
        public static void Main()
        {
            var counter = new Counter();
            using (var viewModel = new CounterViewModel(counter))
            {
                Console.WriteLine($"{viewModel.Title}: {viewModel.CountText.Value}");
                viewModel.IncrementCommand.Execute();
                viewModel.IncrementCommand.Execute();
                Console.WriteLine($"after two commands: {viewModel.CountText.Value}");
                counter.Count = 10;
                Console.WriteLine($"after the source changed: {viewModel.CountText.Value}");
            }
        }
    }
}
