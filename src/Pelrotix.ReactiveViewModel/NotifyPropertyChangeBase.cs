/*
 * Minimal base for models that raise INotifyPropertyChanging and INotifyPropertyChanged under a
 * name the caller passes. It stores and compares nothing, so subclasses decide when to raise each
 * event, and a raise with no subscribers does nothing.
 */
namespace Pelrotix.ReactiveViewModel
{
    using System.ComponentModel;

    public class NotifyPropertyChangeBase : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanging(string propertyName)
        {
            this.PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
