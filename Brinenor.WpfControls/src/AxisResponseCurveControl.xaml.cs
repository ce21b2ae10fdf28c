/*
 * Draws an axis response curve into a bitmap shown in an Image, and lets the user click or drag to
 * set the saturation point. The curve parameters are dependency properties. Each one's change
 * callback redraws through DrawCurve and then raises a bubbling routed event. DrawCurve copies the
 * properties into the shared AxisResponseCurve, gets one height value per column, and draws them
 * as a connected line into the EditableBitmap. The bitmap is created on Loaded and recreated on
 * every SizeChanged; until the control has a nonzero size it stays null, and drawing and mouse
 * input do nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.ComponentModel;

namespace Zalvazo.WPF_ControlLib
{
    public partial class AxisResponseCurveControl : UserControl
    {
        /// <summary>
        /// Zero packed colour, used to clear the bitmap and returned by ColourFromBrush for any
        /// brush that is not a SolidColorBrush.
        /// </summary>
        const uint TRANSPARENT_COLOUR = 0;

        /// <summary>
        /// These events bubble, so one handler on a parent can catch changes from several of these
        /// controls; each is raised by the matching property-changed callback after the redraw.
        /// </summary>
        public static readonly RoutedEvent CurveTypeChangedEvent = EventManager.RegisterRoutedEvent("CurveTypeChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        public static readonly RoutedEvent DeadbandChangedEvent = EventManager.RegisterRoutedEvent("DeadbandChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        public static readonly RoutedEvent CurvatureChangedEvent = EventManager.RegisterRoutedEvent("CurvatureChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        public static readonly RoutedEvent SaturationXChangedEvent = EventManager.RegisterRoutedEvent("SaturationXChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        public static readonly RoutedEvent SaturationYChangedEvent = EventManager.RegisterRoutedEvent("SaturationYChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        public static readonly RoutedEvent CenterIndexChangedEvent = EventManager.RegisterRoutedEvent("CenterIndexChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));


        /// <summary>
        /// CLR wrapper so the routed event can be subscribed with += from code or named as a
        /// handler in XAML.
        /// </summary>
        public event RoutedEventHandler CurveTypeChanged
        {
            add { AddHandler(CurveTypeChangedEvent, value); }
            remove { RemoveHandler(CurveTypeChangedEvent, value); }
        }

        public event RoutedEventHandler DeadbandChanged
        {
            add { AddHandler(DeadbandChangedEvent, value); }
            remove { RemoveHandler(DeadbandChangedEvent, value); }
        }

        public event RoutedEventHandler CurvatureChanged
        {
            add { AddHandler(CurvatureChangedEvent, value); }
            remove { RemoveHandler(CurvatureChangedEvent, value); }
        }

        public event RoutedEventHandler SaturationXChanged
        {
            add { AddHandler(SaturationXChangedEvent, value); }
            remove { RemoveHandler(SaturationXChangedEvent, value); }
        }

        public event RoutedEventHandler SaturationYChanged
        {
            add { AddHandler(SaturationYChangedEvent, value); }
            remove { RemoveHandler(SaturationYChangedEvent, value); }
        }

        /// <summary>
        /// WPF only calls the change callback when the effective value really changes, so setting a
        /// property to its current value neither redraws nor raises an event.
        /// </summary>
        public static readonly DependencyProperty CurveTypeProperty =
                    DependencyProperty.Register("CurveType", typeof(AxisResponseCurve.CurveType), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_CurveTypeProperty_Changed)));
        [Category("Axis Response Curve")]
        public AxisResponseCurve.CurveType CurveType
        {
            get { return (AxisResponseCurve.CurveType)GetValue(CurveTypeProperty); }
            set { SetValue(CurveTypeProperty, value); }
        }

        public static readonly DependencyProperty CurvatureProperty =
                    DependencyProperty.Register("Curvature", typeof(Double), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_CurvatureProperty_Changed)));
        [Category("Axis Response Curve")]
        public double Curvature
        {
            get { return (double)GetValue(CurvatureProperty); }
            set { SetValue(CurvatureProperty, value); }
        }

        public static readonly DependencyProperty SaturationYProperty =
                    DependencyProperty.Register("SaturationY", typeof(Double), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_SaturationYProperty_Changed)));
        [Category("Axis Response Curve")]
        public double SaturationY
        {
            get { return (double)GetValue(SaturationYProperty); }
            set { SetValue(SaturationYProperty, value); }
        }

        public static readonly DependencyProperty SaturationXProperty =
                    DependencyProperty.Register("SaturationX", typeof(Double), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_SaturationXProperty_Changed)));
        [Category("Axis Response Curve")]
        public double SaturationX
        {
            get { return (double)GetValue(SaturationXProperty); }
            set { SetValue(SaturationXProperty, value); }
        }

        public static readonly DependencyProperty DeadbandProperty =
                    DependencyProperty.Register("Deadband", typeof(Double), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_DeadbandProperty_Changed)));
        [Category("Axis Response Curve")]
        public double Deadband
        {
            get { return (double)GetValue(DeadbandProperty); }
            set { SetValue(DeadbandProperty, value); }
        }

        /// <summary>
        /// Passed straight to GetResponseCurve on each draw; the ResponseCurve setter does not copy
        /// it.
        /// </summary>
        public static readonly DependencyProperty CenterIndexProperty =
                    DependencyProperty.Register("CenterIndex", typeof(ushort), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_CenterIndexProperty_Changed)));
        [Category("Axis Response Curve")]
        [Description("This was included so that coders visualize the modified curve values. The calibration values should always be 0 for this control for release builds."
            + " The calibration value should be used for modifying values sent to axes only.")]
        public ushort CenterIndex
        {
            get { return (ushort)GetValue(CenterIndexProperty); }
            set { SetValue(CenterIndexProperty, value); }
        }

        /// <summary>
        /// Its callback converts the brush once into m_foregroundColour, which DrawCurve then uses
        /// for every line segment.
        /// </summary>
        public static readonly DependencyProperty LineColourProperty =
                    DependencyProperty.Register("LineColour", typeof(Brush), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_LineColourProperty_Changed)));
        [Category("Axis Response Curve")]
        public Brush LineColour
        {
            get { return (Brush)GetValue(LineColourProperty); }
            set { SetValue(LineColourProperty, value); }
        }

        /// <summary>
        /// Only forwards the brush to Background; the bitmap is cleared to transparent, so the
        /// background shows through without a redraw.
        /// </summary>
        public static readonly DependencyProperty BackgroundColourProperty =
                    DependencyProperty.Register("BackgroundColour", typeof(Brush), typeof(AxisResponseCurveControl), new PropertyMetadata(new PropertyChangedCallback(Event_BackgroundColourProperty_Changed)));
        [Category("Axis Response Curve")]
        public Brush BackgroundColour
        {
            get { return (Brush)GetValue(BackgroundColourProperty); }
            set { SetValue(BackgroundColourProperty, value); }
        }

        /// <summary>
        /// Null until InitBitmap runs with a nonzero size; DrawCurve and UpdateValuesFromMousePoint
        /// return early while it is null.
        /// </summary>
        private EditableBitmap m_editBitmap;
        /// <summary>
        /// DrawCurve overwrites this model's settings from the dependency properties before every
        /// draw.
        /// </summary>
        private AxisResponseCurve m_responseCurve = new AxisResponseCurve();
        /// <summary>
        /// Area touched by the previous draw, so the next draw erases only that area; Empty means
        /// the whole bitmap is cleared.
        /// </summary>
        private Int32Rect m_lastRect = Int32Rect.Empty;
        /// <summary>
        /// Half the bitmap size, truncated to whole pixels: a width of 201 gives 100.
        /// </summary>
        private int m_centerY = 0;
        private int m_centerX = 0;

        /// <summary>
        /// All bits set, so it is opaque white in any channel order; used until LineColour is set.
        /// </summary>
        private uint m_foregroundColour = 0xFFFFFFFF;

        /// <summary>
        /// Bitmap creation waits for Loaded and SizeChanged because ActualWidth and ActualHeight
        /// are zero before layout.
        /// </summary>
        public AxisResponseCurveControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Event_AxisResponseCurveControl_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(Event_AxisResponseCurveControl_SizeChanged);
        }

        /// <summary>
        /// Simple passthrough of settings for ease of loading a profile in the control.
        /// </summary>
        public AxisResponseCurve ResponseCurve
        {
            // Returns the internal model, whose fields match the properties only after a DrawCurve
            // that got past its null-bitmap check.
            get { return m_responseCurve; }
            set 
            {
                // Each assignment runs its own change callback, so loading a profile can redraw
                // and raise a routed event up to five times.
                Curvature = value.Curvature;
                CurveType = value.Curve;
                Deadband = value.DeadBand;
                SaturationX = value.SaturationX;
                SaturationY = value.SaturationY;
            }
            
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public void InitBitmap()
        {
            // Before layout, or while collapsed, the size is zero; returning leaves the existing
            // bitmap, or null, in place.
            if (ActualWidth == 0 || ActualHeight == 0)
            {
                return;
            }
            // Replaces any existing bitmap with a new one sized to the layout size, truncated to
            // whole pixels.
            m_editBitmap = new EditableBitmap((int)ActualWidth, (int)ActualHeight);
            m_centerY = (int)(ActualHeight / 2d);
            m_centerX = (int)(ActualWidth / 2d);

            // assign the source of the Image control to be the bitmap

            w_image.Source = m_editBitmap.Source;

            // The new bitmap has no previous drawing, so the next DrawCurve clears all of it.
            m_lastRect = Int32Rect.Empty;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Marking the click handled stops it bubbling to parents; the click point alone sets
            // the saturation.
            e.Handled = true;
            UpdateValuesFromMousePoint(e.GetPosition(this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Keeps updating the saturation for as long as the left button is held during a drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
                UpdateValuesFromMousePoint(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Each curve property uses the same pattern: redraw first, then notify, so listeners run
        /// after the bitmap shows the new value.
        /// </summary>
        private static void Event_CurveTypeProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.CurveTypeChangedEvent));
        }

        private static void Event_CurvatureProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.CurvatureChangedEvent));
        }

        private static void Event_SaturationYProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.SaturationYChangedEvent));
        }

        private static void Event_SaturationXProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.SaturationXChangedEvent));
        }

        private static void Event_DeadbandProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.DeadbandChangedEvent));
        }

        private static void Event_CenterIndexProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.DrawCurve();
            responseCurveControl.RaiseEvent(new RoutedEventArgs(AxisResponseCurveControl.CenterIndexChangedEvent));
        }

        private static void Event_LineColourProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            // Brushes that are not solid become 0, the transparent colour, so the curve is drawn
            // invisible.
            responseCurveControl.m_foregroundColour = responseCurveControl.ColourFromBrush((Brush)e.NewValue);
            responseCurveControl.DrawCurve();
        }

        private static void Event_BackgroundColourProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisResponseCurveControl responseCurveControl = (AxisResponseCurveControl)d;
            responseCurveControl.Background = (Brush)e.NewValue;
        }

        /// <summary>
        /// Handler for the ResponseCurveControl size change event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Event_AxisResponseCurveControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every resize replaces the bitmap with a new one and redraws the curve into it.
            InitBitmap();
            DrawCurve();
        }

        /// <summary>
        /// Takes the passed in mouse point local to this control and updates the response curve values.
        /// </summary>
        /// <param name="mousePosition">Mouse coordinates local to this control</param>
        private void UpdateValuesFromMousePoint(Point mousePosition)
        {
            // Without a bitmap there is no size to scale the point against.
            if (m_editBitmap == null)
                return;

            double width = m_editBitmap.Width;
            double height = m_editBitmap.Height;

            // Scales the pointer to 0..1 of the bitmap, with Y inverted because screen Y grows
            // downward: in a 200x100 bitmap, a click at (50, 25) gives SaturationX 0.25 and
            // SaturationY 0.75. Each assignment triggers its own redraw.
            SaturationX = (1d / width) * mousePosition.X;
            SaturationY = 1.0- (1d / height) * mousePosition.Y;
        }

        /// <summary>
        /// Uses the Editable Bitmap object to draw the current response curve.
        /// Note, the Editable Bitmap (m_editBitmap) needs to be fully initialized before this function is called.
        /// </summary>
        private void DrawCurve()
        {
            // Changes made before the bitmap exists are drawn by the Loaded or SizeChanged
            // handler.
            if (m_editBitmap == null)
                return;

            double width = m_editBitmap.Width;
            double height = m_editBitmap.Height;

            // set up the response curve
            m_responseCurve.Curvature = this.Curvature;
            // GetResponseCurve reads the model's settings, so they must be synced from the
            // properties first.
            m_responseCurve.DeadBand = this.Deadband;
            m_responseCurve.SaturationX = SaturationX;
            m_responseCurve.SaturationY = SaturationY;
            m_responseCurve.Curve = this.CurveType;

            // get the response curve array
            int[] responseArray = m_responseCurve.GetResponseCurve(0, (int)width, 0, (int)height, CenterIndex);

            // lock the bitmap for editing
            m_editBitmap.Lock();

            // After InitBitmap the last rect is Empty, so a fresh bitmap is cleared entirely;
            // after that only the previous curve's area is erased, since nothing else is drawn
            // into the bitmap.
            if (m_lastRect == Int32Rect.Empty)
            {
                m_editBitmap.Clear(TRANSPARENT_COLOUR);
            }
            else
            {
                m_editBitmap.Clear(TRANSPARENT_COLOUR, m_lastRect);
            }

            // Response values count up from the bottom and bitmap rows count down, so each value
            // is subtracted from the height. A value of 0 would give row height, one past the last
            // row, so it is pulled to height - 1: with height 100, 0 maps to row 99 and 100 maps
            // to row 0.
            int prevY = (int)height -  responseArray[0];     // get starting position
            // keep the value inside the bitmap
            if (prevY >= (int)height)
                prevY = (int)height - 1;
            // Both points start at column 0; each loop step draws from the previous column's point
            // to the current one, joining the columns into one polyline.
            Point start = new Point(0, (double)prevY);
            Point end = new Point(0, (double)prevY);

            // draw the bitmap
            for (int i = 1; i < width; ++i)
            {
                // Same flip and clamp as the first column, applied to column i.
                int currY = (int)height - responseArray[i];
                // keep the value inside the bitmap
                if ((int)currY >= (int)height)
                    currY = (int)height - 1;

                end.X = i;
                end.Y = currY;

                m_editBitmap.DrawLine(start, end, m_foregroundColour);
                // The end of this segment becomes the start of the next one.
                start.X = end.X;
                start.Y = end.Y;
            }

            // unlock the bitmap
            m_editBitmap.Unlock();
            // Read after Unlock so the next draw knows which area to clear.
            m_lastRect = m_editBitmap.UpdatedRect;
        }

        /// <summary>
        /// Packs R into the top byte down to A in the low byte; for example, opaque red (R 255, A
        /// 255) gives 0xFF0000FF.
        /// </summary>
        private uint ColourFromBrush(Brush colourBrush)
        {
            uint retVal = TRANSPARENT_COLOUR;
            SolidColorBrush solidColourBrush = colourBrush as SolidColorBrush;

            if (solidColourBrush != null)
            {
                retVal = (uint)solidColourBrush.Color.R << 24
                    | (uint)solidColourBrush.Color.G << 16
                    | (uint)solidColourBrush.Color.B << 8
                    | (uint)solidColourBrush.Color.A;
            }

            return retVal;
        }

        /// <summary>
        /// Integer point returned by GetBezierIntPoint.
        /// </summary>
        private sealed class IntPoint
        {
            public IntPoint(int x, int y)
            {
                X = x;
                Y = y;
            }

            public int X { get; set; }
            public int Y { get; set; }
        }

        /// <summary>
        /// Returns the point of a cubic bezier curve at the given time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="start"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private IntPoint GetBezierIntPoint(double time, Point start, Point p1, Point p2, Point end)
        {
            // Cubic Bézier in polynomial form: at time 0 the result is start, and at time 1 the
            // three terms plus start add up to end.
            double termX1 = 3 * (p1.X - start.X);
            double termX2 = 3 * (p2.X - p1.X) - termX1;
            double termX3 = end.X - start.X - termX1 - termX2;

            double termY1 = 3 * (p1.Y - start.Y);
            double termY2 = 3 * (p2.Y - p1.Y) - termY1;
            double termY3 = end.Y - start.Y - termY1 - termY2;

            double time3 = time * time * time;
            double time2 = time * time;

            double positionX = termX3 * time3 + termX2 * time2 + termX1 * time + start.X;
            double positionY = termY3 * time3 + termY2 * time2 + termY1 * time + start.Y;

            // The cast truncates toward zero, so 2.9 becomes 2 and -0.5 becomes 0.
            return new IntPoint((int)positionX, (int)positionY);
        }

        void Event_AxisResponseCurveControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Drawing on load picks up any property values set before the bitmap existed.
            InitBitmap();

            DrawCurve();
        }
    }
}
