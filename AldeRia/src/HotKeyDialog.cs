/*
 * Lists every HotKeys entry in a grouped list view with its icon and a localised name, and lets
 * the user pick one, whose usage Usage then returns. Groups are added first and in order, so a hot
 * key's Group number indexes its ListViewGroup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AldeRia.Utils;
using AldeRiaRes;
using AldeRiaRes.Properties;

namespace AldeRia
{
	internal class HotKeyDialog : HotKeyResource
	{
		uint m_usage;

		public HotKeyDialog() : base()
		{
			//	Set up the image list for use by the list view control.
			ImageList list = new ImageList();
			list.ImageSize = new System.Drawing.Size(32, 32);

			base.ListView.SmallImageList = list;
			base.ListView.LargeImageList = list;

			//	Add the group headers first.
			foreach(string groupName in HotKeys.Groups())
			{
				// A missing or empty resource string falls back to the raw group or hot key name.
				string s = Resource.Manager.GetString(groupName);

				if(String.IsNullOrEmpty(s))
					s = groupName;

				base.ListView.Groups.Add(new ListViewGroup(s));
			}

			//	Insert the resource strings for each of the hotkeys.
			foreach(HotKey hotkey in HotKeys.HotKey())
			{
				// Entries with an out-of-range group or no icon are left out of the list, with
				// only a debug message.
				if(base.ListView.Groups.Count <= hotkey.Group)
				{
					System.Diagnostics.Debug.WriteLine("Group index out of range");
				}
				else if(hotkey.Icon == null)
				{
					System.Diagnostics.Debug.WriteLine("Null icon");
				}	
				else
				{
					list.Images.Add(hotkey.Image, hotkey.Icon);

					ListViewItem item = new ListViewItem();

					item.Tag = hotkey.Usage;

					string s = Resource.Manager.GetString(hotkey.Name);

					if(string.IsNullOrEmpty(s))
						s = hotkey.Name;

					item.Text = s;
					item.ImageKey = hotkey.Image;
					item.Group = base.ListView.Groups[hotkey.Group];

					base.ListView.Items.Add(item);
				}
			}
            


			base.ListView.DoubleClick += OnDoubleClick;
			base.ButtonOk.Click += OnOk;
			base.ButtonCancel.Click += OnCancel;
		}

		///////////////////////////////////////////////////////////

		public uint Usage
		{
			get { return m_usage;}
		}


		void OnOk(Object sender, EventArgs args)
		{
			// Confirming needs exactly one selected item; otherwise the dialog stays open and
			// Usage keeps its value, 0 if nothing was chosen. The cast unboxes Tag and succeeds
			// only if it holds a boxed uint.
			if(base.ListView.SelectedItems.Count==1)
			{
				base.DialogResult = DialogResult.OK;
				m_usage = (uint)base.ListView.SelectedItems[0].Tag;
				base.Close();
			}
		}

		void OnCancel(Object sender, EventArgs args)
		{
			base.Close();
		}

		void OnDoubleClick(Object sender, EventArgs args)
		{
			if (base.ListView.SelectedItems.Count == 1)
			{
				base.DialogResult = DialogResult.OK;
				m_usage = (uint)base.ListView.SelectedItems[0].Tag;
				base.Close();
			}
		}

		#region Visual Studio generated code.

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HotKeyDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(484, 396);
			this.Name = "HotKeyDialog";
			this.TopMost = false;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
