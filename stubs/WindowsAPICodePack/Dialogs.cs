// Stands in for the Windows API Code Pack's CommonOpenFileDialog: only the members the archive
// manager calls, handed on to the Windows Forms folder dialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Picks a folder, the one mode the archive manager asks for (IsFolderPicker).
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = dlg.SelectedPath;
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
