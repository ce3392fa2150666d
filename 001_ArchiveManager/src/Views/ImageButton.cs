using System.Windows.Controls;

namespace ArchiveManager.Views
{
    /// <summary>
    /// The buttons of the binder viewer.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
