// Stand-in for CSBaseNotifyPropertyChanged and ICSActionDispatcher of the ComiketSystem library, which can't be had here: only the members the program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ComiketSystem
{
    public interface ICSActionDispatcher
    {
        void Dispatch(Action act);
    }

    public class CSBaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        readonly ICSActionDispatcher dispatcher_;

        public CSBaseNotifyPropertyChanged(ICSActionDispatcher dispatcher)
        {
            dispatcher_ = dispatcher;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            Action raise = () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (dispatcher_ != null)
            {
                dispatcher_.Dispatch(raise);
            }
            else
            {
                raise();
            }
            return true;
        }
    }
}
