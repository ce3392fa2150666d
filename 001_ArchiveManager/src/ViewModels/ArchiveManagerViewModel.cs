/*
 * Holds the state behind the document browser: a one-item folder tree, a hidden recycle bin
 * folder, four category tags, the loaded document collection and an optional binder view, with
 * SelectedViewIndex switching between view 0 (collection) and view 1 (binder). Choosing a folder,
 * using a tag or opening the recycle bin each replace DocumentCollection. Its setter clears the
 * old collection, applies the current sort key and direction, and wires the OpenBinder and
 * OpenImage callbacks that move the UI to view 1. Toolbar and sort menu items are built on first
 * read and share _sortMethod, _sortOption and _selectedViewIndex with the Process methods, which
 * read the selection from whichever view is active.
 */
using ArchiveManager.Models;
using ArchiveManager.Properties;
using ArchiveManager.Views;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
    public class ArchiveManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed to delete operations as their destination and listed on its own by
        /// OpenRecycleBin; the constructor clears its IsVisible flag.
        /// </summary>
        private FolderViewModel _recycleBin;
        private CollectionViewModel _documentCollection;
        private BinderViewModel _binders;
        /// <summary>
        /// 0 is the collection view and 1 the binder view; the Process methods and the toolbar's
        /// CanExecute checks pick their source by this value.
        /// </summary>
        private int _selectedViewIndex;
        /// <summary>
        /// Root-first chain of folders ending at the opened folder; SetCurrentFolder refills it,
        /// UseTag empties it, and OpenRecycleBin leaves only the bin in it.
        /// </summary>
        private readonly ObservableCollection<FolderViewModel> _navigationPath = new ObservableCollection<FolderViewModel>();
        private ReadOnlyCollection<ToolBarItem> _toolBarItems;
        private ReadOnlyCollection<MenuItem> _sortMenu;
        private SortKey _sortMethod = SortKey.ByTime;
        /// <summary>
        /// The sort-key item that is currently checked, kept so it can be unchecked when another
        /// key is picked; null until SortMenu is first read.
        /// </summary>
        private MenuItem _previousSortMethod;
        private SortKey _sortOption = SortKey.Descending;
        private MenuItem _previousSortOption;
        private ICommand _setCurrentFolder;
        private ICommand _openRecycleBin;
        private ICommand _backToDefaultView;
        /// <summary>
        /// Assigned from outside; the GotoPresenter command is enabled only while this is non-null.
        /// </summary>
        public Action GotoPresenterAction;
        private ICommand _gotoPresenter;

        public RootFolder Root
        {
            // The constructor puts the root in slot 0, so this cast holds as long as FolderTree is
            // not replaced by a list starting with another folder type.
            get { return FolderTree == null ? null : (RootFolder)FolderTree[0]; }
        }

        public ReadOnlyCollection<FolderViewModel> FolderTree { get; set; }

        public string DisplayName { get; private set; }

        public ReadOnlyCollection<TagViewModel> Tags { get; set; }

        /// <summary>
        /// Chains to the main constructor with fixed local folder paths, with the recycle bin as
        /// its own RootFolder inside the first folder.
        /// </summary>
        public ArchiveManagerViewModel()
            : this(new RootFolder(@"c:\temp\set1"), new RootFolder(@"c:\temp\set1\RECYCLE BIN"))
        {
        }

        public ArchiveManagerViewModel(RootFolder root, FolderViewModel recycleBin)
        {
            FolderTree = new ReadOnlyCollection<FolderViewModel>(new FolderViewModel[] { root });
            // The root starts expanded and opened, but NavigationPath stays empty and
            // DocumentCollection stays null until a folder or tag is chosen.
            root.IsExpanded = root.IsOpened = true;

            _recycleBin = recycleBin;
            _recycleBin.IsVisible = false;

            // One tag per category, each given this view model; the Binder tag is the only one
            // UseTag handles by collecting folders instead of documents.
            TagViewModel[] tags = new TagViewModel[]
            {
                new TagViewModel(Resources.Tag_Images, @"/ArchiveManager;component/Images/image_icon.png", DocumentCategory.Image, this),
                new TagViewModel(Resources.Tag_Videos, @"/ArchiveManager;component/Images/video_icon.png", DocumentCategory.Video, this),
                new TagViewModel(Resources.Tag_Stacks, @"/ArchiveManager;component/Images/binder_icon.png", DocumentCategory.Binder, this),
                new TagViewModel(Resources.Tag_Pdf, @"/ArchiveManager;component/Images/pdf_icon2.png", DocumentCategory.PDF, this),
            };
            Tags = new ReadOnlyCollection<TagViewModel>(tags);
        }

        public ObservableCollection<FolderViewModel> NavigationPath
        {
            get { return _navigationPath; }
        }

        public CollectionViewModel DocumentCollection
        {
            get { return _documentCollection; }
            set
            {
                if (_documentCollection != value)
                {
                    // The first assignment skips this because no collection exists yet. The new
                    // value must not be null, because the sort call below dereferences it.
                    if (DocumentCollection != null)
                        DocumentCollection.Clear();
                    _documentCollection = value;

                    // Sorting on arrival keeps every new collection in line with the checked sort
                    // menu items, even if the sort was changed while no collection was loaded.
                    _documentCollection.SortDocuments(_sortMethod, _sortOption);
                    NotifyPropertyChanged("DocumentCollection");

                    // Callbacks are set only when missing, so a collection that already carries
                    // handlers keeps them.
                    if (_documentCollection.OpenBinder == null)
                        _documentCollection.OpenBinder = new Action(OpenBinder);

                    if (_documentCollection.OpenImage == null)
                        _documentCollection.OpenImage = new Action<FolderViewModel, DocumentViewModel>(OpenImage);
                }
            }
        }

        public BinderViewModel Binders
        {
            get { return _binders; }
            set
            {
                if (_binders != value)
                {
                    _binders = value;
                    NotifyPropertyChanged("Binders");
                }
            }
        }

        /// <summary>
        /// Shows every document of the tag's category across the whole tree as a timeline with no
        /// owning folder. For the Binder tag it gathers binder folders instead, and if there are
        /// none it returns before touching the collection or the navigation path.
        /// </summary>
        internal void UseTag(TagViewModel tag)
        {
            if (tag.Category == DocumentCategory.Binder)
            {
                List<FolderViewModel> binders = new List<FolderViewModel>();
                Root.FindAllBinders(binders);
                if (binders.Count == 0) return;

                // This compiles because FolderViewModel is a DocumentViewModel, so the binder
                // folders themselves become the timeline entries.
                DocumentCollection = new TimeLineViewModel(new List<DocumentViewModel>(binders), null);
            }
            else
                DocumentCollection = new TimeLineViewModel(Root.GetAllDocuments(tag.Category, true), null);

            // Only the last entry is marked closed, since that is the folder SetCurrentFolder
            // opened; the path is then emptied because a tag view belongs to no folder.
            if (_navigationPath.Count > 0)
            {
                _navigationPath[_navigationPath.Count - 1].IsOpened = false;
                _navigationPath.Clear();
            }
        }

        public int SelectedViewIndex
        {
            get { return _selectedViewIndex; }
            set
            {
                if (_selectedViewIndex != value)
                {
                    _selectedViewIndex = value;
                    NotifyPropertyChanged("SelectedViewIndex");
                }
            }
        }

        /// <summary>
        /// Collection callback: gathers every binder in the tree and shows them in view 1, with the
        /// flagged binder or the first one selected. The tree must hold at least one binder,
        /// because BinderViewModel falls back to the first list entry.
        /// </summary>
        private void OpenBinder()
        {
            List<FolderViewModel> binders = new List<FolderViewModel>();
            Root.FindAllBinders(binders);
            SelectedViewIndex = 1;
            Binders = new BinderViewModel(binders);
        }

        /// <summary>
        /// Collection callback: opens the folder in view 1 with the given image preselected; a null
        /// folder shows only that document.
        /// </summary>
        public void OpenImage(FolderViewModel folder, DocumentViewModel imageDocument)
        {
            Binders = new BinderViewModel(folder, imageDocument);
            SelectedViewIndex = 1;
        }

        /// <summary>
        /// Entries with empty text and a null command are separators; the other entries appear in
        /// the order they are listed here.
        /// </summary>
        public ReadOnlyCollection<ToolBarItem> ToolBarItems
        {
            get
            {
                if (_toolBarItems == null)
                {
                    // Built once on first access. Stack, Unstack and Delete are enabled only in
                    // the collection view (index 0); the other tools act on the selection of
                    // whichever view is active. None is enabled in view 0 until a collection is
                    // loaded.
                    _toolBarItems = new ReadOnlyCollection<ToolBarItem>(
                        new ToolBarItem[]
                        {
                            new ToolBarItem(Resources.Tbr_Stack, "/ArchiveManager;component/Images/stack.png", new RelayCommand((object p) => { DocumentCollection.Stack(); }, (object p) => { return _selectedViewIndex == 0 && _documentCollection != null; })),
                            new ToolBarItem(Resources.Tbr_Unstack, "/ArchiveManager;component/Images/unstack.png", new RelayCommand((object p) => { DocumentCollection.Unstack(); }, (object p) => { return _selectedViewIndex == 0 && _documentCollection != null; })),
                            new ToolBarItem(Resources.Tbr_Delete, "/ArchiveManager;component/Images/delete.png", new RelayCommand((object p) => { DocumentCollection.DeleteDocuments(_recycleBin); }, (object p) => { return _selectedViewIndex == 0 && _documentCollection != null; })),
                            new ToolBarItem("", "/ArchiveManager;component/Images/ToolBarSeparator.png", null),
                            new ToolBarItem(Resources.Tbr_CreatePdf, "/ArchiveManager;component/Images/pdf.png", new RelayCommand((object p) => { ProcessPdf(); }, CanProcessSelection)),
                            new ToolBarItem(Resources.Tbr_Ocr, "/ArchiveManager;component/Images/ocr.png", new RelayCommand((object p) => { ProcessOcr(); }, CanProcessSelection)),
                            new ToolBarItem(Resources.Tbr_Export, "/ArchiveManager;component/Images/export.png", new RelayCommand((object p) => { ProcessExport(); }, CanProcessSelection)),
                            new ToolBarItem("", "/ArchiveManager;component/Images/ToolBarSeparator.png", null),
                            new ToolBarItem(Resources.Tbr_Email, "/ArchiveManager;component/Images/email.png", new RelayCommand((object p) => { ProcessEmail(); }, CanProcessSelection)),
                            new ToolBarItem(Resources.Tbr_Print, "/ArchiveManager;component/Images/print.png", new RelayCommand((object p) => { ProcessPrint(); }, CanProcessSelection)),
                        });
                }
                return _toolBarItems;
            }
        }

        /// <summary>
        /// Three sort keys, a separator item with null text and no Tag, then two directions. Each
        /// command passes its parameter to a select method, which reads the parameter's Tag and
        /// stores it as the checked item, so the parameter must be the clicked MenuItem.
        /// </summary>
        public ReadOnlyCollection<MenuItem> SortMenu
        {
            get
            {
                if (_sortMenu == null)
                {
                    _sortMenu = new ReadOnlyCollection<MenuItem>(
                        new MenuItem[]
                        {
                            new MenuItem()
                            {
                                Text = Resources.Mnu_ByName,
                                Tag = SortKey.ByName,
                                Command = new RelayCommand<MenuItem>((MenuItem p) => { SelectSortMethod(p); })
                            },
                            new MenuItem()
                            {
                                Text = Resources.Mnu_ByTime,
                                Tag = SortKey.ByTime,
                                IsChecked = true,
                                Command = new RelayCommand<MenuItem>((MenuItem p) => { SelectSortMethod(p); })
                            },
                            new MenuItem()
                            {
                                Text = Resources.Mnu_BySize,
                                Tag = SortKey.BySize,
                                Command = new RelayCommand<MenuItem>((MenuItem p) => { SelectSortMethod(p); })
                            },
                            new MenuItem()
                            {
                                Text = null
                            },
                            new MenuItem()
                            {
                                Text = Resources.Mnu_Ascending,
                                Tag = SortKey.Ascending,
                                Command = new RelayCommand<MenuItem>((MenuItem p) => { SelectSortOption(p); })
                            },
                            new MenuItem()
                            {
                                Text = Resources.Mnu_Descending,
                                Tag = SortKey.Descending,
                                IsChecked = true,
                                Command = new RelayCommand<MenuItem>((MenuItem p) => { SelectSortOption(p); })
                            }
                        });

                    // _sortMethod and _sortOption start at ByTime and Descending, the items
                    // marked here, so a folder opened before SortMenu is read sorts the same way.
                    _sortMethod = SortKey.ByTime;
                    // Stores the item that carries the default key, so the first pick of another
                    // key unchecks it.
                    _previousSortMethod = _sortMenu.First((x) => { return x.Tag == _sortMethod; });

                    _sortOption = SortKey.Descending;
                    _previousSortOption = _sortMenu.First((x) => { return x.Tag == _sortOption; });
                }
                return _sortMenu;
            }
        }

        /// <summary>
        /// Unchecks the previous key unless it was clicked again. The collection is re-sorted only
        /// when the key actually changes and one is loaded; a later one is sorted as it arrives.
        /// </summary>
        private void SelectSortMethod(MenuItem selected)
        {
            if (_previousSortMethod != null && _previousSortMethod != selected)
                _previousSortMethod.IsChecked = false;
            if (_sortMethod != (SortKey)selected.Tag)
            {
                _sortMethod = (SortKey)selected.Tag;
                if (DocumentCollection != null)
                    DocumentCollection.SortDocuments(_sortMethod, _sortOption);
            }
            _previousSortMethod = selected;
        }

        /// <summary>
        /// Unchecks the stored direction item, re-sorts the loaded collection only when the
        /// direction differs, then stores the clicked item as the one to uncheck next time.
        /// </summary>
        private void SelectSortOption(MenuItem item)
        {
            if (_previousSortOption != null)
                _previousSortOption.IsChecked = false;
            if (_sortOption != (SortKey)item.Tag)
            {
                _sortOption = (SortKey)item.Tag;
                if (DocumentCollection != null)
                    DocumentCollection.SortDocuments(_sortMethod, _sortOption);
            }
            _previousSortOption = item;
        }

        /// <summary>
        /// The tools below read the selection of the active view, which in view 0 is the loaded
        /// collection.
        /// </summary>
        private bool CanProcessSelection(object p)
        {
            // In view 1 this returns true without looking at _binders, so a binder view must
            // already be set whenever the index is 1; BackToDefaultView resets the index before
            // clearing Binders.
            return _selectedViewIndex != 0 || _documentCollection != null;
        }

        private void ProcessOcr()
        {
            // Only the first selected document of the active view counts, and only an image opens
            // the modal OCR dialog owned by the main window.
            DocumentViewModel document = (_selectedViewIndex == 0 ? _documentCollection.GetSelectedDocuments() : _binders.GetSelectedDocuments()).FirstOrDefault();
            if (document != null && document.Category == DocumentCategory.Image)
            {
                OcrProcessView view = new OcrProcessView(document.FilePath);
                view.Owner = Application.Current.MainWindow;
                view.ShowDialog();
            }
        }

        private void ProcessPdf()
        {
            IEnumerable<DocumentViewModel> documents = _selectedViewIndex == 0 ? _documentCollection.GetSelectedDocuments() : _binders.GetSelectedDocuments();
            // The name dialog appears only when the active view has at least one selected
            // document.
            if (documents.Count(x => x.IsSelected) > 0)
            {
                CreatePdfDlg createPdfDlg = new CreatePdfDlg();
                createPdfDlg.Owner = Application.Current.MainWindow;
                if (createPdfDlg.ShowDialog() == true && !string.IsNullOrEmpty(createPdfDlg.NewName))
                {
                    string name = createPdfDlg.NewName;
                    // Example: "scan" becomes "scan.pdf", while "Scan.PDF" is kept unchanged
                    // because the check ignores case.
                    if (!name.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
                        name += @".pdf";

                    // The PDF goes into the folder of the first selected document, e.g. selecting
                    // docs\a.jpg with the name "scan" gives docs\scan.pdf.
                    string outputFilePath = Path.Combine(Path.GetDirectoryName(documents.First(x => x.IsSelected).FilePath), name);

                    using (PdfDocument pdf = new PdfDocument())
                    {
                        // Each selected document appends its own pages, in the order the selection
                        // enumerates.
                        documents.Where(x => x.IsSelected).ToList().ForEach(x => x.WriteToPdf(pdf));
                        // The file is saved and added to the loaded collection only if some
                        // document wrote at least one page; otherwise no file is produced.
                        if (pdf.PageCount > 0)
                        {
                            pdf.Save(outputFilePath);
                            DocumentCollection.AddDocument(new Document(outputFilePath));
                        }
                    }
                }
            }
        }

        private void ProcessExport()
        {
            // Uses the first selected document, and only an image. The dialog is bound to that
            // document, and Export runs only when the dialog returns true.
            DocumentViewModel document = (_selectedViewIndex == 0 ? _documentCollection.GetSelectedDocuments() : _binders.GetSelectedDocuments()).FirstOrDefault();
            if (document != null && document.Category == DocumentCategory.Image)
            {
                ExportDlg exportDlg = new ExportDlg();
                exportDlg.DataContext = document;
                exportDlg.Owner = Application.Current.MainWindow;
                if (exportDlg.ShowDialog() == true)
                {
                    document.Export(exportDlg.FilePath);
                }
            }
        }

        private void ProcessPrint()
        {
            // Only documents with a loaded OriginalImage are printed. The query is deferred, so
            // the selection is read once by Any and again by the loop below.
            IEnumerable<DocumentViewModel> documents = (_selectedViewIndex == 0 ? _documentCollection.GetSelectedDocuments() : _binders.GetSelectedDocuments()).Where(x => x.OriginalImage != null);
            if (documents.Any())
            {
                System.Windows.Controls.PrintDialog printDlg = new PrintDialog();
                printDlg.PageRangeSelection = PageRangeSelection.AllPages;
                if (printDlg.ShowDialog() == true)
                {
                    System.Windows.Documents.FixedDocument document = new System.Windows.Documents.FixedDocument();
                    // Each page is set to the printer's printable area, so one image fills at most
                    // one page and every document becomes its own page.
                    document.DocumentPaginator.PageSize = new Size(printDlg.PrintableAreaWidth, printDlg.PrintableAreaHeight);

                    foreach (DocumentViewModel doc in documents)
                    {
                        System.Windows.Documents.FixedPage page = new System.Windows.Documents.FixedPage();
                        page.Width = document.DocumentPaginator.PageSize.Width;
                        page.Height = document.DocumentPaginator.PageSize.Height;
                        page.Children.Add(new System.Windows.Controls.Image() { Source = doc.OriginalImage } );
                        document.Pages.Add(new System.Windows.Documents.PageContent() { Child = page });
                    }

                    printDlg.PrintDocument(document.DocumentPaginator, "Title");
                }
            }
        }

        internal void ProcessEmail()
        {
            // Folders and binders are left out, so only file documents are attached; nothing opens
            // when none remain.
            IEnumerable<DocumentViewModel> documents = (_selectedViewIndex == 0 ? _documentCollection.GetSelectedDocuments() : _binders.GetSelectedDocuments()).Where(x => x.Category != DocumentCategory.Folder && x.Category != DocumentCategory.Binder);
            if (documents.Any())
            {
                MAPI mail = new MAPI();
                foreach (DocumentViewModel doc in documents)
                {
                    mail.AddAttachment(doc.FilePath);
                }
                mail.SendMailPopup("", "");
            }
        }

        /// <summary>
        /// The parameter must be a FolderViewModel: the `as` cast gives null for any other type,
        /// and the next line dereferences it. The command loads only the folder's own documents,
        /// then rebuilds the path by walking Parent up to the root and inserting each folder at the
        /// front. For example, opening B under A under the root gives [root, A, B]. All tags are
        /// then deselected.
        /// </summary>
        public ICommand SetCurrentFolder
        {
            get
            {
                return _setCurrentFolder ?? (_setCurrentFolder = new RelayCommand((object p) =>
                {
                    if (p != null)
                    {
                        FolderViewModel q = p as FolderViewModel;
                        this.DocumentCollection = new TimeLineViewModel(q.GetLocalDocuments(), q);
                        _navigationPath.Clear();
                        do
                        {
                            _navigationPath.Insert(0, q);
                            q = q.Parent;
                        } while (q != null);
                        Tags.ToList().ForEach(x => x.IsSelected = false);
                    }
                }));
            }
        }

        /// <summary>
        /// Shows the bin as a plain CollectionViewModel rather than a timeline, with the bin as the
        /// only path entry; tag selection is left as it was.
        /// </summary>
        public ICommand OpenRecycleBin
        {
            get
            {
                return _openRecycleBin ?? (_openRecycleBin = new RelayCommand((object p) =>
                {
                    if (_recycleBin != null)
                    {
                        DocumentCollection = new CollectionViewModel(_recycleBin.GetLocalDocuments(), _recycleBin);
                        _navigationPath.Clear();
                        _navigationPath.Add(_recycleBin);
                    }
                }));
            }
        }

        /// <summary>
        /// The index is set back to 0 before Binders is cleared, so the active view never points at
        /// a missing binder view.
        /// </summary>
        public ICommand BackToDefaultView
        {
            get
            {
                return _backToDefaultView ?? (_backToDefaultView = new RelayCommand((object p) =>
                {
                    SelectedViewIndex = 0;
                    Binders = null;
                }));
            }
        }

        public ICommand GotoPresenter
        {
            get
            {
                return _gotoPresenter ?? (_gotoPresenter = new RelayCommand((object p) =>
                {
                    if (GotoPresenterAction != null)
                        GotoPresenterAction();
                }, (object p) => { return GotoPresenterAction != null; }));
            }
        }
    }
}
