/*
 * Modal dialog asking for a folder name. Once loaded, dragging the template's PART_Title part
 * moves the window and the text box takes focus; the button copies the text into NewName and
 * closes with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    public partial class CreateFolderDlg
    {
        public string NewName { get; set; }

        public CreateFolderDlg()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                ((FrameworkElement)Template.FindName("PART_Title", this)).MouseLeftButtonDown +=
                    (ss, ee) =>
                        DragMove();
                Tb.Focus();
            };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NewName = Tb.Text;
            DialogResult = true;
        }
    }
}
