/*
 * Code-behind for a view: after loading its XAML it gives Tb an item-container style whose only
 * setter sets Visibility to Collapsed, and when a toolbar loads it hides the overflow part of its
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace ArchiveManager.Views
{
    public partial class ArchiveManagerView : UserControl
    {
        public ArchiveManagerView()
        {
            InitializeComponent();
            Style style = new Style();
            style.Setters.Add(new Setter() { Property = ToolBar.VisibilityProperty, Value = Visibility.Collapsed });
            Tb.ItemContainerStyle = style;
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            var toolBar = sender as ToolBar;
            // The part is looked up by name in the toolbar's template; when the template has no
            // such element, nothing changes.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }
    }
}
