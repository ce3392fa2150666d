/*
 * Shows the images of one binder folder, with an optional list of binders to switch between.
 * Setting SelectedBinder rebuilds _viewingDocuments from that binder's images, numbers them from
 * 1, selects the first, and exposes them through DocumentsView sorted newest ReferenceTime first.
 * The folder constructor then moves the selection to a given document, while a null folder gives a
 * one-item view with no binder. DeleteDocuments and GetSelectedDocuments both work on
 * _viewingDocuments.
 */
using ArchiveManager.Models;
using ArchiveManager.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace ArchiveManager.ViewModels
{
    public class BinderViewModel : ViewModelBase
    {
        private ObservableCollection<DocumentViewModel> _viewingDocuments;
        private FolderViewModel _selectedBinder;

        public CollectionView DocumentsView { get; private set; }

        public FolderViewModel SelectedBinder
        {
            get { return _selectedBinder; }
            set
            {
                if (_selectedBinder != value)
                {
                    _selectedBinder = value;
                    NotifyPropertyChanged("SelectedBinder");

                    // Only documents whose category is Image are kept, whatever the call returns.
                    _viewingDocuments = new ObservableCollection<DocumentViewModel>(_selectedBinder.GetAllDocuments(DocumentCategory.Image, false).Where(x => x.Category == DocumentCategory.Image));
                    if (_viewingDocuments.Count > 0)
                    {
                        // Numbers follow collection order, not the displayed ReferenceTime order.
                        // For example, three images get 1, 2 and 3 in the order GetAllDocuments
                        // returned them.
                        int index = 1;
                        _viewingDocuments.ToList().ForEach(x => x.Index = index++);
                        _viewingDocuments[0].IsSelected = true;
                    }
                    // Each rebuild makes a new collection with its own default view, so the sort
                    // description below is not stacked onto an earlier one.
                    DocumentsView = (CollectionView)CollectionViewSource.GetDefaultView(_viewingDocuments);
                    DocumentsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("ReferenceTime", ListSortDirection.Descending));
                    NotifyPropertyChanged("DocumentsView");
                }
            }
        }

        public ReadOnlyCollection<FolderViewModel> BinderList { get; set; }

        /// <summary>
        /// The switcher is shown only when there is more than one binder to choose from.
        /// </summary>
        public bool BinderListVisible
        {
            get { return BinderList != null && BinderList.Count > 1; }
        }

        public BinderViewModel()
            : this(new List<FolderViewModel>()
            { 
                new FolderViewModel(new Folder(@"c:\temp\set1\Binder"), null)
                { 
                    IsSelected = true
                }
            })
        {
        }

        public BinderViewModel(IList<FolderViewModel> binders)
        {
            BinderList = new ReadOnlyCollection<FolderViewModel>(binders);
            // Prefers a binder already flagged IsSelected. The list must not be empty, because the
            // fallback reads entry 0.
            SelectedBinder = BinderList.FirstOrDefault(x => x.IsSelected);
            if (SelectedBinder == null)
                SelectedBinder = BinderList[0];
        }

        public BinderViewModel(FolderViewModel folder, DocumentViewModel selectedDocument)
        {
            if (folder != null)
            {
                SelectedBinder = folder;
                // Matches by FilePath, so a different instance for the same file still matches; if
                // none matches, the first image stays selected.
                DocumentViewModel target = _viewingDocuments.FirstOrDefault(x => x.FilePath == selectedDocument.FilePath);
                if (target != null)
                {
                    _viewingDocuments.ToList().ForEach(x => x.IsSelected = false);
                    target.IsSelected = true;
                }
            }
            else
            {
                // With no folder, SelectedBinder and BinderList stay null, so BinderListVisible is
                // false and this single-item view has no sort description.
                _viewingDocuments = new ObservableCollection<DocumentViewModel>(new List<DocumentViewModel>()
                { 
                    selectedDocument
                });
                DocumentsView = (CollectionView)CollectionViewSource.GetDefaultView(_viewingDocuments);
                NotifyPropertyChanged("DocumentsView");
            }
        }

        internal void DeleteDocuments(FolderViewModel recycleBin)
        {
            // Only the first selected image is deleted. After removal the selection moves to the
            // image now at the same position, or to the new last one. Example: with three images,
            // deleting position 2 selects position 1; deleting the only image leaves the index at
            // -1 and selects nothing.
            DocumentViewModel selected = _viewingDocuments.FirstOrDefault(x => x.IsSelected);
            if (selected != null)
            {
                DeleteConfirmationDlg confirmDlg = new DeleteConfirmationDlg();
                confirmDlg.DataContext = selected;
                if (confirmDlg.ShowDialog() == true)
                {
                    // The copy runs before Delete so the file still exists when it is copied into
                    // the bin.
                    recycleBin.CopyFiles(new string[] { selected.FilePath });
                    selected.Delete();
                    int index = _viewingDocuments.IndexOf(selected);
                    _viewingDocuments.Remove(selected);
                    if (index == _viewingDocuments.Count)
                        index--;
                    if (index >= 0)
                        _viewingDocuments[index].IsSelected = true;
                }
            }
        }

        internal IEnumerable<DocumentViewModel> GetSelectedDocuments()
        {
            return _viewingDocuments.Where(x => x.IsSelected);
        }
    }
}
