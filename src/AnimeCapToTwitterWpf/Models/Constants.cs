/*
 * Compile-time string constants holding the Twitter consumer key and secret.
 */
namespace Pelrotix.ImageTweeter.Models
{
    static class Constants
    {
        // このアプリケーションのTwitterのコンシューマーキーとシークレットをここに入れてください。
        public const string TwitterConsumerKey = "";
        public const string TwitterConsumerSecret = "";
    }
}
