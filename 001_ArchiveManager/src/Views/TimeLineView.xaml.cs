using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ArchiveManager.ViewModels;

namespace ArchiveManager.Views
{
    /// <summary>
    /// The documents on a time line: the view's size sets ViewSize, dragging moves the time
    /// window, the mouse wheel zooms and a click brings a document to the front.
    /// </summary>
    public partial class TimeLineView : UserControl
    {
        private Point _dragStart;

        public TimeLineView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => UpdateViewSize();
        }

        private TimeLineViewModel TimeLine
        {
            get { return DataContext as TimeLineViewModel; }
        }

        /// <summary>
        /// A time line with documents and a size; an empty one has no time window to move.
        /// </summary>
        private bool CanNavigate
        {
            get { return TimeLine != null && TimeLine.ViewSize != null && TimeLine.Documents.Count > 0; }
        }

        private void UpdateViewSize()
        {
            if (TimeLine != null && _canvas.ActualWidth > 0)
                TimeLine.ViewSize = new Size(_canvas.ActualWidth, _canvas.ActualHeight);
        }

        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateViewSize();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _canvas.CaptureMouse();
            _dragStart = e.GetPosition(_canvas);
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _canvas.ReleaseMouseCapture();
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_canvas.IsMouseCaptured || !CanNavigate)
                return;
            Point p = e.GetPosition(_canvas);
            // Dragging to the right moves the window to earlier times, so the documents follow
            // the mouse.
            TimeLine.Move(_dragStart.X - p.X);
            _dragStart = p;
        }

        private void Canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (CanNavigate)
                TimeLine.Zoom(e.Delta > 0);
        }

        private void Document_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (TimeLine != null)
                TimeLine.BringToFront.Execute(((FrameworkElement)sender).DataContext);
        }
    }
}
