/*
 * Confirmation window that returns true from ShowDialog only through its button. Once the template
 * exists at Loaded, dragging its PART_Title part moves the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    public partial class DeleteConfirmationDlg : Window
    {

       
        public DeleteConfirmationDlg()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                ((FrameworkElement)Template.FindName("PART_Title", this)).MouseLeftButtonDown +=
                    (ss, ee) =>
                        DragMove();
            };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
