/*
 * Code-behind for a user control that adds no logic and only loads its XAML layout on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    /// <summary>
    /// FolderListView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderListView : UserControl
    {
        public FolderListView()
        {
            InitializeComponent();
        }
    }
}
