using System;
using System.Drawing;

using AldeRia.Properties;

namespace AldeRia.Utils
{
	/// <summary>
	/// Sent when an in-place editor closes: true for OK, false for Cancel.
	/// </summary>
	public class InplaceEditFinishedEventArgs : EventArgs
	{
		bool m_ok;

		public InplaceEditFinishedEventArgs(bool ok)
		{
			m_ok = ok;
		}

		public bool Oked { get { return m_ok; } }
	}

	/// <summary>
	/// The four colours a key cap, mouse button or selection box is drawn with, each with its brush and pen.
	/// </summary>
	public sealed class PaintBox
	{
		public sealed class Paint
		{
			public Paint(Color color)
			{
				Color = color;
				Brush = new SolidBrush(color);
				Pen = new Pen(color);
			}

			public Color Color { get; private set; }
			public Brush Brush { get; private set; }
			public Pen Pen { get; private set; }
		}

		public PaintBox(Color normal, Color highlight, Color shadow, Color text)
		{
			Normal = new Paint(normal);
			Highlight = new Paint(highlight);
			Shadow = new Paint(shadow);
			Text = new Paint(text);
		}

		public Paint Normal { get; private set; }
		public Paint Highlight { get; private set; }
		public Paint Shadow { get; private set; }
		public Paint Text { get; private set; }
	}

	/// <summary>
	/// A hot key: a usage of the consumer page (12), shown in a group with an icon. Name is the
	/// resource string of its label, Image the key of its icon.
	/// </summary>
	public sealed class HotKey
	{
		internal HotKey(int group, uint usage, string image)
		{
			Group = group;
			Usage = usage;
			Image = image;
			Name = "hotkey_" + image;
		}

		public int Group { get; private set; }
		public uint Usage { get; private set; }
		public string Image { get; private set; }
		public string Name { get; private set; }
		public Icon Icon { get { return (Icon)Icons.ResourceManager.GetObject(Image, Icons.Culture); } }
	}

	public static class HotKeys
	{
		static readonly string[] s_groups = { "hotkey_group_media", "hotkey_group_appcontrol", "hotkey_group_applaunch" };

		static readonly HotKey[] s_hotkeys =
		{
			new HotKey(0, 0xB0, "Media_Play"),
			new HotKey(0, 0xB1, "Media_Pause"),
			new HotKey(0, 0xCD, "Media_PlayPause"),
			new HotKey(0, 0xCE, "Media_PlaySkip"),
			new HotKey(0, 0xB7, "Media_Stop"),
			new HotKey(0, 0xCC, "Media_StopEject"),
			new HotKey(0, 0xB8, "Media_Eject"),
			new HotKey(0, 0xB5, "Media_Next"),
			new HotKey(0, 0xB6, "Media_Prev"),
			new HotKey(0, 0xB3, "Media_Ffwd"),
			new HotKey(0, 0xB4, "Media_Rewind"),
			new HotKey(0, 0xE2, "Media_Mute"),
			new HotKey(0, 0xE9, "Media_VolumeInc"),
			new HotKey(0, 0xEA, "Media_VolumeDec"),
			new HotKey(0, 0x9C, "Media_ChannelInc"),
			new HotKey(0, 0x9D, "Media_ChannelDec"),
			new HotKey(0, 0x8D, "Media_Guide"),
			new HotKey(1, 0x224, "AppCtrl_Back"),
			new HotKey(1, 0x225, "AppCtrl_Fwd"),
			new HotKey(1, 0x226, "AppCtrl_Stop"),
			new HotKey(1, 0x227, "AppCtrl_Refresh"),
			new HotKey(1, 0x22A, "AppCtrl_Favorites"),
			new HotKey(1, 0x221, "AppCtrl_Search"),
			new HotKey(1, 0x209, "AppCtrl_Info"),
			new HotKey(2, 0x223, "AppLaunch_Internet"),
			new HotKey(2, 0x18A, "AppLaunch_EMail"),
			new HotKey(2, 0x192, "AppLaunch_Calc"),
			new HotKey(2, 0x194, "AppLaunch_MyComp"),
			new HotKey(2, 0x183, "AppLaunch_Media"),
		};

		public static string[] Groups()
		{
			return s_groups;
		}

		public static HotKey[] HotKey()
		{
			return s_hotkeys;
		}

		/// <summary>
		/// The hot key of a usage; an unknown usage is drawn with the NoEntry icon.
		/// </summary>
		public static HotKey GetHotKey(uint usage)
		{
			foreach (HotKey hotkey in s_hotkeys)
			{
				if (hotkey.Usage == usage)
					return hotkey;
			}
			return new HotKey(0, usage, "NoEntry");
		}
	}
}
