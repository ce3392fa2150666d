using System;
using System.Windows.Input;
using ArchiveManager.ViewModels;

namespace Presenter
{
    /// <summary>
    /// The presenter screen's view model: MainWindow hands it the archive and the settings and
    /// answers its requests to go to the archive and to close.
    /// </summary>
    public class Controller : ViewModelBase
    {
        private ArchiveManagerViewModel _archive;
        private Config _config;
        private bool _isUpdateAvailable;
        private ICommand _gotoArchiveManager;
        private ICommand _close;

        /// <summary>
        /// Opens the archive, on the given folder and image, or on its default view when they are
        /// null.
        /// </summary>
        public Action<FolderViewModel, DocumentViewModel> OnGotoArchiveManager;

        public Action RequestClose;

        public bool Initialize(ArchiveManagerViewModel archive, Config config)
        {
            _archive = archive;
            _config = config;
            return true;
        }

        /// <summary>
        /// Nothing in the presenter holds the program open.
        /// </summary>
        public bool Uninitialize()
        {
            return true;
        }

        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            set
            {
                if (_isUpdateAvailable != value)
                {
                    _isUpdateAvailable = value;
                    NotifyPropertyChanged("IsUpdateAvailable");
                }
            }
        }

        public ICommand GotoArchiveManager
        {
            get
            {
                return _gotoArchiveManager ?? (_gotoArchiveManager = new RelayCommand((object p) =>
                {
                    if (OnGotoArchiveManager != null)
                        OnGotoArchiveManager(null, null);
                }));
            }
        }

        public ICommand Close
        {
            get
            {
                return _close ?? (_close = new RelayCommand((object p) =>
                {
                    if (RequestClose != null)
                        RequestClose();
                }));
            }
        }
    }
}
