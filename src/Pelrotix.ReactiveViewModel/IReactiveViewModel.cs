/*
 * Adds a disposables collection to a view model with lazy properties.
 */
using System;
using System.Collections.Generic;

namespace Pelrotix.ReactiveViewModel
{
    public interface IReactiveViewModel : IViewModelWithLazyProperty, IDisposable
    {
        ICollection<IDisposable> Disposables { get; }
    }
}
