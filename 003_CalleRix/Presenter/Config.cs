using System;
using System.IO;
using System.Xml.Serialization;

namespace Presenter
{
    /// <summary>
    /// The program's settings, kept as XML in CalleRix\Config.xml under the user's application
    /// data folder.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The folder the archive shows; MainWindow creates its RECYCLE BIN folder.
        /// </summary>
        public string DocumentRoot { get; set; }

        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Where the update check reads the version file: an http(s) or file: URL.
        /// </summary>
        public string UpdateUrl { get; set; }

        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalleRix", "Config.xml"); }
        }

        /// <summary>
        /// Reads the settings file, or gives the defaults where it is missing.
        /// </summary>
        public static Config Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Config
                {
                    DocumentRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CalleRix"),
                    AutoUpdate = true,
                    UpdateUrl = ""
                };
            }
            using (FileStream stream = File.OpenRead(FilePath))
                return (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (FileStream stream = File.Create(FilePath))
                new XmlSerializer(typeof(Config)).Serialize(stream, this);
        }
    }
}
