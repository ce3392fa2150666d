using System.Windows;

namespace CalleRix
{
    /// <summary>
    /// The crash report: App fills TriageInfo and SupportInfo, which the user can copy.
    /// </summary>
    public partial class ExceptionMessage : Window
    {
        public ExceptionMessage()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
