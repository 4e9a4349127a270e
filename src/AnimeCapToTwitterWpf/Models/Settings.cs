/*
 * Per-user settings kept as XML: the Twitter sign-in state and credentials plus three path
 * settings, each a notifying property stored through the base class's SetValue. Load returns a
 * default instance when the file does not exist and otherwise deserializes it. Save creates the
 * folder if needed and overwrites the file. XmlSerializer writes and reads only public read/write
 * properties, so every setting needs both accessors.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Pelrotix.ImageTweeter.Models
{
    public class Settings : ComiketSystem.CSBaseNotifyPropertyChanged
    {
        #region フィールド

        /// <summary>
        /// Resolves to Settings.xml inside an AnimeCapToTwitterWpf folder under the current user's
        /// roaming application-data directory.
        /// </summary>
        public static readonly string DefaultFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AnimeCapToTwitterWpf", "Settings.xml");

        bool isTwitterAuthorized_;
        string twitterAccessToken_;
        string twitterAccessTokenSecret_;
        string twitterUserName_;
        string captureDirectory_;
        string live2chInstallDirectory_;
        string janeStyleAaListFilePath_;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; the base is given no dispatcher.
        /// </summary>
        public Settings()
            : base(null)
        {
        }

        #endregion
        #region プロパティ

        public bool IsTwitterAuthorized
        {
            set { SetValue(ref isTwitterAuthorized_, value); }
            get { return isTwitterAuthorized_; }
        }

        public string TwitterAccessToken
        {
            set { SetValue(ref twitterAccessToken_, value); }
            get { return twitterAccessToken_; }
        }

        public string TwitterAccessTokenSecret
        {
            set { SetValue(ref twitterAccessTokenSecret_, value); }
            get { return twitterAccessTokenSecret_; }
        }

        public string TwitterUserName
        {
            set { SetValue(ref twitterUserName_, value); }
            get { return twitterUserName_; }
        }

        public string CaptureDirectory
        {
            set { SetValue(ref captureDirectory_, value); }
            get { return captureDirectory_; }
        }

        public string Live2chInstallDirectory
        {
            set { SetValue(ref live2chInstallDirectory_, value); }
            get { return live2chInstallDirectory_; }
        }

        public string JaneStyleAaListFilePath
        {
            set { SetValue(ref janeStyleAaListFilePath_, value); }
            get { return janeStyleAaListFilePath_; }
        }

        #endregion

        #region 保存と読み込み

        public static Settings Load(string filePath)
        {
            // On a first run there is no file, so every setting starts at null or false.
            if (!File.Exists(filePath))
            {
                return new Settings();
            }
            using (var stream = File.OpenRead(filePath))
            {
                // Malformed XML makes Deserialize throw InvalidOperationException, which this
                // method does not catch.
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
            }
        }

        public void Save(string filePath)
        {
            // File.Create cannot make missing folders, so the directory is created first; the call
            // does nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            // An existing file is truncated and fully rewritten.
            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
            }
        }

        #endregion
    }
}
