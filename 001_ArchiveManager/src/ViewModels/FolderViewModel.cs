/*
 * Wraps a Folder model as a node in a tree of view models; the constructor builds a node for every
 * sub-folder, so one node brings its whole subtree with it. Nodes carry IsOpened and IsExpanded
 * for a tree view, and opening or expanding a node expands each ancestor. Create, rename, delete,
 * copy and binder creation change the model through Folder first, then mirror that in the node's
 * own or its parent's children. Document lists are built fresh on each call, while folder entries
 * reuse the existing child nodes. RootFolder is the top node and makes rename and delete do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ArchiveManager.Models;
using System.Windows;
using System.Windows.Input;
using ArchiveManager.Views;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace ArchiveManager.ViewModels
{
    /// <summary>
    /// 表示文件夹的虚拟机
    /// </summary>
    public class FolderViewModel : DocumentViewModel
    {
        #region URI或文件路径
        /// <summary>
        /// The model behind this node; the methods below change disk and folder structure through
        /// it or through the parent's model.
        /// </summary>
        protected readonly Folder _folder;
        #endregion

        #region 数据变量
        /// <summary>
        /// Null for a top node; rename and delete work on the parent's model and children, and
        /// their commands check this field first.
        /// </summary>
        protected readonly FolderViewModel _parent;
        /// <summary>
        /// Filled once in the constructor from the model's sub-folders, then kept in step by
        /// Create, CopyFiles, CreateBinder and the children's own Rename and Delete.
        /// </summary>
        protected readonly ObservableCollection<FolderViewModel> _children;
        /// <summary>
        /// Raised only by AddNewDocument and DeleteDocument; this class changes no state in
        /// response.
        /// </summary>
        public event EventHandler<FolderChangeEventArgs> FolderChanged;

        /// <summary>
        /// Cache for the composite binder icon, built on the first read of ImageSource.
        /// </summary>
        ImageSource _imageSource = null;
        #endregion

        #region 视图状态
        bool _isOpened = false;
        bool _isExpanded = false;
        #endregion

        #region 公共属性

        public override bool IsBinder
        {
            get { return _folder is Binder; }
        }

        public override bool Exists
        {
            get { return Directory.Exists(FilePath); }
        }

        public override ImageSource ImageSource
        {
            get
            {
                // A binder's icon is built once and then cached, so documents added later do not
                // change it; other folders use the base image.
                if (IsBinder)
                {
                    if (_imageSource == null)
                    {
                        _imageSource = CreateBinderIcon();
                    }
                    return _imageSource;
                }
                return base.ImageSource;
            }
        }    
        #endregion

        //用最多三个文档的缩略图叠加生成Binder的图标
        private ImageSource CreateBinderIcon()
        {
            // Collects at most three thumbnails, in the order the model returns its documents,
            // skipping documents without one.
            List<ImageSource> images = new List<ImageSource>();
            foreach (Document doc in _folder.GetDocuments("*.*").Where(x => x.GetThumbnail() != null))
            {
                ImageSource thumbnail = doc.GetThumbnail();
                if (thumbnail != null)
                {
                    images.Add(thumbnail);
                    if (images.Count >= 3) break;
                }
            }

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // Drawn from the last image to the first so the first ends on top. Each image is
                // offset 7 units right and down, and all are shrunk by 7 per extra image so the
                // stack fits 96 by 72: with three images each is 82 by 58, placed at 0, 7 and 14.
                // One image fills the whole area; with none the bitmap stays blank.
                for (int i = images.Count - 1; i >= 0; i--)
                {
                    Rect rect = new Rect(i * 7, i * 7, 96 - (images.Count - 1) * 7, 72 - (images.Count - 1) * 7);
                    dc.DrawImage(images[i], rect);
                    dc.DrawRectangle(null, new Pen(Brushes.White, 1), rect);
                }
            }

            // 96 DPI makes one drawing unit one pixel, so the visual maps exactly onto the 96 by
            // 72 bitmap.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(96, 72, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
        
        #region 公共方法和构造函数

        /// <summary>
        /// 根据本地物理文件夹构建FolderViewModel并加载它的文件内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>加载的文件内容列表</returns>
        public static IList<DocumentViewModel> FromFileFolder(string filePath)
        {
            // The node is temporary and has no parent; only its list is returned, sub-folder nodes
            // first and then files.
            FolderViewModel folder = new FolderViewModel(new Folder(filePath), null);
            return folder.GetLocalDocuments();
        }

        public FolderViewModel(Folder folder, FolderViewModel parent)
            : base(folder)
        {
            _folder = folder;
            _parent = parent;
            // Each child's constructor builds its own children in turn, so the whole folder tree
            // below this node is created here.
            _children = new ObservableCollection<FolderViewModel>(
                _folder.SubFolders.Select(child => new FolderViewModel(child, this)).ToList()
            );
            DisplaySize = "";
        }

        public FolderViewModel Parent { get { return _parent; } }

        public ObservableCollection<FolderViewModel> SubFolders 
        {
            get { return _children; }
        }

        //用于UI绑定使用的状态
        public bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                if (_isOpened != value)
                {
                    _isOpened = value;
                    NotifyPropertyChanged("IsOpened");
                }
                // Any assignment, true or false, expands a collapsed parent, and the parent's
                // IsExpanded setter carries that on to the top, so the opened folder's branch is
                // shown expanded.
                if (_parent != null && !_parent._isExpanded)
                {
                    _parent.IsExpanded = true;
                }
            }
        }

        //用于UI绑定使用的状态
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
                // Expanding walks up through every ancestor even when they are already expanded;
                // collapsing leaves ancestors alone.
                if (_isExpanded && _parent != null)
                {
                    _parent.IsExpanded = true;
                }
            }
        }

        //获取树中正在打开的文件夹
        public FolderViewModel SelectedFolder
        {
            get
            {
                // Searches depth-first, this node before its children, and returns the first
                // opened node found, or null when none is opened.
                if (_isOpened) return this;

                foreach (var child in _children)
                {
                    var folder = child.SelectedFolder;
                    if (folder != null) return folder;
                }
                return null;
            }
        }
        
        //加载文件夹内容
        internal IList<DocumentViewModel> GetLocalDocuments()
        {
            List<DocumentViewModel> documents = new List<DocumentViewModel>();
            // Sub-folder entries are the existing child nodes, not copies; files matching *.*
            // become new DocumentViewModel objects after them.
            _children.ToList().ForEach(x => documents.Add(x));
            _folder.GetDocuments("*.*").ToList().ForEach(x => documents.Add(new DocumentViewModel(x)));
            return documents;
        }

        internal IList<DocumentViewModel> GetAllDocuments(DocumentCategory category, bool subFolder)
        {
            // This folder's documents of the category come first, then each visible child's, in
            // child order.
            List<DocumentViewModel> documents = new List<DocumentViewModel>(
                _folder.GetDocuments(category).Select(doc => new DocumentViewModel(doc))
            );
            if (subFolder)
            {
                // Recurses through the visible descendants (not the recycle bin); each child adds
                // its own documents and, in turn, its children's.
                _children.Where(x => x.IsVisible).ToList().ForEach(x => documents.AddRange(x.GetAllDocuments(category, true)));
            }
            return documents;
        }

        //打开文件夹
        public override void Open()
        {
            IsOpened = true;
        }

        //重命名
        internal override DocumentViewModel Rename(string newName)
        {
            // Renaming yields a new view model (and new child tree) that replaces this one at the
            // same index in the parent, in its view and its model, so the old instance must not be
            // used afterwards. Requires a parent; RootFolder overrides this.
            Folder renamed = _folder.Rename(newName);
            // Both the model list and the view list are changed in place at the old index, so the
            // renamed folder keeps its position among its siblings.
            _parent._folder.SubFolders[_parent._folder.SubFolders.IndexOf(_folder)] = renamed;
            FolderViewModel newFolder = new FolderViewModel(renamed, _parent);
            _parent._children[_parent._children.IndexOf(this)] = newFolder;
            return newFolder;
        }

        //新建文件夹
        internal FolderViewModel Create(string name)
        {
            Folder folder = _folder.CreateSubFolder(name);
            // A null model means nothing is added and null is returned; the CreateFolder command
            // checks for it.
            if (folder == null) return null;

            FolderViewModel folderVM = new FolderViewModel(folder, this);
            _children.Add(folderVM);
            return folderVM;
        }

        //删除文件夹
        public override void Delete()
        {
            // The model deletes first; if that call throws, the node stays in the parent's
            // children.
            _parent._folder.DeleteSubFolder(_folder);
            _parent._children.Remove(this);
        }

        internal override bool CanCopy(string[] files)
        {
            foreach (string file in files)
            {
                // Refuses when any path is this folder itself or a file or folder directly inside
                // it; deeper paths pass. Comparison is case-sensitive, unlike FindFolder. For
                // folder D:\lib, D:\lib\a.pdf gives false, while D:\lib\sub\a.pdf and
                // D:\other\a.pdf pass.
                if (file.Equals(FilePath) || FilePath.Equals(Path.GetDirectoryName(file)))
                {
                    return false;
                }
            }
            return true;
        }

        internal List<DocumentViewModel> CopyFiles(string[] files)
        {
            List<DocumentViewModel> docs = new List<DocumentViewModel>();
            foreach (string file in files)
            {
                FileInfo info = new FileInfo(file);
                // The Directory attribute picks a folder copy or a file copy; entries whose copy
                // returns null are skipped, so the result can be shorter than files.
                if (info.Attributes.HasFlag(FileAttributes.Directory))
                {
                    var folder = _folder.CopyFolder(file);
                    if (folder != null)
                    {
                        // Copied folders also join this node's children; copied files are only
                        // returned, not added to any collection here.
                        _children.Add(new FolderViewModel(folder, this));
                        docs.Add(_children.Last());
                    }
                }
                else
                {
                    var doc = _folder.CopyDocument(file);
                    if (doc != null)
                    {
                        docs.Add(new DocumentViewModel(doc));
                    }
                }
            }

            return docs;
        }

        internal FolderViewModel CreateBinder(string name)
        {
            FolderViewModel folder = new FolderViewModel(_folder.CreateBinder(name), this);
            // Any child with the same path, compared ignoring case, is replaced by the binder
            // node, which moves to the end; when none matches, FirstOrDefault gives null and
            // Remove changes nothing.
            _children.Remove(_children.FirstOrDefault(x => x.FilePath.Equals(folder.FilePath, StringComparison.CurrentCultureIgnoreCase)));
            _children.Add(folder);
            return folder;
        }

        internal void FindAllBinders(List<FolderViewModel> list)
        {
            // The search stops at a binder, so binders nested inside a binder are not added; the
            // list is filled depth-first.
            if (_folder is Binder)
            {
                list.Add(this);
                return;
            }

            _children.ToList().ForEach(x => x.FindAllBinders(list));
        }
        #endregion

        #region 帮助方法

        /// <summary>
        /// 根据路径查找一个子Folder
        /// </summary>
        /// <param name="filePath">路径</param>
        /// <returns></returns>
        public FolderViewModel FindFolder(string filePath)
        {
            // Matches this node first, then searches children depth-first, ignoring case; null
            // when the path is not in this subtree.
            if (FilePath.Equals(filePath, StringComparison.CurrentCultureIgnoreCase))
            {
                return this;
            }

            foreach (var child in _children)
            {
                var folder = child.FindFolder(filePath);
                if (folder != null) return folder;
            }

            return null;
        }

        /// <summary>
        /// 获取Binder包含的文档
        /// </summary>
        /// <param name="filter">文档名过滤器</param>
        /// <returns></returns>
        public IList<DocumentViewModel> GetDocuments(string filter)
        {
            // Each call wraps the model's documents in new view models.
            return new List<DocumentViewModel>(_folder.GetDocuments(filter).Select(doc => new DocumentViewModel(doc)));
        }

        /// <summary>
        /// 向Folder/Binder中添加文档
        /// </summary>
        /// <param name="document"></param>
        public void AddNewDocument(DocumentViewModel document)
        {
            // Changes no model or list itself; it only tells handlers, and does nothing when there
            // are none.
            if (FolderChanged != null)
                FolderChanged(this, new FolderChangeEventArgs { AddedDocument = document });
        }

        /// <summary>
        /// 从Folder/Binder中删除文档
        /// </summary>
        /// <param name="document"></param>
        public void DeleteDocument(DocumentViewModel document)
        {
            if (FolderChanged != null)
                FolderChanged(this, new FolderChangeEventArgs { DeletedDocument = document });
        }
        
        #endregion

        #region 命令绑定

        ICommand _createFolder;
        public ICommand CreateFolder
        {
            get
            {
                // Built on first read and reused afterwards. A folder created through the dialog
                // is opened, which also expands this node.
                if (_createFolder == null)
                {
                    _createFolder = new RelayCommand(p =>
                    {
                        CreateFolderDlg dlg = new CreateFolderDlg();
                        if (dlg.ShowDialog() == true )
                        {
                            FolderViewModel newFolder = Create(dlg.NewName);
                            if (newFolder != null)
                            {
                                newFolder.IsOpened = true;
                            }
                        }
                    });
                }
                return _createFolder;
            }
            
        }

        ICommand _renameFolder;
        public ICommand RenameFolder
        {
            get
            {
                if (_renameFolder == null)
                {
                    _renameFolder = new RelayCommand(p =>
                        {
                            // Only nodes with a parent can be renamed here, so a RootFolder never
                            // reaches its Rename override through this command.
                            if (_parent != null)
                            {
                                RenameDocumentDlg dlg = new RenameDocumentDlg(DisplayName);
                                if (dlg.ShowDialog() == true)
                                {
                                    // A name already taken, or the unchanged name, throws and
                                    // leaves the folder as it is.
                                    try
                                    {
                                        Rename(dlg.NewName);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        });
                }
                return _renameFolder;
            }
        }

        ICommand _deleteFolder;
        public ICommand DeleteFolder
        {
            get
            {
                if (_deleteFolder == null)
                {
                    _deleteFolder = new RelayCommand(p=>
                        {
                            if (_parent != null)
                            {
                                // The dialog is bound to this node, and the folder is deleted only
                                // when the dialog returns true.
                                DeleteConfirmationDlg dlg = new DeleteConfirmationDlg();
                                dlg.DataContext = this;
                                if (dlg.ShowDialog() == true)
                                {
                                    Delete();
                                }
                            }
                        });
                }
                return _deleteFolder;
            }
        }

        #endregion
    }

    /// <summary>
    /// 用于图书馆的根目录
    /// </summary>
    public class RootFolder : FolderViewModel
    {
        /// <summary>
        /// Has no parent, so its commands skip renaming and deleting; the base constructor still
        /// builds the full tree below the path.
        /// </summary>
        public RootFolder(string folderPath)
            : base(new Folder(folderPath), null)
        {
        }

        /// <summary>
        /// Null tells the caller that no rename took place.
        /// </summary>
        internal override DocumentViewModel Rename(string newName)
        {
            return null;
        }

        /// <summary>
        /// Deleting the root does nothing.
        /// </summary>
        public override void Delete()
        {
        }
    }

}
