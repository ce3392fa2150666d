/*
 * Confirms deleting several documents; its button is the only path that sets DialogResult to true.
 * After Loaded, dragging the template's PART_Title part moves the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    public partial class DeleteMutiDocumentDlg : Window
    {
        public DeleteMutiDocumentDlg()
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
