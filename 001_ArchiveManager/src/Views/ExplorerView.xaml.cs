/*
 * Code-behind for the explorer view that passes each tree selection change to the bound view
 * model's folder command.
 */
using System.Windows;
using System.Windows.Controls;
using ArchiveManager.ViewModels;

namespace ArchiveManager.Views
{
    /// <summary>
    ///     Interaction logic for ExplorerView.xaml
    /// </summary>
    public partial class ExplorerView
    {
        public ExplorerView()
        {
            InitializeComponent();
        }

        private void Tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A non-null DataContext must be an ArchiveManagerViewModel, or the cast throws;
            // without a DataContext the selection change is ignored.
            if (this.DataContext != null)
            {
                ((ArchiveManagerViewModel)this.DataContext).SetCurrentFolder.Execute(e.NewValue);
            }
        }
    }
}
