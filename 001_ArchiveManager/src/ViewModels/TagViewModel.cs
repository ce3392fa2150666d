/*
 * Category tag shown in the view. Once it becomes selected, it asks the archive manager view model
 * to apply its category. Deselecting only raises the notification.
 */
using ArchiveManager.Models;

namespace ArchiveManager.ViewModels
{
    public class TagViewModel : ViewModelBase
    {
        private ArchiveManagerViewModel _archiveManager;

        public string DisplayName { get; private set; }

        public string ImageSource { get; private set; }

        public DocumentCategory Category { get; set; }

        public TagViewModel(string displayName, string imageSource, DocumentCategory category, ArchiveManagerViewModel archiveManager)
        {
            _archiveManager = archiveManager;
            DisplayName = displayName;
            ImageSource = imageSource;
            Category = category;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality guard means setting true again neither notifies nor calls UseTag a
                // second time.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    if (_isSelected)
                        _archiveManager.UseTag(this);
                }
            }
        }
    }
}
