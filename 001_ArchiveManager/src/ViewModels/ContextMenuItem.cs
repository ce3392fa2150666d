/*
 * Pairs a label with an ICommand; both are set once in the constructor, cannot be changed
 * afterwards and are not checked for null.
 */
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
	public class ContextMenuItem
	{
		#region Properties

		public string Label { get; private set; }
		public ICommand Command { get; private set; }

		#endregion

		#region De/Constructor

		public ContextMenuItem(string label, ICommand command)
		{
			Label = label;
			Command = command;
		}

		#endregion
	}
}
