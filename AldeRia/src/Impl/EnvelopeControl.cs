/*
 * Displays a BraveRia Envelope node as a graph of flat sections joined by two straight or Bezier
 * ramps, and lets the user drag four square trackers to change its 0..65535 range and breakpoint
 * values. OnPaint and the static DrawData both use GeneratePoints to turn the node's values into
 * ten screen points, then DrawEnvelope to stroke them. DoHitTest rebuilds the same points to find
 * which tracker is under the mouse. OnMouseDown stores the hit as two bitmasks, OnMouseMove turns
 * the pointer position back into values clamped between their neighbours, and OnMouseUp clears the
 * masks. Property setters, ResetEnvelope and drags write into the held node, set the dirty flag
 * and repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BraveRia;
using BraveRia.Schema.SD;
using System.Resources;

namespace AldeRia.Impl
{
	/// <summary>
	/// Tracker geometry is built twice, in DoHitTest and DrawTrackers, and the two must match so
	/// the square the user sees is the square that answers clicks.
	/// </summary>
	internal class EnvelopeControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The node being edited; setters and drags write into this object directly.
		/// </summary>
		private BraveRia.Schema.SD.Envelope m_envelope = BraveRia.Schema.SD.Envelope.CreateNode(null);
		/// <summary>
		/// Set by the curve and value setters, ResetEnvelope, Inverted and dragging; assigning
		/// Envelope does not set it.
		/// </summary>
		private bool m_dirty = false;
		private Brush m_background = SystemBrushes.Window;
		private Brush m_brush = SystemBrushes.Highlight;
		private static Pen m_pen = SystemPens.WindowText;
		/// <summary>
		/// Side of each tracker square in pixels, and also the margin GraphRectangle is inset by,
		/// so squares drawn off a point at the graph's edge stay inside the client area.
		/// </summary>
		private int m_trackersize = 8;
		/// <summary>
		/// Bitmask of horizontal values being dragged: 0x01 LSat, 0x02 LDead, 0x04 HDead, 0x08
		/// HSat; zero means no horizontal drag.
		/// </summary>
		private int m_horzdrag = 0;
		/// <summary>
		/// Bitmask of vertical values being dragged: 0x01 LRan, 0x02 CRan, 0x04 HRan.
		/// </summary>
		private int m_vertdrag = 0;

		public EnvelopeControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Configure double-buffering and such
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// Needed because GraphRectangle and every point are derived from the current client
			// size, so a resize must repaint everything.
			SetStyle(ControlStyles.ResizeRedraw, true);
		}
		public BraveRia.Schema.SD.Envelope Envelope
		{
			get
			{
				// Reading the node sets its Save flag as a side effect, so even a read-only access
				// leaves it flagged.
				m_envelope.Save = true;
				return m_envelope;
			}
			set
			{
				m_envelope = value;
				Invalidate();
			}
		}
		public bool Dirty
		{
			get { return m_dirty; }
		}
		public Brush BackgroundBrush
		{
			set
			{
				m_background = value;
				Invalidate();
			}
			get { return m_background; }
		}

		internal BraveRia.Schema.SD.Envelope.EnumCurveType LowerCurve
		{
			get { return m_envelope.LCurveType; }
			set
			{
				m_dirty = true;
				m_envelope.LCurveType = value;
				Invalidate();
			}
		}
		
		internal BraveRia.Schema.SD.Envelope.EnumCurveType UpperCurve
		{
			get { return m_envelope.HCurveType; }
			set
			{
				m_dirty = true;
				m_envelope.HCurveType = value;
				Invalidate();
			}
		}
		
		internal uint LowerValue
		{
			get { return m_envelope.LCurve; }
			set
			{
				m_dirty = true;
				m_envelope.LCurve = value;
				Invalidate();
			}
		}
		
		internal uint UpperValue
		{
			get { return m_envelope.HCurve; }
			set
			{
				m_dirty = true;
				m_envelope.HCurve = value;
				Invalidate();
			}
		}
		
		internal void ResetEnvelope()
		{
			m_dirty = true;
			// The parent is captured before the old node's Parent is cleared, then handed to
			// CreateNode so a fresh default node takes its place under the same parent.
			BraveRia.Base parent = m_envelope.Parent;
			m_envelope.Parent = null;
			m_envelope = BraveRia.Schema.SD.Envelope.CreateNode(parent);
			Invalidate();
		}
		internal bool Inverted
		{
			get { return m_envelope.Invert;	}
			set
			{
				m_dirty = true;
				m_envelope.Invert = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Renders into any rectangle with no inset, border or trackers; a null background falls
		/// back to the window brush, while null graphics or envelope throw.
		/// </summary>
		public static void DrawData(Graphics graphics, Rectangle rectangle, BraveRia.Schema.SD.Envelope envelope, Brush background)
		{
			if (graphics == null)
				throw new ArgumentNullException("graphics");
			if (envelope == null)
				throw new ArgumentNullException("envelope");
			if (background == null)
				background = SystemBrushes.Window;

			graphics.FillRectangle(background, rectangle);
			DrawGridLines(graphics, rectangle);
			DrawLegend(graphics, rectangle);

			Point[] points = GeneratePoints(rectangle, envelope);
			DrawEnvelope(graphics ,envelope, points);
		}
		public static void UpdateStaticColors()
		{
			//nothing
		}
		public void UpdateColors()
		{
			//nothing
		}

		//The rectangle data are drawn inside.
		private Rectangle GraphRectangle
		{
			// For a 200x100 client this yields a 184x84 rectangle at (8,8).
			get
			{
				Rectangle rect = ClientRectangle;
				rect.Inflate(-m_trackersize, -m_trackersize);
				return rect;
			}
		}
		
		private static StringFormat PhysicalStringFormat
		{
			get
			{
				// Far alignment pushes the horizontal legend against the right edge of its box; a
				// new object is built on each read.
				StringFormat f = new StringFormat(StringFormatFlags.NoClip);
				f.Alignment = StringAlignment.Far;
				f.LineAlignment = StringAlignment.Near;
				return f;
			}
		}
		private static StringFormat ReportStringFormat
		{
			get
			{
				// Vertical text with near alignment starts at the top of its box.
				StringFormat f = new StringFormat(StringFormatFlags.DirectionVertical|StringFormatFlags.NoClip);
				f.Alignment = StringAlignment.Near;
				f.LineAlignment = StringAlignment.Far;
				return f;
			}
		}

		/// <summary>
		/// Background, grid, legend and border go first so trackers and the curve are painted on
		/// top.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.FillRectangle(m_background, GraphRectangle);
			DrawGridLines(e.Graphics, GraphRectangle);			
			DrawLegend(e.Graphics, GraphRectangle);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, GraphRectangle);

			Point[] points = GeneratePoints(GraphRectangle, m_envelope);
			DrawTrackers(e.Graphics, points);
			DrawEnvelope(e.Graphics, m_envelope, points);
		}

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // A nonzero mask means OnMouseDown started a drag; otherwise the move only updates the
            // hover cursor.
            if (m_vertdrag != 0 || m_horzdrag != 0)
            {
                m_dirty = true;
                if (m_vertdrag != 0)
                {
                    int val;
                    if (m_envelope.Invert)
                        val = e.Location.Y * 65535 / ClientRectangle.Height;
                    else
                        val = 65535 - e.Location.Y * 65535 / ClientRectangle.Height;

                    // Each value is clamped between its neighbours, keeping LRan <= CRan <= HRan
                    // throughout the drag.
                    if ((m_vertdrag & 0x01) == 0x01)
                        m_envelope.LRan = DoChange(val, 0, m_envelope.CRan);
                    if ((m_vertdrag & 0x02) == 0x02)
                        m_envelope.CRan = DoChange(val, m_envelope.LRan, m_envelope.HRan);
                    if ((m_vertdrag & 0x04) == 0x04)
                        m_envelope.HRan = DoChange(val, m_envelope.CRan, 65535);
                    Invalidate();
                }
                if (m_horzdrag != 0)
                {
                    int val;
                    {
                        // X is scaled the same way against the full client width; X=92 of 184
                        // gives 32767.
                        val = e.Location.X * 65535 / ClientRectangle.Width;
                    }

                    // Clamping keeps LSat <= LDead <= HDead <= HSat.
                    if ((m_horzdrag & 0x01) == 0x01)
                        m_envelope.LSat = DoChange(val, 0, m_envelope.LDead);
                    if ((m_horzdrag & 0x02) == 0x02)
                        m_envelope.LDead = DoChange(val, m_envelope.LSat, m_envelope.HDead);
                    if ((m_horzdrag & 0x04) == 0x04)
                        m_envelope.HDead = DoChange(val, m_envelope.LDead, m_envelope.HSat);
                    if ((m_horzdrag & 0x08) == 0x08)
                        m_envelope.HSat = DoChange(val, m_envelope.HDead, 65535);
                    Invalidate();
                }
            }
            else
            {
                int vert; int horz;
                // With no drag active, the cursor shape reflects which axes the tracker under the
                // pointer would move.
                if (DoHitTest(e.Location, out vert, out horz))
                {
                    if (vert != 0 && horz != 0)
                        Cursor = System.Windows.Forms.Cursors.SizeAll;
                    else if (vert != 0 && horz == 0)
                        Cursor = System.Windows.Forms.Cursors.SizeNS;
                    else if (vert == 0 && horz != 0)
                        Cursor = System.Windows.Forms.Cursors.SizeWE;
                }
                else
                    Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // DoHitTest writes straight into the drag fields; a miss zeroes both, so a click away
            // from the trackers starts no drag.
            if (e.Button == MouseButtons.Left &&
                DoHitTest(e.Location, out m_vertdrag, out m_horzdrag))
            {
                // ModifierKeys must equal exactly Control or Shift; holding both freezes neither
                // axis.
                if (Control.ModifierKeys == Keys.Control) //freeze vertical
                    m_vertdrag = 0;
                else if (Control.ModifierKeys == Keys.Shift) //freeze horizontal
                    m_horzdrag = 0;

                // Capture keeps move and up events arriving when the pointer leaves the control
                // mid-drag.
                this.Capture = true;
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Clearing both masks ends the drag, so later moves only update the cursor.
                m_vertdrag = 0;
                m_horzdrag = 0;
                this.Capture = false;
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            // Trackers use the highlight brush while the pointer is over the control and
            // ControlDark otherwise.
            m_brush = SystemBrushes.Highlight;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {			
            m_brush = SystemBrushes.ControlDark;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnCreateControl()
        {
            // Chooses the starting tracker brush the way the enter and leave handlers do.
            if (ClientRectangle.Contains(MousePosition))
                m_brush = SystemBrushes.Highlight;
            else
                m_brush = SystemBrushes.ControlDark;

            Invalidate();
            base.OnCreateControl();
        }

        /// <summary>
        /// Returns ten points from left to right: 0 left edge, 1 low saturation, 2 and 3 lower
        /// curve control points, 4 low dead zone, 5 high dead zone, 6 and 7 upper curve control
        /// points, 8 high saturation, 9 right edge. Control points stay at (0,0) when their curve
        /// type is CurveStraight, and DrawEnvelope draws a straight line there instead.
        /// </summary>
        private static Point[] GeneratePoints(Rectangle rect, BraveRia.Schema.SD.Envelope env)
        {
            // With rect (8,8,184,84), not inverted, LRan 0 and LSat 32768, point 1 has X =
            // round(32768*184/65535) + 8 = 100 and Y = Bottom - 0 = 92.
            Point[] points = new Point[]
            {
                new Point(rect.Left,
                          Inverter(env.Invert, rect, Data2Draw(env.LRan, rect.Height))),
                new Point(Data2Draw(env.LSat, rect.Width) + rect.Left,
                          Inverter(env.Invert, rect, Data2Draw(env.LRan, rect.Height))),
                new Point(), new Point(),
                new Point(Data2Draw(env.LDead, rect.Width) + rect.Left,
                          Inverter(env.Invert, rect, Data2Draw(env.CRan, rect.Height))),
                new Point(Data2Draw(env.HDead, rect.Width) + rect.Left,
                          Inverter(env.Invert, rect, Data2Draw(env.CRan, rect.Height))),
                new Point(), new Point(),
                new Point(Data2Draw(env.HSat, rect.Width) + rect.Left,
                          Inverter(env.Invert, rect, Data2Draw(env.HRan, rect.Height))),
                new Point(rect.Right, Inverter(env.Invert, rect, Data2Draw(env.HRan, rect.Height)))
            };
            // The lower curve's control points lie between points 1 and 4, the upper curve's
            // between points 5 and 8, each driven by its own curve value.
            switch(env.LCurveType)
            {
                case Envelope.EnumCurveType.CurveQuadratic:
                    points[2] = GetQuadraticPoint1(env.LCurve, points[1], points[4]);
                    points[3] = GetQuadraticPoint2(env.LCurve, points[1], points[4]);
                    break;
                case Envelope.EnumCurveType.CurveCubic:
                    points[2] = GetCubicPoint1(env.LCurve, points[1], points[4]);
                    points[3] = GetCubicPoint2(env.LCurve, points[1], points[4]);
                    break;
            }
            switch(env.HCurveType)
            {
                case Envelope.EnumCurveType.CurveQuadratic:
                    points[6] = GetQuadraticPoint1(env.HCurve, points[5], points[8]);
                    points[7] = GetQuadraticPoint2(env.HCurve, points[5], points[8]);
                    break;
                case Envelope.EnumCurveType.CurveCubic:
                    points[6] = GetCubicPoint1(env.HCurve, points[5], points[8]);
                    points[7] = GetCubicPoint2(env.HCurve, points[5], points[8]);
                    break;
            }
            return points;
        }
        
        private static int Data2Draw(uint val, int range)
        {
            // The product val*range is taken in int before the float divide; val 65535 with range
            // 84 returns 84, the full height.
            return (int)Math.Round((double)((int)val*range/65535f));
        }

        private static int Inverter(bool invert, Rectangle rect, int value)
        {
            // Not inverted, values are measured up from the bottom so larger values sit higher on
            // screen; inverted, they are measured down from the top.
            return (invert) ? rect.Top + value : rect.Bottom - value;
        }

        /// <summary>
        /// At value 0 this point is (p2.X, p1.Y) and GetQuadraticPoint2 gives (p1.X, p2.Y); at
        /// 65535 they swap to (p1.X, p2.Y) and (p2.X, p1.Y); near the middle both sit near the
        /// segment's midpoint and the curve is almost straight.
        /// </summary>
        private static Point GetQuadraticPoint1(uint value, Point p1, Point p2)
        {
            float valuef = (float)value/65535f;
            float invf = 1f-valuef;
            return new Point((int)(p1.X*valuef + p2.X*invf),
                             (int)(p1.Y*invf + p2.Y*valuef));
        }

        /// <summary>
        /// Mirror of GetQuadraticPoint1 with the weights on each axis swapped.
        /// </summary>
        private static Point GetQuadraticPoint2(uint value, Point p1, Point p2)
        {
            float valuef = (float)value/65535f;
            float invf = 1f - valuef;
            return new Point((int)(p1.X*invf + p2.X*valuef),
                             (int)(p1.Y*valuef + p2.Y*invf));
        }

        /// <summary>
        /// Splits the value range at 32767: below it the point moves along X = p1.X from (p1.X,
        /// p2.Y) at 0 toward p1; from 32767 up it moves along Y = p1.Y from p1 toward (p2.X, p1.Y).
        /// </summary>
        private static Point GetCubicPoint1(uint value, Point p1, Point p2)
        {
            if (value < 32767)
            {
                float valuef = (float)value/32767f;
                float invf = 1f - valuef;
                return new Point(p1.X, (int)(p1.Y*valuef + p2.Y*invf));
            }
            else
            {
                float valuef = (float)(value-32767)/32767f;
                float invf = 1f - valuef;
                return new Point((int)(p1.X*invf + p2.X*valuef), p1.Y);
            }
        }

        /// <summary>
        /// Below 32767 the point moves along Y = p2.Y from (p1.X, p2.Y) toward p2; from 32767 up it
        /// moves along X = p2.X from p2 toward (p2.X, p1.Y). Together with GetCubicPoint1, both
        /// controls sit on corner (p1.X, p2.Y) at 0, reach the endpoints at 32767 for a straight
        /// ramp, and approach corner (p2.X, p1.Y) at the top.
        /// </summary>
        private static Point GetCubicPoint2(uint value, Point p1, Point p2)
        {
            if (value < 32767)
            {
                float valuef = (float)value/32767f;
                float invf = 1f - valuef;
                return new Point((int)(p1.X*invf + p2.X*valuef), p2.Y);
            }
            else
            {
                float valuef = (float)(value-32767)/32767f;
                float invf = 1f - valuef;
                return new Point(p2.X, (int)(p1.Y*valuef + p2.Y*invf));
            }
        }

        /// <summary>
        /// Points are rebuilt from the current node so the test matches what was painted; each
        /// square lies off its point in a different corner direction, as DrawTrackers draws them.
        /// </summary>
        private bool DoHitTest(Point pt, out int vert, out int horz)
        {
            horz = 0; vert = 0;
            Point[] points = GeneratePoints(GraphRectangle, m_envelope);
            Rectangle lr;
            Rectangle cr;
            Rectangle hr;
            Rectangle lhr;
            //low saturation
            lr = new Rectangle(points[1].X - m_trackersize, points[1].Y,
                               m_trackersize, m_trackersize);
            //low dead zone
            cr = new Rectangle(points[4].X - m_trackersize, points[4].Y - m_trackersize,
                               m_trackersize, m_trackersize);
            //high dead zone
            hr = new Rectangle(points[5].X, points[5].Y, m_trackersize, m_trackersize);
            //high saturation
            lhr = new Rectangle(points[8].X, points[8].Y - m_trackersize, 
                                m_trackersize, m_trackersize);
            // Tests run in this order and the first hit wins, so where squares overlap the earlier
            // tracker takes the click. Both dead-zone trackers drag CRan vertically because they
            // share one height.
            if (lr.Contains(pt))
            {
                horz = 0x01; vert = 0x01;
            }
            else if (cr.Contains(pt))
            {
                horz = 0x02; vert = 0x02;
            }
            else if (hr.Contains(pt))
            {
                horz = 0x04; vert = 0x02;
            }
            else if (lhr.Contains(pt))
            {
                horz = 0x08; vert = 0x04;
            }
            return (horz != 0 || vert != 0);
        }

        private static uint DoChange(int change, uint min, uint max)
        {
            // Negatives are zeroed before the uint cast. Example: change -5 with min 100 becomes
            // 0, then 100; change 70000 with max 65535 becomes 65535.
            if (change < 0)
                change = 0;
            uint uchange = (uint)change;
            if (uchange < min)
                uchange = min;
            else if (uchange > max)
                uchange = max;
            return uchange;
        }

        private static void DrawGridLines(Graphics graphics, Rectangle rectangle)
        {
            // Nine interior lines each way at tenths; with width 184, wunit is 18.4 and the first
            // vertical line lands at 8 + 18.4, rounded to 26.
            float wunit = (float)rectangle.Width / 10f;
            float hunit = (float)rectangle.Height / 10f;
            for(int i=1; i<10; i++)
            {
                //vert first
                graphics.DrawLine(SystemPens.ControlLight,
                    new Point((int)Math.Round(rectangle.Left + wunit*i), rectangle.Top), 
                    new Point((int)Math.Round(rectangle.Left + wunit*i), rectangle.Bottom));
                graphics.DrawLine(SystemPens.ControlLight,
                    new Point(rectangle.Left, (int)Math.Round(rectangle.Top + hunit*i)),
                    new Point(rectangle.Right, (int)Math.Round(rectangle.Top + hunit*i)));
            }
        }
        private static void DrawLegend(Graphics graphics, Rectangle rectangle)
        {
            // Labels come from resource keys: the first is right-aligned in a box twice its
            // measured width at the bottom-right, the second is drawn vertically in a box at the
            // top-left.
            string s = AldeRiaRes.Resource.Manager.GetString("env_physical");
            Size size = TextRenderer.MeasureText(s, SystemFonts.DefaultFont);
            Rectangle textrect = new Rectangle(rectangle.Right - 2*size.Width,
                rectangle.Bottom - size.Height - 1, 2*size.Width, size.Height);
            graphics.DrawString(s, SystemFonts.DefaultFont, SystemBrushes.ControlDark,
                (RectangleF)textrect, PhysicalStringFormat);
            s = AldeRiaRes.Resource.Manager.GetString("env_report");
            size = TextRenderer.MeasureText(s, SystemFonts.DefaultFont);
            Rectangle rrect = new Rectangle(rectangle.Left, rectangle.Top,
                size.Height, 2*size.Width);
            graphics.DrawString(s, SystemFonts.DefaultFont, SystemBrushes.ControlDark,
                (RectangleF)rrect, ReportStringFormat);
        }
        private void DrawTrackers(Graphics graphics, Point[] points)
        {
            // The same four squares DoHitTest checks; change both together.
            Rectangle lhv = new Rectangle(points[1].X - m_trackersize, points[1].Y,
                m_trackersize, m_trackersize);
            Rectangle cv = new Rectangle(points[4].X - m_trackersize, points[4].Y - m_trackersize,
                m_trackersize, m_trackersize);
            Rectangle hv = new Rectangle(points[5].X, points[5].Y,
                m_trackersize, m_trackersize);
            Rectangle lhsat = new Rectangle(points[8].X, points[8].Y - m_trackersize,
                m_trackersize, m_trackersize);

            graphics.FillRectangle(m_brush, lhv);
            graphics.FillRectangle(m_brush, cv);
            graphics.FillRectangle(m_brush, hv);
            graphics.FillRectangle(m_brush, lhsat);
        }

        private static void DrawEnvelope(Graphics graphics, Envelope envelope, Point[] points)
        {
            // Flat segments join the low section, dead zone and high section; each ramp is a
            // straight line for CurveStraight and otherwise a Bezier through the control points
            // GeneratePoints filled in.
            graphics.DrawLine(m_pen, points[0], points[1]);
            if (envelope.LCurveType == Envelope.EnumCurveType.CurveStraight)
                graphics.DrawLine(m_pen, points[1], points[4]);
            else
                graphics.DrawBezier(m_pen, points[1], points[2], points[3], points[4]);
            graphics.DrawLine(m_pen, points[4], points[5]);
            if (envelope.HCurveType == Envelope.EnumCurveType.CurveStraight)
                graphics.DrawLine(m_pen, points[5], points[8]);
            else
                graphics.DrawBezier(m_pen, points[5], points[6], points[7], points[8]);
            graphics.DrawLine(m_pen, points[8], points[9]);
        }

		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}

}
