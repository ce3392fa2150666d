using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    /// <summary>
    /// FolderIconView.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderIconView : UserControl
    {
        public FolderIconView()
        {
            // Loads the layout defined in the XAML markup; the markup's named elements stay null
            // until this call returns.
            InitializeComponent();
        }
    }
}
