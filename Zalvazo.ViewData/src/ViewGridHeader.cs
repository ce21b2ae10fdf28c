/*
 * Windows Forms control that draws a grid's column header strip and passes mouse input to a column
 * drag handler. FitData sizes it from the grid, and painting lays each column's header cell side
 * by side, then the extra NewShiftColumn if present, with one-pixel separators. Mouse down and
 * move while captured start and continue a drag, and WM_SETCURSOR is handed to the same dragger.
 * Grid must be set before FitData, LayoutControls or a paint with ShowHeader on, since these read
 * it without a null check.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalvazo.ViewData
{
	public class ViewGridHeader : Pr0fileEditorForms.ViewGridHeaderBase
	{
		public ViewGridHeader()
		{
			InitializeComponent();

			Paint += new PaintEventHandler(ViewGridHeader_Paint);

			DoubleBuffered = true;
			ShowHeader = true;
		}

		public bool ShowHeader { get; set; }
		public IDragColumns ColumnDragger
		{
			get { return m_columnDragger; }
			set { m_columnDragger = value; }
		}
		public Grid Grid
		{
			get { return m_grid; }
			set { m_grid = value; }
		}

		public void FitData(int minWidth)
		{
			// Height is the tallest header cell plus one pixel for the bottom border line.
			Height = m_grid.MaxHeaderCellHeight + 1;
			int width = m_grid.BodySize.Width;
			// The body width wins unless it is narrower than minWidth; a body 300 wide with
			// minWidth 400 gives Width 400.
			if (width < minWidth)
				width = minWidth;
			Width = width;
			LayoutControls();
		}
		public void LayoutControls()
		{
			Rectangle r = this.ClientRectangle;
			r.Height = r.Height-1;
			int x = 0;
			foreach (Column c in m_grid.Columns)
			{
				r.X = x;
				r.Width = c.Width;
				// Each column takes its width plus a one-pixel gap for its separator, so widths 80
				// and 60 move x to 81, then 142.
				x += (c.Width+1);
			}
			if (m_grid.NewShiftColumn != null)
			{
				Column c = m_grid.NewShiftColumn;
				r.X = x;
				r.Width = c.Width;
				x += (c.Width + 1);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any open in-place editor is closed before the header reacts to the click.
			NorvaDor.InplaceEditManager.Instance.Close(false);
			if (Capture && m_columnDragger != null)
			{
				m_columnDragger.StartDragColumns(e);
			}

			base.OnMouseDown(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (Capture && m_columnDragger != null)
			{
				m_columnDragger.MoveDragColumns();
			}

			base.OnMouseMove(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (m_columnDragger != null)
			{
				// Mouse up ends a drag with true, while losing capture without a mouse up ends it
				// with false.
				m_columnDragger.EndDragColumns(true);
			}

			base.OnMouseUp(e);
		}
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			if (!Capture)
			{
				if (m_columnDragger != null)
				{
					m_columnDragger.EndDragColumns(false);
				}
			}

			base.OnMouseCaptureChanged(e);
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m)
		{
			const int WM_SETCURSOR            = 0x0020;
			switch (m.Msg)
			{
				// This message never reaches the base handler, even with no dragger set, so only
				// the dragger decides the cursor here.
				case WM_SETCURSOR:
				{
					if (m_columnDragger != null)
						m_columnDragger.SetCursor();
					break;
				}
				default:
					base.WndProc(ref m);
					break;
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Each visibility change pushes the current ShowHeader value onto the grid.
			if (Grid != null)
				Grid.ShowHeaders = ShowHeader;
		}


		private void ViewGridHeader_Paint(object sender, PaintEventArgs e)
		{
			if (!ShowHeader)
				return;
			if (!Visible)
				return;
			Graphics graphics = e.Graphics;
			Pen pen = new Pen(BrilaDex.UIColors.CellFrame);
			// Starts at x 0 with the full display height; the width is set per column.
			Rectangle r = new Rectangle(0,0,0,this.DisplayRectangle.Height);
			Point p1 = new Point();
			Point p2 = new Point();
			foreach (Column c in this.m_grid.Columns)
			{
				r.Width = c.Width;
				c.Header.Paint(graphics, r);

				p1.X = r.Right;
				p1.Y = r.Top;
				p2.X = r.Right;
				p1.Y = r.Bottom;
				graphics.DrawLine(pen, p1, p2);

				// Same one-pixel step as LayoutControls, so the separator at r.Right sits in the
				// gap.
				r.X += (c.Width+1);
			}
			Column nsc = this.m_grid.NewShiftColumn;
			if (nsc != null)
			{
				r.Width = nsc.Width;
				nsc.Header.Paint(graphics, r);

				p1.X = r.Right;
				p1.Y = r.Top;
				p2.X = r.Right;
				p1.Y = r.Bottom;
				graphics.DrawLine(pen, p1, p2);

				r.X += (nsc.Width + 1);
			}
			// After the columns, borders are drawn along the bottom row and along the top up to
			// r.X-1, the last drawn pixel.
			p2.X = 0;
			p2.Y = p1.Y = r.Bottom - 1;
			graphics.DrawLine(pen, p2, p1);
			graphics.DrawLine(pen, 0,0, r.X-1, 0);
			pen.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		private IDragColumns m_columnDragger;
		private Grid m_grid;
		private System.ComponentModel.IContainer components;
	}
}
