/*
 * Keeps the observable list of documents shown for one folder and runs the user's actions on the
 * selected items, including open, rename, delete to a recycle bin, copy/cut/paste through the
 * system clipboard, new folder, stacking into a binder and sorting. A constructor fills the list
 * and, when a folder is given, subscribes to that folder's change events so outside additions and
 * deletions reach the list. Most actions read the items' IsSelected flags at the time they run,
 * act on the folder's files, then patch the list to match. Cut and paste share static state, so a
 * cut in one instance can be completed by a paste in another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
using ArchiveManager.Views;
using System.IO;
using System.Windows;
using System.Collections.Specialized;
using ArchiveManager.Properties;

namespace ArchiveManager.ViewModels
{
    public class CollectionViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Builds the list from a fixed path with no folder attached, so no change events are
        /// followed and every action that needs the folder does nothing.
        /// </summary>
        public CollectionViewModel()
            :this(FolderViewModel.FromFileFolder("c:\\temp\\set1"), null)
        {

        }

        public CollectionViewModel(IList<DocumentViewModel> documents, FolderViewModel folder)
        {
            // The given list is copied, so later changes to the caller's list do not reach this
            // one.
            _documents = new ObservableCollection<DocumentViewModel>(documents);
            _folder = folder;
            if(_folder != null)
            {
                _folder.FolderChanged += new EventHandler<FolderChangeEventArgs>(OnFolderChanged);
            }
            // The default view is the one shared by every binding to this collection; sorting it
            // reorders what is shown but never the collection itself, so the Insert positions used
            // below refer to the unsorted order.
            DocumentsView = (CollectionView)CollectionViewSource.GetDefaultView(_documents);
        }

        /// <summary>
        /// An event may carry both fields; the addition is handled first. A deletion is matched by
        /// an exact, case-sensitive FilePath comparison, and an unknown path is ignored.
        /// </summary>
        private void OnFolderChanged(object sender, FolderChangeEventArgs e)
        {
            if(e.AddedDocument != null)
            {
                _documents.Add(e.AddedDocument);
            }
            if(e.DeletedDocument != null)
            {
                DocumentViewModel d = _documents.FirstOrDefault(x => x.FilePath == e.DeletedDocument.FilePath);
                if (d != null)
                {
                    _documents.Remove(d);
                }
            }
        }

        private FolderViewModel _folder;
        #endregion

        #region Public methods

        public CollectionView DocumentsView { get; private set; }

        protected ObservableCollection<DocumentViewModel> _documents;
        public ObservableCollection<DocumentViewModel> Documents
        {
            get { return _documents; }
            set
            {
                _documents = value;
                NotifyPropertyChanged("Documents");
            }
        }

        /// <summary>
        /// Unsubscribing with a fresh delegate works because delegates to the same method on the
        /// same instance compare equal; it stops the folder from pushing further changes into the
        /// emptied list.
        /// </summary>
        internal void Clear()
        {
            if(_folder != null)
            {
                _folder.FolderChanged -= new EventHandler<FolderChangeEventArgs>(OnFolderChanged);
            }
            _documents.Clear();
        }

        internal void UnSelectAll()
        {
            _documents.Where(x => x.IsSelected).ToList().ForEach(x => x.IsSelected = false);
        }

        internal string[] GetSelectedFiles()
        {
            return _documents.Where(x => x.IsSelected).Select(x => x.FilePath).ToArray();
        }

        internal IEnumerable<DocumentViewModel> GetSelectedDocuments()
        {
            // The query is lazy, so it reflects the selection at the time the caller enumerates
            // it, not at the time of the call.
            return _documents.Where(x => x.IsSelected) ;
        }

        /// <summary>
        /// Add newly created document
        /// </summary>
        /// <param name="document"></param>
        internal void AddDocument(Models.Document document)
        {
            _documents.Add(new DocumentViewModel(document));
        }

        /// <summary>
        /// Both must be assigned by the owner before OpenDocument runs for a binder or an image,
        /// since they are invoked without a check.
        /// </summary>
        public System.Action OpenBinder;
        public System.Action<FolderViewModel, DocumentViewModel> OpenImage;

        #endregion

        #region Private methods

        /// <summary>
        /// Removes the item from the list, deletes its file through Delete, and tells the folder to
        /// drop it as well.
        /// </summary>
        private void RemoveDocument(DocumentViewModel document)
        {
            document.Delete();
            _documents.Remove(document);
            if (_folder != null)
            {
                _folder.DeleteDocument(document);
            }
        }

        /// <summary>
        /// Unlike RemoveDocument, this only drops the list entry whose path matches exactly; no
        /// file is touched.
        /// </summary>
        public void CleanDocument(string path)
        {
            DocumentViewModel document = _documents.FirstOrDefault(x => x.FilePath == path);
            if (document != null)
            {
                _documents.Remove(document);
            }
        }

        public void RemoveSelectedDocuments()
        {
            // The selection is copied to a list first because RemoveDocument changes _documents
            // while it is being walked.
            _documents.Where(x => x.IsSelected).ToList().ForEach(x =>
            {
                RemoveDocument(x);
            });
        }

        public void RemoveSelectedDocumentsIfNotExist()
        {
            // Only selected items whose files are gone are dropped; unselected missing items stay
            // listed.
            _documents.Where(x => x.IsSelected && !x.Exists).ToList().ForEach(x =>
            {
                _documents.Remove(x);
            });
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Inside the recycle bin itself, the selected items are removed straight away with no
        /// prompt and no copy.
        /// </summary>
        internal virtual void DeleteDocuments(FolderViewModel recycleBin)
        {
            if (_folder == recycleBin)
            {
                RemoveSelectedDocuments();
                return ;
            }
            // res stays null when nothing is selected, so the check below fails and nothing
            // happens; a dialog closed with false or null also cancels.
            bool? res = null;
            IList<DocumentViewModel> documents = _documents.Where(x => x.IsSelected).ToList();
            if (documents.Count == 1)
            {
                DeleteConfirmationDlg dlg = new DeleteConfirmationDlg()
                {
                    DataContext = documents[0],
                    Owner = Application.Current.MainWindow
                };
                res  = dlg.ShowDialog();
            }
            else if (documents.Count > 1)
            {
                DeleteMutiDocumentDlg dlg = new DeleteMutiDocumentDlg
                {
                    Owner = Application.Current.MainWindow
                };
                res = dlg.ShowDialog();
            }
            if (res.HasValue && res.Value)
            {
                // The files are copied into the recycle bin before the selected items are removed
                // and their files deleted.
                recycleBin.CopyFiles(GetSelectedFiles());
                RemoveSelectedDocuments();
            }
        }

        #endregion

        #region Context menu

        private ReadOnlyCollection<ContextMenuItem> _contextMenuItems;
        public ReadOnlyCollection<ContextMenuItem> ContextMenuItems
        {
            get
            {
                if (_contextMenuItems == null)
                {
                    // Built once and cached, so every menu shows the same item instances; the two
                    // entries with empty text and no command sit between the groups of commands.
                    _contextMenuItems = new ReadOnlyCollection<ContextMenuItem>(
                        new ContextMenuItem[]
                        {
                            new ContextMenuItem(Resources.Ctx_Open, OpenDocument),
                            new ContextMenuItem(Resources.Ctx_Rename, RenameDocument),
                            new ContextMenuItem("" , null),
                            new ContextMenuItem(Resources.Ctx_Copy, CopyCommand),
                            new ContextMenuItem(Resources.Ctx_Cut, CutCommand),
                            new ContextMenuItem(Resources.Ctx_Paste, PasteCommand),
                            new ContextMenuItem("" , null),
                            new ContextMenuItem(Resources.Ctx_NewFolder, CreateFolder),
                            new ContextMenuItem(Resources.Ctx_OpenFolder, ExploreFolder)
                        }
                        );
                }
                return _contextMenuItems;
            }
        }

        #region Context menu commmands

        private ICommand _openDocument;
        public ICommand OpenDocument
        {
            get
            {
                if (_openDocument == null)
                    _openDocument = new RelayCommand(p =>
                    {
                        // Only the first selected item in list order is opened, even when several
                        // are selected.
                        DocumentViewModel document = _documents.FirstOrDefault(x => x.IsSelected);
                        if (document != null)
                        {
                            if (document.IsBinder)
                            {
                                OpenBinder();
                            }
                            else if (document.Category == Models.DocumentCategory.Image)
                            {
                                OpenImage(_folder, document);
                            }
                            else
                            {
                                document.Open();
                            }
                        }
                    });
                return _openDocument;
            }
        }

        private ICommand _exploreFolder;
        public ICommand ExploreFolder
        {
            get
            {
                if (_exploreFolder == null)
                    _exploreFolder = new RelayCommand(p =>
                    {
                        if (_folder != null)
                        {
                            // The folder's path is handed to the shell, which opens it with its
                            // default handler.
                            System.Diagnostics.Process.Start(_folder.FilePath);
                        }
                    });
                return _exploreFolder;
            }
        }

        private ICommand _renameDocument;
        public ICommand RenameDocument
        {
            get
            {
                if (_renameDocument == null)
                    _renameDocument = new RelayCommand(p =>
                    {
                        // Renaming needs exactly one selected item; with none or several the
                        // command does nothing.
                        if (_documents.Count(x => x.IsSelected) == 1)
                        {
                            DocumentViewModel document = _documents.First(x => x.IsSelected);
                            RenameDocumentDlg dlg = new RenameDocumentDlg(document.DisplayName);
                            if (dlg.ShowDialog() == true)
                            {
                                // A name already taken here, or a folder's unchanged name, throws
                                // and leaves the list as it is.
                                DocumentViewModel newDoc = null;
                                try
                                {
                                    newDoc = document.Rename(dlg.NewName);
                                }
                                catch
                                {
                                }
                                if (newDoc != null)
                                {
                                    // The renamed item replaces the old one at the same index, so
                                    // its place in the list is kept.
                                    _documents[_documents.IndexOf(document)] = newDoc;
                                }
                            }
                        }
                    }
                     );
                return _renameDocument;
            }
        }

        private ICommand _createFolder;
        public ICommand CreateFolder
        {
            get
            {
                if (_createFolder == null)
                    _createFolder = new RelayCommand(p =>
                    {
                        if (_folder != null)
                        {
                            CreateFolderDlg dlg = new CreateFolderDlg();
                            if (dlg.ShowDialog() == true)
                            {
                                try
                                {
                                    // The new folder goes to the front of the underlying list; a
                                    // null result or any exception leaves the list unchanged.
                                    FolderViewModel f = _folder.Create(dlg.NewName);
                                    if (f != null)
                                    {
                                        _documents.Insert(0, f);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    });
                return _createFolder;
            }
        }

        private ICommand _copyCommand;
        /// <summary>
        /// Static, so the pending cut is shared by every instance: cutting in one folder's list and
        /// pasting in another's removes the items from the first.
        /// </summary>
        private static System.Action _callback;
        private static string[] _cutFiles;
        public ICommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                    _copyCommand = new RelayCommand(p =>
                    {
                        StringCollection files = new StringCollection();
                        GetSelectedFiles().ToList().ForEach(x =>
                        {
                            files.Add(x);
                        });
                        Clipboard.SetFileDropList(files);
                        // Clearing the callback means a copy replaces any pending cut, so a later
                        // paste deletes nothing.
                        _callback = null;
                    });
                return _copyCommand;
            }
        }

        private ICommand _cutCommand;
        public ICommand CutCommand
        {
            get
            {
                if (_cutCommand == null)
                    _cutCommand = new RelayCommand(p =>
                    {
                        StringCollection files = new StringCollection();
                        GetSelectedFiles().ToList().ForEach(x =>
                        {
                            files.Add(x);
                        });
                        Clipboard.SetFileDropList(files);

                        // The cut paths are kept so paste can tell whether the clipboard still
                        // holds this cut and not something copied since.
                        _cutFiles = GetSelectedFiles();
                        IList<DocumentViewModel> selectedDocuments = _documents.Where(x => x.IsSelected).ToList();
                        // The closure holds this instance and the view models selected now, so it
                        // removes exactly those even if the selection changes before the paste.
                        _callback = () =>
                            {
                                selectedDocuments.ToList().ForEach(x =>
                                {
                                    RemoveDocument(x);
                                });
                            };
                    });
                return _cutCommand;
            }
        }

        private ICommand _pasteCommand;
        public ICommand PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                    _pasteCommand = new RelayCommand(p =>
                    {
                        StringCollection files = Clipboard.GetFileDropList();
                        if (_folder != null && files != null)
                        {
                            string[] files1 = new string[files.Count];
                            files.CopyTo(files1, 0);
                            // Nothing is pasted where CanCopy refuses, such as a cut pasted into
                            // the folder it came from, so the cut's callback deletes nothing.
                            if (!_folder.CanCopy(files1))
                                return;
                            List<DocumentViewModel> pasted = _folder.CopyFiles(files1);
                            pasted.ForEach(
                                d => _documents.Add(d));

                            // The callback runs only after the files are copied into the target,
                            // because RemoveDocument deletes the source files: only when the
                            // clipboard still holds the cut files and every one was copied, none
                            // being skipped for a name already here. It is cleared so a second
                            // paste of the same list copies again but removes nothing more.
                            if (_callback != null)
                            {
                                // The clipboard list must match the cut list in the same order.
                                // Example: cut a and b, paste into a folder that already has b, so
                                // pasted.Count is 1 against a length of 2, and nothing is deleted.
                                if (files1.SequenceEqual(_cutFiles) && pasted.Count == files1.Length)
                                    _callback();
                                _callback = null;
                            }
                        }
                    });
                return _pasteCommand;
            }
        }

        #endregion

        #endregion

        #region Sort

        internal void Stack()
        {
            if (_folder == null)
                return;
            // Folders cannot be stacked, and one selected folder is enough to refuse the whole
            // action.
            if (_documents.Any(x => x.IsSelected && x as FolderViewModel != null))
            {
                MessageBox.Show(Resources.Msg_FolderWarning, Resources.Ttl_Warning, MessageBoxButton.OK);
                return;
            }

            if (_documents.Count(x => x.IsSelected) <= 1)
            {
                MessageBox.Show(Resources.Msg_SelectWarning, Resources.Ttl_Warning, MessageBoxButton.OK);
                return;
            }

            // The binder takes its name and place from the first selected item in list order.
            // Example: if that item is report.pdf, CreateBinder receives report and the binder
            // goes where report.pdf was.
            DocumentViewModel firstDocument = _documents.First(x => x.IsSelected);

            FolderViewModel binder = _folder.CreateBinder(Path.GetFileNameWithoutExtension(firstDocument.FilePath));
            // A folder of that name already listed here gives way to the binder.
            _documents.Remove(_documents.FirstOrDefault(x => x.FilePath.Equals(binder.FilePath, StringComparison.CurrentCultureIgnoreCase)));
            // The files are copied into the binder first because RemoveSelectedDocuments below
            // deletes the originals, and only when none was skipped for a name already in it.
            bool copiedAll = binder.CopyFiles(GetSelectedFiles()).Count == GetSelectedFiles().Length;
            // Inserting at the first document's index puts the binder just before it; removing the
            // selected items afterwards leaves the binder in their place.
            _documents.Insert(_documents.IndexOf(firstDocument), binder);
            if (copiedAll)
                RemoveSelectedDocuments();
        }

        internal void Unstack()
        {
            if (_folder == null)
                return;

            // Exactly one folder must be selected; the check below then requires that folder to be
            // a binder.
            if (_documents.Count(x => x.IsSelected && x as FolderViewModel != null) != 1)
            {
                MessageBox.Show(Resources.Msg_FolderWarning, Resources.Ttl_Warning, MessageBoxButton.OK);
                return;
            }

            FolderViewModel binder = _documents.First(x => x.IsSelected && x as FolderViewModel != null) as FolderViewModel;
            if (!binder.IsBinder)
            {
                MessageBox.Show(Resources.Msg_FolderWarning, Resources.Ttl_Warning, MessageBoxButton.OK);
                return;
            }
            string[] files = binder.GetLocalDocuments().Select(x => x.FilePath).ToArray();
            List<DocumentViewModel> newDocuments = _folder.CopyFiles(files);
            newDocuments.ForEach(x =>
                {
                    // Each item goes at the binder's current index, which pushes the binder down,
                    // so the contents keep their order ahead of it. Example: from X, B with
                    // contents a, b the list becomes X, a, B and then X, a, b, B.
                    _documents.Insert(_documents.IndexOf(binder), x);
                });
            // The binder is removed only after its contents have been copied out, and only when
            // none was skipped for a name already here, since RemoveDocument deletes it.
            if (newDocuments.Count == files.Length)
                RemoveDocument(binder);
        }


        internal void SortDocuments(SortKey key, SortKey option)
        {
            // Clearing first means one sort key applies at a time; a key other than the three
            // handled leaves the view in collection order.
            DocumentsView.SortDescriptions.Clear();
            if (key == SortKey.ByName)
            {
                // Any option other than Ascending sorts descending; the property names must match
                // DocumentViewModel's bound properties, since the view looks them up by name.
                DocumentsView.SortDescriptions.Add(new SortDescription("DisplayName", (option == SortKey.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending)));
            }
            else if (key == SortKey.ByTime)
            {
                DocumentsView.SortDescriptions.Add(new SortDescription("ReferenceTime", (option == SortKey.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending)));
            }
            else if (key == SortKey.BySize)
            {
                DocumentsView.SortDescriptions.Add(new SortDescription("FileSize", (option == SortKey.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending)));
            }
        }

        #endregion
    }

    /// <summary>
    /// Folder Change event argument
    /// </summary>
    public class FolderChangeEventArgs : EventArgs
    {
        /// <summary>
        /// OnFolderChanged adds this item to the list when it is set.
        /// </summary>
        public DocumentViewModel AddedDocument;
        /// <summary>
        /// OnFolderChanged removes the listed item whose FilePath equals this one's.
        /// </summary>
        public DocumentViewModel DeletedDocument;
        public bool IsFolderDeleted;
        public bool IsFolderRenamed;
    }
}
