/*
 * Backs the main window: it holds the shared Settings, the TweetControlViewModel that posts
 * tweets, and commands bound to buttons. Twitter sign-in takes three steps in order.
 * OpenTwitterAuthPageCommand starts a CoreTweet OAuth session and opens its authorization page in
 * the browser. The user then types the PIN into TwitterAuthPin. AuthorizeTwitterCommand exchanges
 * session and PIN for tokens, saves them into Settings and gives TweetControlViewModel a new
 * tweeter. The other commands let the user pick folders, the AA list file, or open a link, and
 * failures are shown in message boxes.
 */
using System;
using Pelrotix.ImageTweeter.Models;
using Pelrotix.ImageTweeter.Models.Tweeters;
using CoreTweet;
using System.Windows.Forms;
using System.Reflection;

namespace Pelrotix.ImageTweeter.ViewModels
{
    class MainWindowViewModel : ComiketSystem.CSBaseNotifyPropertyChanged
    {
        #region フィールド

        /// <summary>
        /// Pending OAuth session between opening the authorization page and entering the PIN; it is
        /// null before the first step and again after a successful authorization, which disables
        /// AuthorizeTwitterCommand.
        /// </summary>
        OAuth.OAuthSession session_;
        TweetControlViewModel tweetControlViewModel_;
        Settings settings_;
        string versionName_;
        string twitterAuthPin_;
        DelegateCommand openTwitterAuthPageCommand_;
        DelegateCommand authorizeTwitterCommand_;
        DelegateCommand openCaptureDirectoryCommand_;
        DelegateCommand openLive2chDirectoryCommand_;
        DelegateCommand openJaneStyleAaListFileCommand_;
        DelegateCommand openLinkCommand_;

        #endregion

        #region コンストラクタ

        public MainWindowViewModel(Settings settings, ComiketSystem.ICSActionDispatcher dispatcher)
            : base(dispatcher)
        {
            // A null settings is rejected at once, since the child view model and every command
            // read from it.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.Settings = settings;
            this.TweetControlViewModel = new TweetControlViewModel(settings);

            if (settings.IsTwitterAuthorized)
            {
                // This reads settings_ directly, so it relies on the Settings setter above having
                // stored the argument there. Stored tokens from an earlier run let tweeting work
                // without signing in again.
                this.TweetControlViewModel.Tweeter = new CoreTweeter(
                    Constants.TwitterConsumerKey, Constants.TwitterConsumerSecret,
                    settings_.TwitterAccessToken, settings_.TwitterAccessTokenSecret);

            }
        }

        #endregion
        #region プロパティ

        public TweetControlViewModel TweetControlViewModel
        {
            set { SetValue(ref tweetControlViewModel_, value); } 
            get { return tweetControlViewModel_; }
        }

        public Settings Settings
        {
            set { SetValue(ref settings_, value); }
            get { return settings_; }
        }

        public string VersionName
        {
            get
            {
                if (null == versionName_)
                {
                    var v = Assembly.GetExecutingAssembly().GetName().Version;
                    versionName_ = $"{v.Major}.{v.Minor}.{v.Build}";
                }
                return versionName_;
            }
        }

        public string TwitterAuthPin
        {
            set
            {
                // The can-execute state is refreshed only when the value actually changed, so the
                // authorize button enables as soon as a non-blank PIN is typed after a session
                // exists.
                if (SetValue(ref twitterAuthPin_, value))
                {
                    AuthorizeTwitterCommand.RaiseCanExecuteChanged();
                }
            }
            get { return twitterAuthPin_; }
        }

        public DelegateCommand OpenTwitterAuthPageCommand
        {
            get
            {
                // Created lazily on first get and then reused, so bindings always see the same
                // command instance; the other command properties follow the same pattern.
                return openTwitterAuthPageCommand_ ?? (openTwitterAuthPageCommand_ = new DelegateCommand
                {
                    ExecuteHandler = async param =>
                    {
                        try
                        {
                            // A new session replaces any earlier one, so a PIN from an older page
                            // will no longer match.
                            session_ = await OAuth.AuthorizeAsync(Constants.TwitterConsumerKey, Constants.TwitterConsumerSecret);
                            System.Diagnostics.Process.Start(session_.AuthorizeUri.ToString());
                            // Now that session_ is set, a PIN already typed can make the authorize
                            // button usable right away.
                            AuthorizeTwitterCommand.RaiseCanExecuteChanged();
                        }
                        catch (Exception ex)
                        {
                            ErrMsg("Twitterの認証処理に失敗しました。", ex);
                        }
                    }
                });
            }
        }

        public DelegateCommand AuthorizeTwitterCommand
        {
            get
            {
                return authorizeTwitterCommand_ ?? (authorizeTwitterCommand_ = new DelegateCommand
                {
                    ExecuteHandler = async param =>
                    {
                        try
                        {
                            // The PIN must belong to the page opened for this session_; a wrong or
                            // stale PIN throws here, and nothing in Settings is changed.
                            var tokens = await OAuth.GetTokensAsync(session_, TwitterAuthPin);
                            // Token, secret and the authorized flag are written together, so the
                            // constructor can rebuild the tweeter from them on the next start.
                            settings_.TwitterAccessToken = tokens.AccessToken;
                            settings_.TwitterAccessTokenSecret = tokens.AccessTokenSecret;
                            settings_.IsTwitterAuthorized = true;
                            Settings.TwitterUserName = tokens.ScreenName;
                            this.TweetControlViewModel.Tweeter = new CoreTweeter(tokens);

                            // Clearing the session makes the PIN unusable for a second exchange,
                            // and the refresh that follows greys out the button.
                            session_ = null;
                            authorizeTwitterCommand_.RaiseCanExecuteChanged();
                        }
                        catch (Exception ex)
                        {
                            ErrMsg("認証に失敗しました。", ex);
                        }
                    },
                    CanExecuteHandler = param =>
                    {
                        // Both steps are required: a session from OpenTwitterAuthPageCommand and a
                        // PIN that is not empty or whitespace.
                        return session_ != null && !string.IsNullOrWhiteSpace(TwitterAuthPin);
                    }
                });

            }
        }

        public DelegateCommand OpenCaptureDirectoryCommand
        {
            get
            {
                return openCaptureDirectoryCommand_ ?? (openCaptureDirectoryCommand_ = new DelegateCommand
                {
                    ExecuteHandler = param =>
                    {

                        // The dialog opens on the current capture folder; if the user cancels, the
                        // setting stays as it was.
                        var dlg = new System.Windows.Forms.FolderBrowserDialog();
                        dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                        dlg.SelectedPath = Settings.CaptureDirectory;
                        dlg.ShowNewFolderButton = true;
                        dlg.Description = "キャプチャした画像が保存されるディレクトリを指定してください。";

                        if (System.Windows.Forms.DialogResult.OK == dlg.ShowDialog())
                        {
                            Settings.CaptureDirectory = dlg.SelectedPath;
                        }
                    }
                });
            }
        }

        public DelegateCommand OpenLive2chDirectoryCommand
        {
            get
            {
                return openLive2chDirectoryCommand_ ?? (openLive2chDirectoryCommand_ = new DelegateCommand
                {
                    ExecuteHandler = param =>
                    {
                        // This works the same way as the capture folder picker, but for the
                        // Live2ch install folder.
                        var dlg = new System.Windows.Forms.FolderBrowserDialog();
                        dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                        dlg.SelectedPath = Settings.Live2chInstallDirectory;
                        dlg.ShowNewFolderButton = true;
                        dlg.Description = "Live2chのインストールディレクトリを指定してください。";

                        if (DialogResult.OK == dlg.ShowDialog())
                        {
                            Settings.Live2chInstallDirectory = dlg.SelectedPath;
                        }
                    }
                });
            }
        }

        public DelegateCommand OpenJaneStyleAaListFileCommand
        {
            get
            {
                return openJaneStyleAaListFileCommand_ ?? (openJaneStyleAaListFileCommand_ = new DelegateCommand
                {
                    ExecuteHandler = param =>
                    {
                        // The current path is preselected, and the first filter limits the list to
                        // .txt files.
                        var dlg = new Microsoft.Win32.OpenFileDialog
                        {
                            FileName = Settings.JaneStyleAaListFilePath,
                            CheckPathExists = true,
                            Filter ="テキストファイル (*.txt)|*.txt|すべてのファイル|*.*",
                            FilterIndex = 0, 
                            Title = "JaneStyleのAAList.txtを選択してください。"
                        };

                        // ShowDialog returns a nullable bool, so comparing with true treats both
                        // cancel and null as "no selection".
                        if (true == dlg.ShowDialog(System.Windows.Application.Current.MainWindow))
                        {
                            Settings.JaneStyleAaListFilePath = dlg.FileName;
                        }

                    }
                });
            }
        }

        public DelegateCommand OpenLinkCommand
        {
            get
            {
                if (openLinkCommand_ == null)
                {
                    openLinkCommand_ = new DelegateCommand
                    {
                        ExecuteHandler = param =>
                        {
                            try
                            {
                                // A Uri is turned into text first, so both Uri and string
                                // parameters reach Process.Start; any other parameter type does
                                // nothing.
                                if (param is Uri)
                                {
                                    param = ((Uri)param).ToString();
                                }

                                if (param is string)
                                {
                                    System.Diagnostics.Process.Start((string)param);
                                }
                            }
                            catch (Exception)
                            {
                                // Unlike ErrMsg, this message leaves out the exception details.
                                System.Windows.MessageBox.Show("URIのオープンに失敗しました。", "エラー", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                    };
                }
                return openLinkCommand_;
            }
        }

        #endregion


        #region メッセージ処理

        void ErrMsg(string msg)
        {
            System.Windows.MessageBox.Show(msg, "エラー - アニメキャプとか呟くあれ", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        /// <summary>
        /// The exception's full ToString, meaning its type, message and stack trace, is appended
        /// under a heading so the user can report it.
        /// </summary>
        void ErrMsg(string msg, Exception ex)
        {
            ErrMsg($"{msg}\n\n【例外情報】\n{ex.ToString()}");
        }

        #endregion
    }
}
