namespace ArchiveManager.Views
{
    /// <summary>
    /// Asks for a new name, starting from the current one: CreateFolderDlg under its own title.
    /// </summary>
    public class RenameDocumentDlg : CreateFolderDlg
    {
        public RenameDocumentDlg(string currentName)
        {
            Title = Properties.Resources.Ttl_Rename;
            NewName = Tb.Text = currentName;
        }
    }
}
