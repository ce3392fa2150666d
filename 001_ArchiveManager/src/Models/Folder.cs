/*
 * Builds an in-memory tree of directories. Each constructor scans its non-hidden subdirectories
 * recursively and makes a Binder wherever a "_binder_" marker file exists, otherwise a Folder. The
 * create, rename, delete and copy methods change the disk and then keep _subFolders in step, but
 * the list is never re-read from disk. WriteToPdf walks the tree depth-first, adding one page per
 * JPG. Binder differs from Folder only in its category and thumbnail.
 */
using PdfSharp.Pdf;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace ArchiveManager.Models
{
    /// <summary>
    /// Represents a directory in the file tree.
    /// </summary>
    public class Folder : Document
    {
        /// <summary>
        /// Holds the subfolders found at construction plus those added or removed through this
        /// instance's own methods.
        /// </summary>
        private IList<Folder> _subFolders;

        public IList<Folder> SubFolders { get { return _subFolders; } }

        public Folder(string filePath)
            : base(filePath)
        {
            Category = DocumentCategory.Folder;
            _subFolders = new List<Folder>();
            // Recursion happens here, so building a Folder scans its whole visible subtree up
            // front.
            foreach (string subDir in Directory.GetDirectories(filePath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(subDir);
                if (!dirInfo.Attributes.HasFlag(FileAttributes.Hidden))
                {
                    // The marker is found even though it is hidden, since GetFiles does not filter
                    // on attributes.
                    if (Directory.GetFiles(subDir, "_binder_", SearchOption.TopDirectoryOnly).Length > 0)
                        _subFolders.Add(new Binder(subDir));
                    else
                        _subFolders.Add(new Folder(subDir));
                }
            }
        }

        public override ImageSource GetThumbnail()
        {
            // IconOnly asks for the folder icon rather than a content preview; unlike Binder, any
            // exception here reaches the caller.
            using (var shell = Microsoft.WindowsAPICodePack.Shell.ShellObject.FromParsingName(FilePath) as Microsoft.WindowsAPICodePack.Shell.ShellFolder)
            {
                shell.Thumbnail.FormatOption = Microsoft.WindowsAPICodePack.Shell.ShellThumbnailFormatOption.IconOnly;
                return shell.Thumbnail.MediumBitmapSource;
            }
        }

        /// <summary>
        /// Search documents directly in this folder by the filter.
        /// </summary>
        /// <param name="filter">Filter string.</param>
        public IList<Document> GetDocuments(string filter)
        {
            List<Document> documents = new List<Document>();
            // The hidden check keeps the binder marker, and any other hidden file, out of the
            // list.
            foreach (string file in Directory.GetFiles(FilePath, filter))
            {
                FileInfo fileInfo = new FileInfo(file);
                if (!fileInfo.Attributes.HasFlag(FileAttributes.Hidden))
                    documents.Add(new Document(file));
            }
            return documents;
        }

        public IList<Document> GetDocuments(DocumentCategory category)
        {
            // Categories missing from this table (Others, Folder, Binder) yield an empty list.
            Dictionary<DocumentCategory, string[]> filters = new Dictionary<DocumentCategory, string[]>
            {
                { DocumentCategory.Image, new string[] { "*.jpg", "*.tif", "*.png", "*.bmp", "*.gif" } },
                { DocumentCategory.Video, new string[] { "*.wmv", "*.mp4" } },
                { DocumentCategory.PDF, new string[] { "*.pdf" } }
            };
            List<Document> documents = new List<Document>();
            if (filters.ContainsKey(category))
            {
                string[] fileFilters = filters[category];
                // Each pattern runs in turn, so the results are grouped by pattern, all JPGs
                // before TIFs, and so on.
                foreach (string fileFilter in fileFilters)
                    documents.AddRange(GetDocuments(fileFilter));
            }
            return documents;
        }

        public Folder CreateSubFolder(string name)
        {
            // An existing sub-folder of that name is not created or listed again.
            if (Directory.Exists(Path.Combine(FilePath, name)))
                return null;
            // Exists is checked on the returned info as a guard; either failure path returns null
            // without touching the list.
            DirectoryInfo subFolder = Directory.CreateDirectory(Path.Combine(FilePath, name));
            if (!subFolder.Exists)
                return null;
            var folder = new Folder(subFolder.FullName);
            _subFolders.Add(folder);
            return folder;
        }

        public Binder CreateBinder(string name)
        {
            // CreateDirectory also succeeds for an existing directory, so an existing plain folder
            // of that name is turned into a binder by adding the marker.
            DirectoryInfo subFolder = Directory.CreateDirectory(Path.Combine(FilePath, name));
            string tplFile = Path.Combine(subFolder.FullName, "_binder_");
            File.WriteAllText(tplFile, "A");
            // Hiding the marker keeps it out of GetDocuments listings while the Folder constructor
            // still detects it.
            File.SetAttributes(tplFile, FileAttributes.Hidden);
            var binder = new Binder(subFolder.FullName);
            // A folder of that name already listed here gives way to the binder, not listed twice.
            _subFolders.Remove(_subFolders.FirstOrDefault(x => x.FilePath.Equals(binder.FilePath, System.StringComparison.CurrentCultureIgnoreCase)));
            _subFolders.Add(binder);
            return binder;
        }

        /// <summary>
        /// Returns a new Folder, or Binder for a binder, for the moved path; this instance still
        /// refers to the old path.
        /// </summary>
        public Folder Rename(string newName)
        {
            // The new name stays under the same parent; the parent's SubFolders still holds this
            // instance until the caller replaces it.
            string newPath = Path.Combine(Path.GetDirectoryName(FilePath), newName);
            Directory.Move(FilePath, newPath);
            // The new instance rescans the moved subtree from disk.
            return this is Binder ? new Binder(newPath) : new Folder(newPath);
        }

        public void DeleteSubFolder(Folder subFolder)
        {
            // Deletes all contents on disk first; if that throws, the list is left unchanged.
            Directory.Delete(subFolder.FilePath, true);
            _subFolders.Remove(subFolder);
        }

        public Folder CopyFolder(string sourcePath)
        {
            string targetPath = Path.Combine(FilePath, Path.GetFileName(sourcePath));
            // An existing target stops the copy with null; in the recursive calls below that null
            // is ignored.
            if (Directory.Exists(targetPath))
                return null;
            Directory.CreateDirectory(targetPath);

            string[] files = Directory.GetFiles(sourcePath);
            bool isBinder = false;
            foreach (string srcFile in files)
            {
                // Copying the marker along with the other files lets the copy keep its Binder
                // type.
                if (Path.GetFileName(srcFile) == "_binder_")
                    isBinder = true;
                File.Copy(srcFile, Path.Combine(targetPath, Path.GetFileName(srcFile)));
            }
            // The copy is built before its subdirectories exist, so it starts with no subfolders;
            // each recursive CopyFolder call below adds its result to folder's own list.
            var folder = isBinder ? new Binder(targetPath) : new Folder(targetPath);
            _subFolders.Add(folder);

            string[] dirs = Directory.GetDirectories(sourcePath);
            foreach (string srcDir in dirs)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(srcDir);
                // Hidden subdirectories are skipped, though hidden files above were copied.
                if (!dirInfo.Attributes.HasFlag(FileAttributes.Hidden))
                    folder.CopyFolder(srcDir);
            }
            return folder;
        }

        public Document CopyDocument(string sourcePath)
        {
            string targetFile = Path.Combine(FilePath, Path.GetFileName(sourcePath));
            // Unlike the folder methods, the copied document is not stored anywhere in this
            // Folder.
            if (File.Exists(targetFile))
                return null;
            File.Copy(sourcePath, targetFile);
            return new Document(targetFile);
        }

        public override void WriteToPdf(PdfDocument pdf)
        {
            // Only "*.jpg" files are added here, so PNG and other images in the tree produce no
            // pages; this folder's pages come before those of its subfolders.
            GetDocuments("*.jpg").ToList().ForEach(x => x.WriteToPdf(pdf));
            SubFolders.ToList().ForEach(x => x.WriteToPdf(pdf));
        }
    }

    /// <summary>
    /// A folder marked by a hidden "_binder_" file; it keeps all Folder behaviour.
    /// </summary>
    public class Binder : Folder
    {
        public Binder(string folderPath)
            : base(folderPath)
        {
            Category = DocumentCategory.Binder;
        }

        /// <summary>
        /// Default format asks the shell for a content thumbnail; any failure gives null.
        /// </summary>
        public override ImageSource GetThumbnail()
        {
            try
            {
                using (var shell = Microsoft.WindowsAPICodePack.Shell.ShellObject.FromParsingName(FilePath) as Microsoft.WindowsAPICodePack.Shell.ShellFolder)
                {
                    shell.Thumbnail.FormatOption = Microsoft.WindowsAPICodePack.Shell.ShellThumbnailFormatOption.Default;
                    return shell.Thumbnail.MediumBitmapSource;
                }
            }
            catch { }
            return null;
        }
    }
}
