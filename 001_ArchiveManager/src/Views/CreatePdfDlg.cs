namespace ArchiveManager.Views
{
    /// <summary>
    /// Asks for the PDF's name: CreateFolderDlg under its own title.
    /// </summary>
    public class CreatePdfDlg : CreateFolderDlg
    {
        public CreatePdfDlg()
        {
            Title = Properties.Resources.Ttl_CreatePdf;
        }
    }
}
