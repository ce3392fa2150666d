/*
 * Menu entry bound to a command with a sort key tag; setting IsChecked raises a change
 * notification every time, even when the value is the same.
 */
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
    public class MenuItem : ViewModelBase
    {
        public string Text { get; set; }

        public ICommand Command { get; set; }

        public SortKey Tag { get; set; }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
    }
}
