using System.ComponentModel;

namespace NewUIControls
{
	/// <summary>
	/// Selection-change arguments that handlers can cancel through Cancel or redirect through
	/// NewIndex. OldIndex is fixed at construction.
	/// </summary>
	public class SelectedIndexEventArgs : CancelEventArgs
	{
		#region Constructors
		private readonly int _oldIndex;
		private int _newIndex;

		public SelectedIndexEventArgs(int oldIndex, int newIndex)
		{
			_oldIndex = oldIndex;
			_newIndex = newIndex;
		}

		#endregion

		#region Public properties
		/// <summary>
		/// Returns the index of the item which was selected prior to the change request.
		/// </summary>
		public int OldIndex
		{
			get { return _oldIndex; }
		}
		/// <summary>
		/// Returns the index of the new item to be selected. May be set in an SelectedIndexChanging event to change the selected index.
		/// </summary>
		public int NewIndex
		{
			get { return _newIndex; }
			set { _newIndex = value; }
		}

		#endregion
	}
}
