/*
 * Exercises the folder tree built over a temporary directory: loading, binders (folders holding a
 * _binder_ marker file), tag lookups, creating, renaming, deleting and pasting. Most tests build a
 * RootFolder from disk and act on its FolderViewModel nodes. They then check both the file system
 * and the in-memory SubFolders, so the two must stay in step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArchiveManager.Models;
using ArchiveManager.ViewModels;
using Xunit;

namespace CalleRix.Tests
{
    public class FolderTreeTests
    {
        /// <summary>
        /// Sorted, so the assertions do not depend on the order in which the tree lists its
        /// entries.
        /// </summary>
        private static string[] Names(IEnumerable<DocumentViewModel> documents) =>
            documents.Select(x => x.DisplayName).OrderBy(x => x).ToArray();

        [Fact]
        public void TreeLoadsSubFoldersAndBindersWithoutHiddenFolders()
        {
            using var t = new TempTree();
            t.Dir("a/b");
            t.Binder("stack");
            t.Dir(".hidden");

            var root = new RootFolder(t.Root);

            // The folder whose name starts with a dot is left out, and the nested folder b is
            // listed only under a.
            Assert.Equal(new[] { "a", "stack" }, Names(root.SubFolders));
            var a = root.SubFolders.Single(x => x.DisplayName == "a");
            Assert.False(a.IsBinder);
            Assert.Equal(new[] { "b" }, Names(a.SubFolders));
            Assert.True(root.SubFolders.Single(x => x.DisplayName == "stack").IsBinder);
        }

        [Fact]
        public void TagLookupsWalkTheTreeAndStopAtBinders()
        {
            using var t = new TempTree();
            t.File("top.jpg");
            t.File("a/inner.png");
            t.File("a/movie.mp4");
            t.Binder("a/stack");
            t.Binder("a/stack/nested");
            t.File("RECYCLE BIN/deleted.jpg");
            t.Binder("RECYCLE BIN/deleted stack");
            var root = new RootFolder(t.Root);

            // The view model is built only for its effect on the tree. The expected results below
            // leave out deleted.jpg in the recycle bin, yet still list the binder inside it.
            new ArchiveManagerViewModel(root, root.FindFolder(Path.Combine(t.Root, "RECYCLE BIN")));

            // With true, the lookup descends into subfolders and finds inner.png but not
            // movie.mp4; with false, only the root's own files count.
            Assert.Equal(new[] { "inner.png", "top.jpg" }, Names(root.GetAllDocuments(DocumentCategory.Image, true)));
            Assert.Equal(new[] { "top.jpg" }, Names(root.GetAllDocuments(DocumentCategory.Image, false)));
            var binders = new List<FolderViewModel>();
            root.FindAllBinders(binders);
            // nested is absent because the walk does not enter the stack binder that holds it.
            Assert.Equal(new[] { "deleted stack", "stack" }, Names(binders));
        }

        [Fact]
        public void StackAndUnstackBuildingBlocksMoveFilesThroughABinder()
        {
            using var t = new TempTree();
            string[] files = { t.File("p1.jpg", "1"), t.File("p2.jpg", "2") };
            var root = new RootFolder(t.Root);

            var binder = root.CreateBinder("p1");
            Assert.True(binder.IsBinder);
            Assert.Equal(2, binder.CopyFiles(files).Count);
            // The originals are deleted, so the copy back below can only come from the binder.
            files.ToList().ForEach(File.Delete);
            // Stacking again onto the same name lists the binder once, in the tree and its folder.
            binder = root.CreateBinder("p1");
            Assert.Same(binder, root.SubFolders.Single());
            var folder = new Folder(t.Root);
            // A separate Folder model of the same directory also keeps a single entry when given
            // the existing name.
            folder.CreateBinder("p1");
            Assert.Single(folder.SubFolders);

            // The _binder_ marker is left out, so only the page files are copied back to the root.
            string[] pages = binder.GetLocalDocuments().Select(x => x.FilePath).Where(x => Path.GetFileName(x) != "_binder_").ToArray();
            Assert.Equal(new[] { "p1.jpg", "p2.jpg" }, Names(root.CopyFiles(pages)));
            // p2.jpg comes back with its own content, "2".
            Assert.Equal("2", File.ReadAllText(files[1]));

            binder.Delete();
            Assert.False(Directory.Exists(binder.FilePath));
            Assert.Empty(root.SubFolders);
        }

        [Fact]
        public void FolderIsCreatedRenamedAndDeleted()
        {
            using var t = new TempTree();
            var root = new RootFolder(t.Root);

            var created = root.Create("new");
            Assert.True(Directory.Exists(Path.Combine(t.Root, "new")));
            Assert.Same(created, root.SubFolders.Single());

            // Rename returns a new object, which replaces the old one in its parent's SubFolders.
            var renamed = (FolderViewModel)created.Rename("renamed");
            Assert.False(Directory.Exists(created.FilePath));
            Assert.True(Directory.Exists(Path.Combine(t.Root, "renamed")));
            Assert.Same(renamed, root.SubFolders.Single());

            renamed.Delete();
            Assert.False(Directory.Exists(renamed.FilePath));
            Assert.Empty(root.SubFolders);
        }

        [Fact]
        public void RenamedFolderTakesTheOldOnesPlaceAndABinderStaysABinder()
        {
            using var t = new TempTree();
            t.Jpeg("album/page.jpg", 10, 10);
            t.Binder("stack");
            var root = new RootFolder(t.Root);
            var album = root.SubFolders.Single(x => x.DisplayName == "album");
            var stack = root.SubFolders.Single(x => x.DisplayName == "stack");

            album.Rename("photos");
            var renamedStack = stack.Rename("pile");
            using var pdf = new PdfSharp.Pdf.PdfDocument();
            // The single page comes from album's page.jpg, so the renamed folder is still walked
            // under its new name.
            root.WriteToPdf(pdf);

            Assert.Equal(1, pdf.PageCount);
            Assert.True(renamedStack.IsBinder);
            var binders = new List<FolderViewModel>();
            root.FindAllBinders(binders);
            Assert.Same(renamedStack, binders.Single());
        }

        [Fact]
        public void PasteCopiesFilesAndFoldersWithBindersAndSkipsExistingNames()
        {
            using var t = new TempTree();
            string photo = t.File("src/photo.jpg", "new");
            string note = t.File("src/note.txt");
            t.File("src/album/stack/page.jpg");
            t.Binder("src/album/stack");
            t.File("dest/photo.jpg", "old");
            var dest = new RootFolder(t.Root).FindFolder(t.Dir("dest"));

            // dest already has photo.jpg, so that file is skipped and left out of the result. The
            // album folder is copied recursively, and its stack keeps its marker.
            var pasted = dest.CopyFiles(new[] { photo, note, Path.Combine(t.Root, "src/album") });

            Assert.Equal(new[] { "album", "note.txt" }, Names(pasted));
            Assert.Equal("old", File.ReadAllText(Path.Combine(t.Root, "dest/photo.jpg")));
            var album = dest.SubFolders.Single(x => x.DisplayName == "album");
            Assert.True(album.SubFolders.Single().IsBinder);
            Assert.True(File.Exists(Path.Combine(t.Root, "dest/album/stack/page.jpg")));
        }
    }
}
