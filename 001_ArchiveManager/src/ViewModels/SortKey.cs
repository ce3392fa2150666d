/*
 * Sort options mixing fields and directions in one enum; None is 0, the default value.
 */
namespace ArchiveManager.ViewModels
{
    public enum SortKey
    {
        None,
        ByName,
        ByTime,
        BySize,
        Ascending,
        Descending
    }
}
