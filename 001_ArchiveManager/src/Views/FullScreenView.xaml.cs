using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ArchiveManager.ViewModels;

namespace ArchiveManager.Views
{
    /// <summary>
    /// Shows the binder's images one at a time over the whole screen, starting at the selected
    /// one. Arrow keys or a click (left: next, right: previous) move, Esc closes.
    /// </summary>
    public partial class FullScreenView
    {
        private int _index;

        public List<DocumentViewModel> Documents { get; set; }

        public FullScreenView()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                _index = Math.Max(0, Documents.FindIndex(x => x.IsSelected));
                Show(0);
            };
        }

        private void Show(int step)
        {
            if (Documents == null || Documents.Count == 0)
                return;
            _index = Math.Min(Math.Max(_index + step, 0), Documents.Count - 1);
            _image.Source = Documents[_index].OriginalImage;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
            else if (e.Key == Key.Right || e.Key == Key.Down)
                Show(1);
            else if (e.Key == Key.Left || e.Key == Key.Up)
                Show(-1);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Show(1);
        }

        private void Window_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Show(-1);
        }
    }
}
