using System.Windows.Controls;

namespace Presenter
{
    /// <summary>
    /// The presenter screen that MainWindow lays over the archive; its DataContext is the
    /// Controller.
    /// </summary>
    public partial class PresenterView : UserControl
    {
        public PresenterView()
        {
            InitializeComponent();
        }
    }
}
