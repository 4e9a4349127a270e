/*
 * Contract for returning a property value built on demand and keyed by name.
 */
using System;

namespace Pelrotix.ReactiveViewModel
{
    using System.Runtime.CompilerServices;

    public interface IViewModelWithLazyProperty
    {
        T LazyProperty<T>(Func<T> initialValueProvider, [CallerMemberName] string propertyName = null);
    }
}
