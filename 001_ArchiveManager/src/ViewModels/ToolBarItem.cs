/*
 * Fixed toolbar button description; a button with a null or empty label is disabled whatever
 * command it holds.
 */
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
    public class ToolBarItem
    {
        public string ButtonLabel { get; private set; }

        public string ImageSource { get; private set; }

        public ICommand Command { get; private set; }

        public bool IsEnabled { get; private set; }

        public ToolBarItem(string buttonLabel, string imageSource, ICommand command = null)
        {
            ButtonLabel = buttonLabel;
            ImageSource = imageSource;
            Command = command;
            IsEnabled = buttonLabel != null && buttonLabel != "";
        }
    }
}
