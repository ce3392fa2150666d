using System.Windows;

namespace ArchiveManager.Views
{
    public partial class RenameDocumentDlg
    {
        public string NewName { get; set; }

        public RenameDocumentDlg(string currentName)
        {
            InitializeComponent();
            NewName = Tb.Text = currentName;
            Loaded += (s, e) =>
            {
                ((FrameworkElement)Template.FindName("PART_Title", this)).MouseLeftButtonDown +=
                    (ss, ee) =>
                        DragMove();
                Tb.Focus();
                Tb.SelectAll();
            };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NewName = Tb.Text;
            DialogResult = true;
        }
    }
}
