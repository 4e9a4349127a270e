/*
 * WPF application entry. OnStartup loads the settings file, or defaults when there is none, and
 * shows the main window with a view model built on those settings and on the app as its
 * dispatcher. OnExit writes that same settings object back, so changes made while the program runs
 * are kept. Dispatch runs each action synchronously on the UI thread's Dispatcher.
 */
using System;
using System.Windows;
using Pelrotix.ImageTweeter.Models;
using Pelrotix.ImageTweeter.ViewModels;

namespace Pelrotix.ImageTweeter
{
    public partial class App : Application, ComiketSystem.ICSActionDispatcher
    {
        #region フィールド

        Settings settings_;

        #endregion

        #region 起動と終了

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            settings_ = Settings.Load(Settings.DefaultFilePath);
            new MainWindow { DataContext = new MainWindowViewModel(settings_, this) }.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            settings_.Save(Settings.DefaultFilePath);
            base.OnExit(e);
        }

        #endregion
        #region ICSActionDispatcher

        public void Dispatch(Action act)
        {
            Dispatcher.Invoke(act);
        }

        #endregion
    }
}
