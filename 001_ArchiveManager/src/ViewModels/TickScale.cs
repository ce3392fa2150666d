/*
 * Internal time granularities ordered coarsest to finest, so Decades is 0 and Seconds 6.
 */
namespace ArchiveManager.ViewModels
{
    enum TickScale
    {
        Decades,
        Years,
        Months,
        Days,
        Hours,
        Minutes,
        Seconds
    }
}
