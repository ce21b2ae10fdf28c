/*
 * A user control that edits an envelope through an inner envelope control, m_envelope, plus toggle
 * buttons and two track bars for the lower and upper curves. Button and slider handlers push each
 * choice into m_envelope, while ResetEnvelope pulls m_envelope's current curve types, values and
 * inversion back into the buttons after the envelope is replaced or reset. ResizeChildControls
 * recomputes all positions whenever the size or the two visibility flags change. The OK and Cancel
 * buttons raise InplaceFinished so a host that edits in place can close the editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;
using AldeRia.Utils;

namespace AldeRia
{
    public partial class EnvelopeEditor : UserControl
    {
        /// <summary>
        /// These flags keep a rule: OK/Cancel can only be shown when the editors are.
        /// ShowButtons=true forces editors on, and ShowEditors=false forces buttons off.
        /// </summary>
        private bool m_btns_visible = true;
        private bool m_editors_visible = true;

        public EnvelopeEditor()
        {
            // Must run before the lines below, which set images on controls that
            // InitializeComponent creates.
            InitializeComponent();
            // 初始化图标等资源

            m_ok.Image = Properties.Icons.Ok.ToBitmap();
            m_cancel.Image = Properties.Icons.Cancel.ToBitmap();
            m_lower_straight.Image = Properties.Icons.EnvelopeStraight.ToBitmap();
            m_lower_quadratic.Image = Properties.Icons.EnvelopeQuadratic.ToBitmap();
            m_lower_cubic.Image = Properties.Icons.EnvelopeCubic.ToBitmap();
            m_upper_straight.Image = Properties.Icons.EnvelopeStraight.ToBitmap();
            m_upper_quadratic.Image = Properties.Icons.EnvelopeQuadratic.ToBitmap();
            m_upper_cubic.Image = Properties.Icons.EnvelopeCubic.ToBitmap();
            m_invert.Image = Properties.Icons.EnvelopeInvert.ToBitmap();
            m_reset.Image = Properties.Icons.EnvelopeReset.ToBitmap();

            // Brings the buttons and sliders in line with whatever envelope m_envelope starts
            // with. Setting the sliders and the invert box here raises their change handlers,
            // which write the same values back into m_envelope.
            ResetEnvelope();
        }

        /// <summary>
        /// Draws an envelope without an editor instance. Besides null checks, it rejects any Base
        /// that is not an Envelope with ArgumentException, and a null background falls back to the
        /// system window brush before drawing is delegated to the inner control's static DrawData.
        /// </summary>
        public static void DrawData(Graphics graphics, Rectangle rectangle, Base envelope, Brush background)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            if (envelope == null)
            {
                throw new ArgumentNullException("envelope");
            }
            Envelope tmp_envelope = envelope as Envelope;
            if (tmp_envelope == null)
            {
                throw new ArgumentException(null, "envelope");
            }
            if (background == null)
            {
                background = SystemBrushes.Window;
            }
            Impl.EnvelopeControl.DrawData(graphics, rectangle, tmp_envelope, background);
        }

        public Envelope Envelope
        {
            get
            {
                return m_envelope.Envelope;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // After the new envelope is handed over, ResetEnvelope refreshes every button and
                // slider; without it the controls would still show the previous envelope.
                m_envelope.Envelope = value;
                ResetEnvelope();
            }
        }

        public bool Dirty
        {
            get
            {
                // Forwarded unchanged from the inner control; this class keeps no dirty state of
                // its own.
                return m_envelope.Dirty;
            }
        }

        public bool ShowButtons
        {
            get
            {
                return m_btns_visible;
            }
            set
            {
                // Turning buttons on also turns editors on, so OK/Cancel never appear over an
                // empty toolbar.
                if (value)
                {
                    m_editors_visible = true;
                }
                m_btns_visible = value;
                ResizeChildControls();
            }
        }

        public bool ShowEditors
		{
			get
			{
				return m_editors_visible;
			}
			set
			{
				// Hiding editors also hides OK/Cancel, keeping the same rule from the other side.
				if (!value)
				{
					m_btns_visible = false;
				}
				m_editors_visible = value;
				ResizeChildControls();
			}
		}

        public Brush BackgroundBrush
        {
            get
            {
                return m_envelope.BackgroundBrush;
            }
            set
            {
                m_envelope.BackgroundBrush = value;
            }
        }

        #region InplaceEdit 支持

        /// <summary>
        /// 原位编辑结束事件.
        /// </summary>
        public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

        /// <summary>
        /// 确定按钮被点击.
        /// </summary>
        private void OnOkClick(Object sender, EventArgs args)
        {
            // No event is raised when nothing is subscribed. OK passes true here and Cancel passes
            // false below.
            if (InplaceFinished != null)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
            }
        }

        /// <summary>
        /// 取消按钮被点击.
        /// </summary>
        private void OnCancelClick(Object sender, EventArgs args)
        {
            if (InplaceFinished != null)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
            }
        }

        #endregion

        #region button consistency handling
        /// <summary>
        /// The six curve handlers make each trio of button-style check boxes act as a radio group.
        /// A click on an already checked box unchecks it before Click fires, so Checked is forced
        /// back to true. Straight disables the matching slider; quadratic and cubic enable it.
        /// </summary>
        private void OnLowerStraightClicked(Object sender, EventArgs args)
        {
            m_lower_straight.Checked  = true;
            m_lower_quadratic.Checked = false;
            m_lower_cubic.Checked     = false;

            m_envelope.LowerCurve = Envelope.EnumCurveType.CurveStraight;
            m_lower_value.Enabled = false;
        }

        private void OnLowerQuadraticClicked(Object sender, EventArgs args)
        {
            m_lower_straight.Checked  = false;
            m_lower_quadratic.Checked = true;
            m_lower_cubic.Checked     = false;

            m_envelope.LowerCurve = Envelope.EnumCurveType.CurveQuadratic;
            m_lower_value.Enabled = true;
        }

        private void OnLowerCubicClicked(Object sender, EventArgs args)
        {
            m_lower_straight.Checked  = false;
            m_lower_quadratic.Checked = false;
            m_lower_cubic.Checked     = true;

            m_envelope.LowerCurve = Envelope.EnumCurveType.CurveCubic;
            m_lower_value.Enabled = true;
        }

        private void OnUpperStraightClicked(Object sender, EventArgs args)
        {
            m_upper_straight.Checked  = true;
            m_upper_quadratic.Checked = false;
            m_upper_cubic.Checked     = false;

            m_envelope.UpperCurve = Envelope.EnumCurveType.CurveStraight;
            m_upper_value.Enabled = false;
        }

        private void OnUpperQuadraticClicked(Object sender, EventArgs args)
        {
            m_upper_straight.Checked  = false;
            m_upper_quadratic.Checked = true;
            m_upper_cubic.Checked     = false;

            m_envelope.UpperCurve = Envelope.EnumCurveType.CurveQuadratic;
            m_upper_value.Enabled = true;
        }

        private void OnUpperCubicClicked(Object sender, EventArgs args)
        {
            m_upper_straight.Checked  = false;
            m_upper_quadratic.Checked = false;
            m_upper_cubic.Checked     = true;

            m_envelope.UpperCurve = Envelope.EnumCurveType.CurveCubic;
            m_upper_value.Enabled = true;
        }

        private void OnLowerValueChanged(Object sender, EventArgs args)
        {
            // The slider range is 0..65535, so the value is never negative and the cast to UInt32
            // keeps it unchanged.
            m_envelope.LowerValue = (UInt32)m_lower_value.Value;
        }

        private void OnUpperValueChanged(Object sender, EventArgs args)
        {
            m_envelope.UpperValue = (UInt32)m_upper_value.Value;
        }

        private void OnResetClicked(Object sender, EventArgs args)
        {
            // The inner envelope is reset first; ResetEnvelope then copies its new state back into
            // the buttons and sliders, which would otherwise stay stale.
            m_envelope.ResetEnvelope();
            ResetEnvelope();
        }

        private void OnInvertChanged(Object sender, EventArgs args)
        {
            m_envelope.Inverted = m_invert.Checked;
        }
        #endregion

        /// <summary>
        /// 改变大小时重绘内部控件大小
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Children are laid out before the base class raises SizeChanged.
            ResizeChildControls();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// 设置所有子控件大小
        /// </summary>
        private void ResizeChildControls()
        {
            // Hidden controls are still positioned below, so showing them again later only needs
            // another call here.
            m_lower_straight.Visible = m_editors_visible;
            m_lower_quadratic.Visible = m_editors_visible;
            m_lower_cubic.Visible = m_editors_visible;
            m_lower_value.Visible = m_editors_visible;

            m_upper_straight.Visible = m_editors_visible;
            m_upper_quadratic.Visible = m_editors_visible;
            m_upper_cubic.Visible = m_editors_visible;
            m_upper_value.Visible = m_editors_visible;

            m_reset.Visible = m_editors_visible;
            m_invert.Visible = m_editors_visible;

            m_ok.Visible = m_btns_visible;
            m_cancel.Visible = m_btns_visible;

            // With editors shown the envelope starts below the button row and slider row; with the
            // designer sizes that is 24 + 25 = 49, the same y the designer gives m_envelope.
            int upper_offset = 0;
            if (m_editors_visible)
            {
                upper_offset = (m_lower_straight.Height + m_lower_value.Height);
            }

            // OK and Cancel flank the centred reset button. At width 317: half = 158, reset is 24
            // wide at (317-24)/2 = 146, so OK (24 wide) goes to 158-12-24 = 122 and Cancel to
            // 158+12 = 170, giving three touching buttons 122..194.
            Int32 half = Size.Width / 2;
            m_ok.Location = new Point(half - m_reset.Size.Width / 2 - m_ok.Size.Width, 0);
            m_cancel.Location = new Point(half + m_reset.Size.Width / 2, 0);

            m_lower_straight.Location = new Point(0, 0);
            m_lower_quadratic.Location = new Point(m_lower_straight.Size.Width, 0);
            m_lower_cubic.Location = new Point(m_lower_straight.Size.Width + m_lower_quadratic.Size.Width, 0);

            // The upper trio is packed against the right edge in the order straight, quadratic,
            // cubic, mirroring the lower trio on the left.
            m_upper_straight.Location = new Point(Size.Width - m_upper_cubic.Size.Width - m_upper_quadratic.Size.Width - m_upper_straight.Size.Width, 0);
            m_upper_quadratic.Location = new Point(Size.Width - m_upper_cubic.Size.Width - m_upper_quadratic.Size.Width, 0);
            m_upper_cubic.Location = new Point(Size.Width - m_upper_cubic.Size.Width, 0);

            m_reset.Location = new Point((Size.Width - m_reset.Size.Width) / 2, 0);
            m_invert.Location = new Point((Size.Width - m_invert.Size.Width) / 2, m_reset.Size.Height);

            m_lower_value.Location = new Point(0, m_lower_straight.Size.Height);
            // Both sliders share the width left beside the invert button: at width 317, (317-24)/2
            // = 146 each, lower at x 0 and upper at x (317+24)/2 = 170, so they meet the invert
            // button's edges at 146 and 170.
            m_lower_value.Size = new Size((Size.Width - m_invert.Size.Width) / 2, m_lower_value.Size.Height);

            m_upper_value.Location = new Point((Size.Width + m_invert.Size.Width) / 2, m_upper_straight.Size.Height);
            m_upper_value.Size = new Size((Size.Width - m_invert.Size.Width) / 2, m_upper_value.Size.Height);

            m_envelope.Location = new Point(0, upper_offset);
            // The envelope fills everything below the offset: at height 290 with offset 49 that is
            // 241, matching the designer size.
            m_envelope.Size = new Size(Size.Width, Size.Height - upper_offset);
        }

        /// <summary>
        /// 重置包络以及按钮状态
        /// </summary>
        private void ResetEnvelope()
        {
            // 外观设置
            switch (m_envelope.LowerCurve)
            {
                // There is no default case, so a curve type other than these three leaves the
                // lower buttons and the slider's enabled state as they were.
                case Envelope.EnumCurveType.CurveStraight:
                    m_lower_straight.Checked  = true;
                    m_lower_quadratic.Checked = false;
                    m_lower_cubic.Checked     = false;
                    m_lower_value.Enabled     = false;
                    break;

                case Envelope.EnumCurveType.CurveQuadratic:
                    m_lower_straight.Checked  = false;
                    m_lower_quadratic.Checked = true;
                    m_lower_cubic.Checked     = false;
                    m_lower_value.Enabled     = true;
                    break;

                case Envelope.EnumCurveType.CurveCubic:
                    m_lower_straight.Checked  = false;
                    m_lower_quadratic.Checked = false;
                    m_lower_cubic.Checked     = true;
                    m_lower_value.Enabled     = true;
                    break;
            }

            // TrackBar throws ArgumentOutOfRangeException for values outside 0..65535, so
            // LowerValue must fit that range. The resulting ValueChanged writes the same value
            // back into m_envelope.
            m_lower_value.Value = (Int32)m_envelope.LowerValue;

            // Same mapping as for the lower curve, applied to the upper buttons and slider.
            switch (m_envelope.UpperCurve)
            {
                case Envelope.EnumCurveType.CurveStraight:
                    m_upper_straight.Checked  = true;
                    m_upper_quadratic.Checked = false;
                    m_upper_cubic.Checked     = false;
                    m_upper_value.Enabled     = false;
                    break;

                case Envelope.EnumCurveType.CurveQuadratic:
                    m_upper_straight.Checked  = false;
                    m_upper_quadratic.Checked = true;
                    m_upper_cubic.Checked     = false;
                    m_upper_value.Enabled     = true;
                    break;

                case Envelope.EnumCurveType.CurveCubic:
                    m_upper_straight.Checked  = false;
                    m_upper_quadratic.Checked = false;
                    m_upper_cubic.Checked     = true;
                    m_upper_value.Enabled     = true;
                    break;
            }
            m_upper_value.Value = (Int32)m_envelope.UpperValue;
            // CheckedChanged fires only if the state actually changes; it then writes the same
            // inversion back into m_envelope.
            m_invert.Checked = m_envelope.Inverted;
        }
    }
}
