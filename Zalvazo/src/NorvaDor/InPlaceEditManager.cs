using System.Collections.Generic;

namespace NorvaDor
{
	/// <summary>
	/// Coordinates every registered in-place editor so they all save or all cancel together.
	/// </summary>
	public class InplaceEditManager : ICloseInplaceEdits
	{
		public void Close(bool cancelled)
		{
			//
			// Save first, then close; dirty up the target object
			//
			if (!cancelled)
			{
				// The list is copied before iterating so that editors calling back into Close or
				// Register while saving or closing do not break the loop.
				foreach (IInplaceEdit edit in m_list.ToArray())
				{
					edit.SaveInplaceEdits();
				}
			}

			//
			// Closing could potentially cause a lost focus event which could 
			// call back and close the editor creating infinite recursion.
			//
			IInplaceEdit[] edits = m_list.ToArray();
			// Clearing first makes Active false, so a recursive Close finds no editors left.
			m_list.Clear();
			foreach (IInplaceEdit edit in edits)
			{
				edit.CloseInplaceEditor(cancelled);
			}
		}

		public bool Active
		{
			get
			{
				return (m_list.Count > 0);
			}
		}

		/// <summary>
		/// Null editors are ignored. The same editor registered twice is saved and closed twice.
		/// </summary>
		public void Register(IInplaceEdit editor)
		{
			if (editor != null)
			{
				m_list.Add(editor);
				editor.SetManager(this);
			}
		}

		private List<IInplaceEdit> m_list = new List<IInplaceEdit>();
		
		private static InplaceEditManager s_instance = new InplaceEditManager();
		
		public static InplaceEditManager Instance { get { return s_instance; } }
	}
}
