/*
 * Holds a CoreTweet Tokens set for posting. It is either built from the consumer and access
 * credentials through Tokens.Create or taken as given, and it is exposed unchanged.
 */
using CoreTweet;

namespace Pelrotix.ImageTweeter.Models.Tweeters
{
    class CoreTweeter
    {
        #region コンストラクタ

        public CoreTweeter(string consumerKey, string consumerSecret, string accessToken, string accessTokenSecret)
            : this(Tokens.Create(consumerKey, consumerSecret, accessToken, accessTokenSecret))
        {
        }

        public CoreTweeter(Tokens tokens)
        {
            Tokens = tokens;
        }

        #endregion
        #region プロパティ

        public Tokens Tokens { get; }

        #endregion
    }
}
