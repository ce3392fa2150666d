using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ArchiveManager.Views
{
    public class ToggleImageButton : RadioButton
    {
        public static readonly DependencyProperty NormalImageProperty;

        static ToggleImageButton()
        {
            // Look up a theme style keyed to this type; without it the RadioButton look applies.
            Control.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleImageButton), new FrameworkPropertyMetadata(typeof(ToggleImageButton)));
            NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ToggleImageButton));
        }

        /// <summary>
        /// XAML and bindings skip this wrapper.
        /// </summary>
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
    }
}
