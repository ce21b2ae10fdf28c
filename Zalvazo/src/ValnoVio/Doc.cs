/*
 * Wraps an IFile and keeps open, dirty and path state around it: New, Open and Save change that
 * state only when the wrapped call returns true, and Close always clears open and dirty. The
 * IDirty, ITitle and IFile views all return this wrapper, so operations made through them pass
 * through the same bookkeeping.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ValnoVio
{
	/// <summary>
	/// Implementation of IDoc, IDirty, and ITitle, that supports any
	/// implementation of the IFile interface
	/// </summary>
	public class Doc : IDoc, IDirty, ITitle, RalroRo.IFile
	{
		private bool m_open = false;
		private bool m_dirty = false;
		private RalroRo.IFile m_file = null;
		private string m_path = String.Empty; 

		public Doc(RalroRo.IFile file)
		{
			m_file = file;
		}

		public IDirty GetIDirty
		{
			get
			{
				return this;
			}
		}

		public ITitle Title
		{
			get
			{
				return this;
			}
		}

		public RalroRo.IFile File
		{
			get
			{
				// Returns the wrapper, not m_file, so callers using File keep the flags and path
				// in step.
				return this;
			}
		}

		public void Dirty()
		{
			m_dirty = true;
		}

		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				m_path = value;
			}
		}

		public bool HasTitle
		{
			get
			{
				return !String.IsNullOrEmpty(m_path);
			}
		}

		public bool IsDirty
		{
			get
			{
				return m_dirty;
			}
		}

		public bool IsOpen
		{
			get
			{
				return m_open;
			}
		}

		public bool New()
		{
			bool retVal = m_file.New();
			if (retVal)
			{
				m_path = String.Empty;
				m_open = true;
				m_dirty = false;
			}
			return retVal;
		}

		public bool Open(string path)
		{
			bool retVal = m_file.Open(path);
			if (retVal)
			{
				m_path = path;
				m_open = true;
				m_dirty = false;
			}
			// Collection runs after every open attempt, whether or not it succeeded.
			GC.Collect();
			return retVal;
		}

		/// <summary>
		/// A stream carries no path, so m_path keeps its previous value and HasTitle is unchanged.
		/// </summary>
		public bool Open(Stream data)
		{
			bool retVal = m_file.Open(data);
			if (retVal)
			{
				m_open = true;
				m_dirty = false;
			}
			GC.Collect();
			return retVal;
		}

		public bool Save(string path)
		{
			bool retVal = m_file.Save(path);
			if (retVal)
			{
				m_path = path;
				m_dirty = false;
			}
			return retVal;
		}

		public virtual void Print(Control control)
		{
			m_file.Print(control);
		}

		public void Close()
		{
			m_file.Close();
			m_open = false;
			m_dirty = false;
		}
	}
}
