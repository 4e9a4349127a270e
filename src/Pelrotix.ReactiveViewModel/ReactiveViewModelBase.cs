/*
 * View-model base that owns a CompositeDisposable. Everything added to Disposables is disposed
 * together by Dispose, and anything added after that is disposed immediately.
 */
namespace Pelrotix.ReactiveViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Reactive.Disposables;

    public class ReactiveViewModelBase : ViewModelWithLazyProperty, IReactiveViewModel
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public ICollection<IDisposable> Disposables => this.disposables;

        public void Dispose()
        {
            this.disposables.Dispose();
        }
    }
}
