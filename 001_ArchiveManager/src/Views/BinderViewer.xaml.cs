/*
 * Shows a binder's documents one page at a time, with a list and an image viewer that can be
 * zoomed, panned and rotated. Every view change goes through the MatrixTransform in the image's
 * RenderTransform, and the zoom slider mirrors that matrix's scale. Code that edits the matrix
 * writes the scale back to the slider, and moving the slider rescales the matrix about the image
 * center. Selecting a list item updates the navigation buttons and the page counter, then refits
 * the image.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ArchiveManager.DocumentLoader;
using ArchiveManager.ViewModels;

namespace ArchiveManager.Views
{
    /// <summary>
    /// Interaction logic for BinderViewer.xaml
    /// </summary>
    public partial class BinderViewer : UserControl
    {


        public BinderViewer()
        {
            InitializeComponent();

            Loaded += (s,e)=>{
                // Fitting waits for Loaded so the canvas has a measured size; an image without a
                // source is left alone.
                if(_image!=null && _image.Source !=null)
                {
                    _image.UpdateLayout();
                    _image.Focus();
                    AutoFit();
                }
            };

            _image.ManipulationStarting += (s, e) =>
                {
                    // Deltas relative to the canvas use the same coordinates as the render
                    // transform's offsets.
                    e.ManipulationContainer = _canvas;
                    e.Mode = ManipulationModes.All;
                };
            _image.ManipulationDelta += (s, e) =>
                {
                    // The center is mapped through the current matrix first, so scaling and
                    // rotation pivot on where the center appears on screen; translation comes last
                    // so it is not itself scaled or rotated.
                    var transform = ((MatrixTransform)_image.RenderTransform).Matrix;


                    var imgCenter = new Point(_image.Width / 2, _image.Height / 2);
                    imgCenter = transform.Transform(imgCenter);

                    var scale = e.DeltaManipulation.Scale;
                    transform.ScaleAt(scale.X, e.DeltaManipulation.Scale.Y , imgCenter.X, imgCenter.Y);

                    transform.RotateAt(e.DeltaManipulation.Rotation, imgCenter.X, imgCenter.Y);

                    var translate = e.DeltaManipulation.Translation;
                    transform.Translate(translate.X, e.DeltaManipulation.Translation.Y);

                    ((MatrixTransform) _image.RenderTransform).Matrix = transform;
                    // The length of the matrix's first column gives the zoom even when rotated: at
                    // zoom 2 turned 90 degrees, M11 is 0 and M21 is -2, giving 2; the resulting
                    // ValueChanged then scales by a ratio of 1.
                    _slider.Value = Math.Sqrt(transform.M11 * transform.M11 + transform.M21 * transform.M21);
                    e.Handled = true;
                };
        }


        private void Image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel step zooms by a fixed 7 percent whatever the size of Delta; the slider
            // change does the rescaling.
            if (e.Delta > 0)
            {
                _slider.Value *= 1.07;
            }
            else
            {
                _slider.Value /= 1.07;
            }
            e.Handled = true;

        }

        Point p0;  // Initial location of cursor

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _image.CaptureMouse();
            Cursor = Cursors.Hand;
            p0 = e.GetPosition(_canvas);
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _image.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;
        }

        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            // Only drags begun in Image_MouseLeftButtonDown, which captures the mouse, pan the
            // image.
            if (!_image.IsMouseCaptured) return;

            var p = e.GetPosition(_canvas);
            var v = p - p0;  // Translation vector
            // Moving p0 to the current point means each move applies only the distance since the
            // previous one.
            p0 = p;

            var transform = ((MatrixTransform)_image.RenderTransform).Matrix;
            transform.Translate(v.X, v.Y);
            ((MatrixTransform)_image.RenderTransform).Matrix = transform;
            e.Handled = true;
        }

        /// <summary>
        /// Zooming through the slider lets _slider_ValueChanged keep the image center fixed.
        /// </summary>
        private void ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            _slider.Value *= 1.1;
        }

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            _slider.Value /= 1.1;
        }

        private void ActualSize_Click(object sender, RoutedEventArgs e)
        {
            // A value of 1 shows the image at its own Width and Height.
            _slider.Value = 1.0;
        }

        private void Fit_Click(object sender, RoutedEventArgs e)
        {
           AutoFit();
        }

        /// <summary>
        /// Sets the zoom as an absolute value: the matrix is rescaled by the slider value divided
        /// by its current zoom, about the image's on-screen center, so at zoom 0.5 a value of 1.0
        /// gives ScaleAt(2, 2).
        /// </summary>
        private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_image != null)
            {
                var transform = ((MatrixTransform)_image.RenderTransform).Matrix;

                var imgCenter = new Point(_image.Width / 2, _image.Height / 2);
                imgCenter = transform.Transform(imgCenter);

                var scale = Math.Sqrt(transform.M11 * transform.M11 + transform.M21 * transform.M21);
                transform.ScaleAt(_slider.Value / scale, _slider.Value / scale, imgCenter.X, imgCenter.Y);
                ((MatrixTransform)_image.RenderTransform).Matrix = transform;
            }
        }

        private void Lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Lb.SelectedItem != null)
            {
                // The toolbar buttons and the _previous/_next pair share the same bounds; for the
                // third of ten items the counter reads 3/10.
                PreviousButton.IsEnabled = _previous.IsEnabled = Lb.SelectedIndex > 0;
                NextButton.IsEnabled = _next.IsEnabled = Lb.SelectedIndex < Lb.Items.Count - 1;
                _page.Text = string.Format("{0}/{1}", Lb.SelectedIndex + 1, Lb.Items.Count);
                Lb.ScrollIntoView(Lb.SelectedItem);
                // Before loading, the canvas has no size to fit to, so the Loaded handler fits the
                // first page instead; UpdateLayout applies the new selection before sizes are
                // read.
                if (IsLoaded)
                {
                    _image.UpdateLayout();
                    AutoFit();
                }
            }
        }

        /// <summary>
        /// Replaces the whole matrix, dropping any rotation and pan, with a uniform scale that fits
        /// the image inside the canvas and centers it.
        /// </summary>
        void AutoFit()
        {
            double scale;
            // Comparing aspect ratios picks the limiting side: a 2000x1000 image in an 800x600
            // canvas is relatively wider (2 against 1.33), so width limits and the scale is 0.4.
            if (_image.Width / _image.Height > _canvas.ActualWidth / _canvas.ActualHeight)
            {
                scale = _canvas.ActualWidth / _image.Width;
            }
            else
            {
                scale = _canvas.ActualHeight / _image.Height;
            }


            var transform = new Matrix();
            transform.ScaleAt(scale, scale, _image.Width / 2, _image.Height / 2);

            // ScaleAt about the image center leaves that point at (1000, 500), and translating by
            // (400-1000, 300-500) moves it to the canvas center (400, 300).
            transform.Translate(_canvas.ActualWidth / 2 - _image.Width / 2, _canvas.ActualHeight / 2 - _image.Height / 2);

            ((MatrixTransform)_image.RenderTransform).Matrix = transform;
            _slider.Value = Math.Sqrt(transform.M11 * transform.M11 + transform.M21 * transform.M21);
        }

        private void FullScreen_Click(object sender, RoutedEventArgs e)
        {
            // The cast requires the DataContext to be a BinderViewModel; the modal window is owned
            // by the window found by FindAncestor.
            var fullscreen = new FullScreenView
                                 {
                                     Owner = this.FindAncestor<Window>(),
                                     Documents =
                                         ((BinderViewModel) this.DataContext).DocumentsView.Cast<DocumentViewModel>().ToList()
                                 };
            fullscreen.ShowDialog();
        }

        /// <summary>
        /// Changing SelectedIndex raises Lb_SelectionChanged, which refreshes the buttons, the
        /// counter and the fit.
        /// </summary>
        private void _previous_Click(object sender, RoutedEventArgs e)
        {
            if (Lb.SelectedIndex > 0)
            {
                Lb.SelectedIndex--;
            }
        }

        private void _next_Click(object sender, RoutedEventArgs e)
        {
            if (Lb.SelectedIndex < Lb.Items.Count - 1)
            {
                Lb.SelectedIndex++;
            }
        }

     
    }
}
