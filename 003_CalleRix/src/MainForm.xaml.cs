using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using ArchiveManager.ViewModels;
using Presenter;


namespace CalleRix
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

#if X64
            const string arch = "x64";
#else
            const string arch = "";
#endif
            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            this.Title = string.Format("{0} (v{1} ) {2}", info.ProductName, info.ProductVersion, arch);
            this.WindowState = WindowState.Maximized;

            // Load configuration file
            Config config = Config.Load();

            // Prepare recycle bin
            const string recyclebinFolderName = "RECYCLE BIN";
            string recyclebinPath = System.IO.Path.Combine(config.DocumentRoot, recyclebinFolderName);
            if (!Directory.Exists(recyclebinPath))
                Directory.CreateDirectory(recyclebinPath);

            // Instantiate Archive manager Model
            var Root = new RootFolder(config.DocumentRoot);
            var recyclebin = (Root as FolderViewModel).FindFolder(recyclebinPath);
            var archiveViewModel = new ArchiveManagerViewModel(Root, recyclebin);
            this.Archive.DataContext = archiveViewModel;

            // Start presenter-mode
            Controller Ctrler = new Controller();
            if( Ctrler.Initialize(archiveViewModel, config) )
            {
                this.Presenter.DataContext = Ctrler;

                // Register event for transition between Presenter and Archive.
                Ctrler.OnGotoArchiveManager = (f, d) =>
                {
                    this.Presenter.Visibility = System.Windows.Visibility.Collapsed;
                    if (f != null)
                        archiveViewModel.OpenImage(f, d);
                    else
                        (archiveViewModel as ArchiveManagerViewModel).BackToDefaultView.Execute(null);
                };
                archiveViewModel.GotoPresenterAction = () =>
                {
                    this.Presenter.Visibility = System.Windows.Visibility.Visible;
                };
                Ctrler.RequestClose = () =>
                {
                    this.Close();
                };
            }
            else
            {
                Ctrler = null;
                this.Presenter.Visibility = System.Windows.Visibility.Collapsed;
            }

            this.Closing += (s, e) =>
            {
                if ((Ctrler == null) || Ctrler.Uninitialize())
                    config.Save();
                else
                    e.Cancel = true;
            };

            // Check for update; its notice is shown on the presenter screen, so not without one
            if (config.AutoUpdate && Ctrler != null)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        string errmsg;
                        string filename;
                        if (Utilities.CheckForUpdate(out errmsg, out filename))
                            Ctrler.IsUpdateAvailable = true;
                    }
                    catch { }
                });
            }
        }
    }
}
