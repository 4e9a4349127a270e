/*
 * Public lazy-property entry point that rejects null arguments and then delegates to the property
 * bag's get-or-create lookup, so the value provider runs only when no usable stored value exists.
 */
namespace Pelrotix.ReactiveViewModel
{
    using System;
    using System.Runtime.CompilerServices;

    public class ViewModelWithLazyProperty : ViewModelWithPropertyBag, IViewModelWithLazyProperty
    {
        public T LazyProperty<T>(Func<T> initialValueProvider, [CallerMemberName] string propertyName = null)
        {
            if (initialValueProvider == null) { throw new ArgumentNullException(nameof(initialValueProvider)); }
            if (propertyName == null) { throw new ArgumentNullException(nameof(propertyName)); }
            return GetOrCreateValue(initialValueProvider, propertyName);
        }
    }
}
