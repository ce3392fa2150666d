/*
 * Wraps a Document model for display. It passes through the document's name, path, time, size and
 * category, and adds UI state that raises NotifyPropertyChanged only when a value really changes.
 * Thumbnail and full image are loaded from the document on first read and then cached. The full
 * image is dropped again when the item is deselected. File operations act straight on the file at
 * FilePath, and Rename returns a new view model for the moved file rather than updating this one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Media;
using PdfSharp.Pdf;
using ArchiveManager.Models;

namespace ArchiveManager.ViewModels
{
	public class DocumentViewModel : ViewModelBase
	{
		#region Fields

		private Document _document;
		private ImageSource _imageSource;
		private ImageSource _originalImage;
		private bool _isSelected;
		private bool _isVisible = true;
		private double _x;
		private double _y;
		private int _zIndex = 1;

		#endregion

		public DocumentViewModel(Document doc)
		{
			_document = doc;

			// The size is divided as a double, so 1536 bytes shows as "1.5KB".
			string[] sizes = { "B", "KB", "MB", "GB" };
			double size = _document.FileSize;
			// At 1024 GB or more the loop ends with no match, and DisplaySize stays null.
			for (int order = 0; order < sizes.Length; order++)
			{
				if (size < 1024)
				{
					// The format keeps at most one decimal, so 1000 bytes shows as "1000B" and
					// 1048576 bytes as "1MB".
					DisplaySize = String.Format("{0:0.#}{1}", size, sizes[order]);
					break;
				}
				size = size / 1024;
			}
		}

		#region Properties

		public string DisplayName
		{
			get { return _document.DisplayName; }
		}

		public string FilePath
		{
			get { return _document.FilePath; }
		}

		public DateTime ReferenceTime
		{
			get { return _document.ModifiedTime; }
		}

		public long FileSize
		{
			get { return _document.FileSize; }
		}

		public string DisplaySize { get; set; }

		public string DisplayType
		{
			get { return _document.Category.ToString(); }
		}

		public virtual bool IsBinder
		{
			get { return false; }
		}

		public int Index { get; set; }

		public DocumentCategory Category
		{
			get { return _document.Category; }
		}

		#region Display properties

		public virtual ImageSource ImageSource
		{
			get
			{
				if (_imageSource == null)
				{
					// Only a null result leads to a new fetch; a non-null thumbnail is fetched
					// once and reused.
					_imageSource = _document.GetThumbnail();
				}
				return _imageSource;
			}
		}
		public ImageSource OriginalImage
		{
			get
			{
				if (_originalImage == null)
				{
					_originalImage = _document.GetRawImage();
				}
				return _originalImage;
			}
		}

		public virtual bool Exists
		{
			get { return File.Exists(FilePath); }
		}
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					// After the item is selected again, the next read of OriginalImage loads the
					// image once more through GetRawImage.
					if (!_isSelected)
					{
						// free up memory
						_originalImage = null;
					}
					NotifyPropertyChanged("IsSelected");
				}
			}
		}
		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					NotifyPropertyChanged("IsVisible");
				}
			}
		}

		// used to control placement of binder pages
		public double X
		{
			get { return _x; }
			set
			{
				if (_x != value)
				{
					_x = value;
					NotifyPropertyChanged("X");
				}
			}
		}
		public double Y
		{
			get { return _y; }
			set
			{
				if (_y != value)
				{
					_y = value;
					NotifyPropertyChanged("Y");
				}
			}
		}
		public int ZIndex
		{
			get { return _zIndex; }
			set
			{
				if (_zIndex != value)
				{
					_zIndex = value;
					NotifyPropertyChanged("ZIndex");
				}
			}
		}
		public int Row	{ get; set; }
		#endregion
		#endregion

		#region Methods

		internal virtual DocumentViewModel Rename(string newName)
		{
			// The new name stays in the same directory; File.Move throws if that target already
			// exists.
			string newPath = Path.Combine(Path.GetDirectoryName(FilePath), newName);

			File.Move(FilePath, newPath);
			// This instance still points at the old path, so the caller must replace it with the
			// returned one; selection, position and Index are not carried over.
			return new DocumentViewModel(new Document(newPath));
		}

		public virtual void Delete()
		{
			File.Delete(FilePath);
		}

		internal virtual bool CanCopy(string[] files)
		{
			// The base type rejects any file list; subclasses can override this, together with
			// IsBinder.
			return false;
		}

		public virtual void Open()
		{
			// Passing a file path to Process.Start opens the file with the program associated with
			// its type.
			Process.Start(FilePath);
		}

		public void WriteToPdf(PdfDocument pdf)
		{
			_document.WriteToPdf(pdf);
		}

		internal void Export(string targetFile)
		{
			_document.Export(targetFile);
		}

		#endregion
	}
}
