/*
 * xUnit tests of the main window's view model and of settings persistence. A dispatcher that runs
 * actions inline keeps notifications on the test thread. The tests check that saved credentials
 * become a Tweeter only while IsTwitterAuthorized is set, that VersionName is the assembly's
 * Major.Minor.Build, that a PIN alone does not enable authorisation, and that every setting
 * round-trips through an XML file.
 */
using System;
using System.IO;
using Pelrotix.ImageTweeter.Models;
using Pelrotix.ImageTweeter.ViewModels;
using Xunit;

namespace Pelrotix.ImageTweeter.Tests
{
    public class MainWindowViewModelTests
    {
        /// <summary>
        /// Runs each action at once on the calling thread, so no WPF Dispatcher is needed.
        /// </summary>
        class Dispatcher : ComiketSystem.ICSActionDispatcher
        {
            public void Dispatch(Action act)
            {
                act();
            }
        }

        [Fact]
        public void SavedSignInIsRestored()
        {
            var settings = new Settings { IsTwitterAuthorized = true, TwitterAccessToken = "token", TwitterAccessTokenSecret = "secret" };
            var tokens = new MainWindowViewModel(settings, new Dispatcher()).TweetControlViewModel.Tweeter.Tokens;
            Assert.Equal("token", tokens.AccessToken);
            Assert.Equal("secret", tokens.AccessTokenSecret);

            // The same settings keep their token but have the flag cleared, so a null Tweeter
            // shows that the flag alone decides.
            settings.IsTwitterAuthorized = false;
            Assert.Null(new MainWindowViewModel(settings, new Dispatcher()).TweetControlViewModel.Tweeter);
            Assert.Throws<ArgumentNullException>(() => new MainWindowViewModel(null, new Dispatcher()));
        }

        [Fact]
        public void VersionNameIsTheProgramsVersion()
        {
            var version = typeof(MainWindowViewModel).Assembly.GetName().Version;
            Assert.Equal($"{version.Major}.{version.Minor}.{version.Build}", new MainWindowViewModel(new Settings(), new Dispatcher()).VersionName);
        }

        [Fact]
        public void AuthorizationNeedsASession()
        {
            var viewModel = new MainWindowViewModel(new Settings(), new Dispatcher());
            var raised = 0;
            viewModel.AuthorizeTwitterCommand.CanExecuteChanged += (s, e) => raised++;
            viewModel.TwitterAuthPin = "1234567";
            // Setting the PIN must raise CanExecuteChanged exactly once, yet with no session
            // started the command must still be disabled.
            Assert.Equal(1, raised);
            Assert.False(viewModel.AuthorizeTwitterCommand.CanExecute(null));
        }

        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            // A fresh GUID folder means Load first sees a missing file and Save has to create the
            // folder.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.xml");
            Assert.Null(Settings.Load(path).TwitterAccessToken);

            new Settings
            {
                IsTwitterAuthorized = true,
                TwitterAccessToken = "token",
                TwitterAccessTokenSecret = "secret",
                TwitterUserName = "user",
                CaptureDirectory = "capture",
                Live2chInstallDirectory = "live2ch",
                JaneStyleAaListFilePath = "AAList.txt",
            }.Save(path);
            var loaded = Settings.Load(path);
            // The folder is deleted before the asserts run, so a failing assert does not leave it
            // behind.
            Directory.Delete(Path.GetDirectoryName(path), true);

            Assert.True(loaded.IsTwitterAuthorized);
            Assert.Equal(
                new[] { "token", "secret", "user", "capture", "live2ch", "AAList.txt" },
                new[] { loaded.TwitterAccessToken, loaded.TwitterAccessTokenSecret, loaded.TwitterUserName, loaded.CaptureDirectory, loaded.Live2chInstallDirectory, loaded.JaneStyleAaListFilePath });
        }
    }
}
