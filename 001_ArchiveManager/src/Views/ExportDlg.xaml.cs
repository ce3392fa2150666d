/*
 * Collects an export destination: a folder chosen in the shell folder picker, a file name, and an
 * image type from a fixed list. OK builds FilePath from these and closes the dialog with a true
 * result, and dragging the title part moves the window.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace ArchiveManager.Views
{
    /// <summary>
    /// Interaction logic for ExportDlg.xaml
    /// </summary>
    public partial class ExportDlg
    {
        public string FilePath { get; set; }
        public string FileType { get; set; }
        public ExportDlg()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                ((FrameworkElement)Template.FindName("PART_Title", this)).MouseLeftButtonDown +=
                    (ss, ee) =>
                        DragMove();
            };
            _fileType.ItemsSource = new string[]{"jpg","png","bmp","tif"};
        }

        private void _selectFolder_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new CommonOpenFileDialog();
            dlg.IsFolderPicker = true;
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                _folder.Text = dlg.FileName;
            }
        }

        private void _ok_Click(object sender, RoutedEventArgs e)
        {
            var filepath = System.IO.Path.Combine(_folder.Text, _fileName.Text);
            // A name without an extension gets the selected type appended, so folder out, name
            // page and type png give out\page.png; a name like page.jpg is kept as it is, while
            // FileType still reports the combo box text.
            if(string.IsNullOrEmpty(System.IO.Path.GetExtension(filepath)))
            {
                filepath += "." + _fileType.Text; 
            }
            FilePath = filepath;
            FileType = _fileType.Text;
            DialogResult = true;
        }

        private void _fileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // OK is enabled only while a file name is present; the folder may still be empty.
            _ok.IsEnabled = !string.IsNullOrEmpty(_fileName.Text);
        }
    }
}
