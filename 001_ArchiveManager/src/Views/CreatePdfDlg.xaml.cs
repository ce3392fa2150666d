using System.Windows;

namespace ArchiveManager.Views
{
    public partial class CreatePdfDlg
    {
        public string NewName { get; set; }

        public CreatePdfDlg()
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
