// Stands in for the Windows API Code Pack's Shell objects: only the members the archive manager
// calls. A thumbnail is the file itself decoded by WPF at a medium size; a folder has none.
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public enum ShellThumbnailFormatOption
    {
        Default,
        IconOnly
    }

    public class ShellObject : IDisposable
    {
        internal ShellObject(string path)
        {
            Thumbnail = new ShellThumbnail(path);
        }

        public ShellThumbnail Thumbnail { get; private set; }

        /// <summary>
        /// A ShellFolder for a directory, a ShellFile for a file.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            if (Directory.Exists(parsingName))
                return new ShellFolder(parsingName);
            return ShellFile.FromFilePath(parsingName);
        }

        public void Dispose()
        {
        }
    }

    public class ShellFile : ShellObject
    {
        private ShellFile(string path)
            : base(path)
        {
        }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);
            return new ShellFile(path);
        }
    }

    public class ShellFolder : ShellObject
    {
        internal ShellFolder(string path)
            : base(path)
        {
        }
    }

    public class ShellThumbnail
    {
        private const int MediumSize = 96;
        private readonly string _path;

        internal ShellThumbnail(string path)
        {
            _path = path;
        }

        public ShellThumbnailFormatOption FormatOption { get; set; }

        /// <summary>
        /// The file decoded at 96 pixels wide; null for a folder or with IconOnly. Throws when the
        /// file is not an image WPF can decode.
        /// </summary>
        public BitmapSource MediumBitmapSource
        {
            get
            {
                if (FormatOption == ShellThumbnailFormatOption.IconOnly || Directory.Exists(_path))
                    return null;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.DecodePixelWidth = MediumSize;
                image.UriSource = new Uri(_path, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
