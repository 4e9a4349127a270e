/*
 * An ICommand whose behaviour comes from settable delegates. With no CanExecuteHandler the command
 * is always executable, and with no ExecuteHandler, Execute does nothing. CanExecuteChanged fires
 * only when RaiseCanExecuteChanged is called, so the owner must call it whenever the condition may
 * have changed.
 */
using System;
using System.Windows.Input;

namespace Pelrotix.ImageTweeter.ViewModels
{
    class DelegateCommand : ICommand
    {
        #region プロパティ

        public Action<object> ExecuteHandler { set; get; }

        public Func<object, bool> CanExecuteHandler { set; get; }

        #endregion
        #region ICommand

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return CanExecuteHandler == null || CanExecuteHandler(parameter);
        }

        public void Execute(object parameter)
        {
            ExecuteHandler?.Invoke(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
