/*
 * View model for the tweeting part of the window. It keeps the Settings passed to its constructor
 * and a Tweeter stored in the base class's property bag, so assigning Tweeter goes through
 * SetValue and its change notification.
 */
using Pelrotix.ImageTweeter.Models;
using Pelrotix.ImageTweeter.Models.Tweeters;
using Pelrotix.ReactiveViewModel;

namespace Pelrotix.ImageTweeter.ViewModels
{
    class TweetControlViewModel : ReactiveViewModelBase
    {
        #region コンストラクタ

        public TweetControlViewModel(Settings settings)
        {
            Settings = settings;
        }

        #endregion
        #region プロパティ

        public Settings Settings { get; }

        public CoreTweeter Tweeter
        {
            set { SetValue(value); }
            get { return GetValue<CoreTweeter>(); }
        }

        #endregion
    }
}
