/*
 * Gives each test a fresh folder under the system temp path, with helpers that create directories,
 * text files, binders and JPEG images in it. Each helper creates parent folders as needed. Dispose
 * deletes the whole tree.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CalleRix.Tests
{
    /// <summary>
    /// A temporary folder for one test, removed afterwards.
    /// </summary>
    public sealed class TempTree : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form gives each instance its own folder.
        /// </summary>
        public string Root { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "callerix-" + Guid.NewGuid().ToString("N"))).FullName;

        public string Dir(string relative) => Directory.CreateDirectory(Path.Combine(Root, relative)).FullName;

        public string File(string relative, string text = "x")
        {
            string path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        public string Binder(string relative)
        {
            string path = Dir(relative);
            // Tests show that the _binder_ file makes the folder load as a binder.
            System.IO.File.WriteAllText(Path.Combine(path, "_binder_"), "A");
            return path;
        }

        public string Jpeg(string relative, int width, int height)
        {
            string path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A blank bitmap of the given pixel size is saved, so only its dimensions matter.
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(path, ImageFormat.Jpeg);
            return path;
        }

        public void Dispose() => Directory.Delete(Root, true);
    }
}
