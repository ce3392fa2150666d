/*
 * A radio button that carries an image as a dependency property, so its theme template can bind to
 * it; being a RadioButton, it keeps group-exclusive checking.
 */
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
            // Takes its theme style, keyed to this type, from Themes/Generic.xaml.
            Control.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleImageButton), new FrameworkPropertyMetadata(typeof(ToggleImageButton)));
            // Registered with no metadata, so the default value is null until set.
            NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ToggleImageButton));
        }

        /// <summary>
        /// XAML and bindings call SetValue directly, so logic added to this wrapper would not run
        /// for them.
        /// </summary>
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
    }
}
