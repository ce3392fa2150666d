/*
 * Checks that running every sort command from the menu, before any collection is loaded, still
 * leaves every toolbar command unable to execute.
 */
using System.Linq;
using ArchiveManager.ViewModels;
using Xunit;

namespace CalleRix.Tests
{
    public class ArchiveManagerTests
    {
        [Fact]
        public void SortMenuAndToolsWaitForACollectionToBeLoaded()
        {
            using var t = new TempTree();
            string recycleBin = t.Dir("RECYCLE BIN");
            var root = new RootFolder(t.Root);
            // The view model gets the root tree and the recycle-bin folder found within it.
            var archive = new ArchiveManagerViewModel(root, root.FindFolder(recycleBin));

            archive.SortMenu.Where(x => x.Command != null).ToList().ForEach(x => x.Command.Execute(x));

            Assert.All(archive.ToolBarItems.Where(x => x.Command != null), x => Assert.False(x.Command.CanExecute(null)));
        }
    }
}
