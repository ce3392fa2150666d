/*
 * Lists six document kinds; as a plain enum, Image is 0 and Others 5.
 */
namespace ArchiveManager.Models
{
    public enum DocumentCategory
    {
        Image,
        Video,
        PDF,
        Folder,
        Binder,
        Others
    }
}
