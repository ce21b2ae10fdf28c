/*
 * Hosts one internal View that fills this control and forwards the icon, name, shift-state
 * permission, initialization, data loading and closing to it. The explicit IDeviceView and
 * IProfileView members route id, size, visibility and invalidation to the ViewBase host instead.
 */
using System.Drawing;
using System.Windows.Forms;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.ViewData;
using BraveRia.Schema.SD;

namespace GridPlusView
{
	public class GridViewPlus : ViewBase, IDeviceView, IProfileView
	{
		private View m_gridView;

		public GridViewPlus()
		{
			Dock = DockStyle.Fill;
			// Both host and inner view are docked to fill, so the grid always takes the whole area
			// of the control's parent.
			m_gridView = new View {Dock = DockStyle.Fill};
			Controls.Add(m_gridView);
		}

		public Icon ViewIcon
		{
			get { return m_gridView.ViewIcon; }
			set { m_gridView.ViewIcon = value; }
		}

		public bool AllowShiftstateManipulation
		{
			set { m_gridView.AllowShiftstateManipulation = value; }
		}

		public void Initialize(IGetStreamData resources)
		{
			m_gridView.Initialize( resources );
		}

		public void InitData(Profile profile, Controller controller)
		{
			m_gridView.InitData(profile, controller);
		}

		public void Close()
		{
			m_gridView.Close();
		}

		public string ViewName
		{
			get
			{
				return m_gridView.ViewName;
			}
			set
			{
				m_gridView.ViewName = value;
			}
		}

		/// <summary>
		/// Explicit interface members call base, so they act on ViewBase itself and never reach the
		/// inner grid.
		/// </summary>
		void IDeviceView.SetId(string id)
		{
			base.SetId( id );
		}

		Size IProfileView.Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		bool IProfileView.Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		string IProfileView.Id
		{
			get
			{
				return base.Id;
			}
		}

		void IProfileView.Invalidate()
		{
			base.Invalidate();

		}
	}
}
