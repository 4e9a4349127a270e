/*
 * Keeps property values in a dictionary keyed by property name and raises changing and changed
 * notifications around each write. GetOrCreateValue backs lazy properties, GetValue reads with a
 * fallback, and SetValue writes only new or differing values. CallerMemberName lets accessors omit
 * their own name.
 */
namespace Pelrotix.ReactiveViewModel
{
    using Reactive.Bindings;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    public class ViewModelWithPropertyBag : NotifyPropertyChangeBase
    {
        /// <summary>
        /// Values are stored as object, so every read checks the type. The attribute keeps the bag
        /// out of data-contract serialization.
        /// </summary>
        [IgnoreDataMember]
        private Dictionary<string, object> PropertyBag { get; } = new Dictionary<string, object>();

        protected TValue GetOrCreateValue<TValue>(Func<TValue> newValueProvider, [CallerMemberName] string propertyName = null)
        {
            if (newValueProvider == null) throw new ArgumentNullException(nameof(newValueProvider));
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

            // A stored null counts as a hit, so a provider that returned null is not called again
            // and later gets yield default(TValue). A stored value of another type falls through
            // and is replaced.
            if (this.PropertyBag.TryGetValue(propertyName, out var value) && (value is TValue || value == null))
            {
                return value is TValue v ? v : default(TValue);
            }
            else
            {
                var newValue = newValueProvider.Invoke();
                this.RaisePropertyChanging(propertyName);
                this.PropertyBag[propertyName] = newValue;
                this.RaisePropertyChanged(propertyName);
                return newValue;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected virtual T GetValue<T>(T defaultValue = default(T), [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) { throw new ArgumentNullException(nameof(propertyName)); }

            // GetValue never writes: a missing key, a stored null or a value of another type all
            // return defaultValue.
            if (this.PropertyBag.TryGetValue(propertyName, out var value) && value is T v)
            {
                return v;
            }
            else
            {
                return defaultValue;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected virtual bool SetValue<T>(
                    T value
                    , Action<T, T> onChanging = null
                    , Action<T, T> onChanged = null
                    , IEqualityComparer<T> equalityComparer = null
                    , [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) { throw new ArgumentNullException(nameof(propertyName)); }

            var isContainValue = this.PropertyBag.TryGetValue(propertyName, out var propertyValue);
            var oldValue = propertyValue is T typedValue ? typedValue : default(T);

            // A missing key always writes, even when value equals default(T). For example, the
            // first SetValue(0) returns true, and repeating it returns false.
            if (isContainValue == false || !(equalityComparer ?? EqualityComparer<T>.Default).Equals(oldValue, value))
            {
                onChanging?.Invoke(oldValue, value);
                this.RaisePropertyChanging(propertyName);
                this.PropertyBag[propertyName] = value;
                onChanged?.Invoke(oldValue, value);
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }
    }
}
