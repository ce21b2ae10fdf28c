using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System;

namespace Zalvazo.WPF_ControlLib.Colour
{
    /// <summary>
    /// The Saturation Value selector is used to adjust the saturation and value for a given hue.  
    /// Basically, the colors inside of the \.../Resources/Images/Rainbow.png picture represent no saturation
    /// and maximum value, for their respective hue.  The SaturationValueSelector appropriately blends the 
    /// color with whiteness and darkness to allow for a complete color selection of saturation and value for
    /// a given hue.
    /// </summary>
    [TemplatePart(Name = m_PointerCanvas, Type = typeof (Canvas))]
    [TemplatePart(Name = m_BackgroundCanvas, Type = typeof(Canvas))]
    public class SvSelection : Control
    {
        #region Events
        /// <summary>
        /// Event that fires when the hue of the SaturationValueSelector has changed
        /// </summary>
        public event RoutedEventHandler OnHuePropertyChanged
        {
            add
            {
                AddHandler(OnHuePropertyChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OnHuePropertyChangedEvent, value);
            }
        }

        /// <summary>
        /// Event that fires when the value of the SaturationValueSelector has changed
        /// </summary>
        public event RoutedEventHandler OnValuePropertyChanged
        {
            add
            {
                AddHandler(OnValuePropertyChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OnValuePropertyChangedEvent, value);
            }
        }

        /// <summary>
        /// Event that fires when the saturation of the SaturationValueSelector has changed
        /// </summary>
        public event RoutedEventHandler OnSaturationChanged
        {
            add
            {
                AddHandler(OnSaturationChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OnSaturationChangedEvent, value);
            }
        }

        #endregion

        #region Private Constants
        /// <summary>
        /// The template must name its canvases exactly with these two constants. A part that is
        /// missing leaves its field null, and the control then never hooks the events for that
        /// part.
        /// </summary>
        private const String m_PointerCanvas = "PART_PointerCanvas";
        private const String m_BackgroundCanvas = "PART_BackgroundCanvas";
        #endregion

        #region Routed Events
        /// <summary>
        /// The saturation of the saturation value selector changed
        /// </summary>
        public static readonly RoutedEvent OnSaturationChangedEvent = EventManager.RegisterRoutedEvent(
            "OnSaturationChanged", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<Double>), typeof(SvSelection));

        /// <summary>
        /// The value of the saturation value selector changed
        /// </summary>
        public static readonly RoutedEvent OnValuePropertyChangedEvent = EventManager.RegisterRoutedEvent(
            "OnValuePropertyChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Double>), typeof(SvSelection));

        /// <summary>
        /// The hue of the saturation value selector changed
        /// </summary>
        public static readonly RoutedEvent OnHuePropertyChangedEvent = EventManager.RegisterRoutedEvent(
            "OnHuePropertyChanged", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<Double>), typeof(SvSelection));
        #endregion

        #region Private Fields
        private Canvas m_pointerCanvas;
        private Canvas m_backgroundCanvas;
        /// <summary>
        /// Set only while a mouse event is being handled. While set, UpdatePointerPosition writes
        /// the pointer position back into SaturationValue and Value, and the property callbacks
        /// skip moving the pointer again.
        /// </summary>
        private bool m_userMoving = false;
        /// <summary>
        /// Holds the pointer position in background-canvas pixels. Property callbacks keep the
        /// untouched axis from here, so only the changed axis moves.
        /// </summary>
        private TranslateTransform m_transform = new TranslateTransform();
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Value property path
        /// </summary>
        public static readonly DependencyProperty SaturationValueProperty = 
            DependencyProperty.Register("SaturationValue", typeof (double), typeof (SvSelection),
            new UIPropertyMetadata(1.0, OnSaturationValueChanged));

        /// <summary>
        /// The value of the slider between 0 and 1.0
        /// </summary>
        public Double SaturationValue
        {
            // Defaults are SaturationValue 1.0, Value 1.0 and Hue 0.0. With these the pointer
            // first lands at the top-right corner: x = width, y = 0.
            get { return (Double) GetValue(SaturationValueProperty); }
            set { SetValue(SaturationValueProperty, value); }
        }

        /// <summary>
        /// Value property path
        /// </summary>
        public static readonly DependencyProperty ValueProperty = 
            DependencyProperty.Register( "Value", typeof (double), typeof (SvSelection),
            new UIPropertyMetadata(1.0, OnValueChanged));

        /// <summary>
        /// The value of the slider between 0 and 1.0
        /// </summary>
        public Double Value
        {
            get { return (Double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Value property path
        /// </summary>
        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register("Hue", typeof (double), typeof (SvSelection),
            new UIPropertyMetadata(0.0, OnHueChanged));

        /// <summary>
        /// The hue of the slider between 0 and 1.0
        /// </summary>
        public Double Hue
        {
            get { return (Double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }
        #endregion

        #region Constructor
        static SvSelection()
        {
            // Makes the control look up its default template from theme resources keyed on this
            // type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SvSelection),
                                                     new FrameworkPropertyMetadata(typeof (SvSelection)));
        }
        #endregion

        #region Styling Support
        /// <summary>
        /// Called when [apply template].
        /// </summary>
        public override void OnApplyTemplate()
        {
            // OnApplyTemplate can run more than once. Handlers on the previous canvas are removed
            // first so an old template stops calling back into this control.
            base.OnApplyTemplate();

            //  Stop listening to any events on the canvas just in case
            if (m_backgroundCanvas != null)
            {
                m_backgroundCanvas.MouseLeftButtonDown -= OnMouseDown;
                m_backgroundCanvas.MouseMove -= OnMouseMove;
                m_backgroundCanvas.MouseLeftButtonUp -= OnMouseLeftButtonUp;
                m_backgroundCanvas.SizeChanged -= OnSizeChanged;
            }

            m_backgroundCanvas = GetTemplateChild(m_BackgroundCanvas) as Canvas;

            //  If we're not null, try to listen to the canvas
            if (m_backgroundCanvas != null)
            {
                m_backgroundCanvas.MouseLeftButtonDown += OnMouseDown;
                m_backgroundCanvas.MouseMove += OnMouseMove;
                m_backgroundCanvas.MouseLeftButtonUp += OnMouseLeftButtonUp;
                m_backgroundCanvas.SizeChanged += OnSizeChanged;
                // The background shows the hue at full saturation and value. OnHueChanged repaints
                // it whenever Hue changes.
                m_backgroundCanvas.Background = GetBaseHueBrush(Hue);
            }

            // reference
            if (m_pointerCanvas != null)
            {
                m_pointerCanvas.Loaded -= Event_PointerCanvas_LayoutUpdated;
            }

            m_pointerCanvas = GetTemplateChild(m_PointerCanvas) as Canvas;

            //Required to listen to this event to update the pointer location after the Pointer Canvas
            //has been set up.
            if (m_pointerCanvas != null)
            {
                // Positioning waits for Loaded because ActualWidth and ActualHeight are still zero
                // before layout. This handler also reads the background canvas, so both parts are
                // expected in the template.
                m_pointerCanvas.Loaded += Event_PointerCanvas_LayoutUpdated;
            }

        }

        private void Event_PointerCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            // Value 1 maps to the top edge, so y is inverted. For a 200 x 100 canvas with
            // SaturationValue 0.25 and Value 0.8 the pointer goes to (50, 20).
            UpdatePointerPosition(new Point(m_backgroundCanvas.ActualWidth * SaturationValue, m_backgroundCanvas.ActualHeight * (1.0 - Value) ));
            // The transform is attached only here. Moves made to it before the pointer canvas
            // loads take effect once it is attached.
            m_pointerCanvas.RenderTransform = m_transform;
        }      
        #endregion

        #region Callback Event Handlers
        protected virtual void OnHueChanged(Double oldValue, Double newValue)
        {
            //  If the canvas reference is good, re-apply the hue
            if (m_backgroundCanvas != null)
            {
                m_backgroundCanvas.Background = GetBaseHueBrush(newValue);
            }

            // Unlike the Value and Saturation events, the hue event is raised even when no
            // template is applied.
            var newEventArgs = new RoutedPropertyChangedEventArgs<Double>(oldValue, newValue);
            newEventArgs.RoutedEvent = OnHuePropertyChangedEvent;
            RaiseEvent(newEventArgs);
        }

        protected virtual void OnValueChanged(Double oldValue, Double newValue)
        {
            //  If the canvas reference isn't good, return
            if (m_backgroundCanvas == null)
            {
                // Before a template supplies the canvas, changes to Value raise no
                // OnValuePropertyChanged event.
                return;
            }

            // When the change came from the mouse, the pointer is already in place. Moving it
            // again would write the values back a second time.
            if (!m_userMoving)
            {
                // X stays as it is and only Y follows the new Value. For example, Value 0.3 on a
                // 100-pixel canvas gives y = 70.
                var newPosition = new Point(m_transform.X, m_backgroundCanvas.ActualHeight*(1.0 - (newValue)));
                UpdatePointerPosition(newPosition);
            }

            var newEventArgs = new RoutedPropertyChangedEventArgs<Double>(oldValue, newValue);
            newEventArgs.RoutedEvent = OnValuePropertyChangedEvent;
            RaiseEvent(newEventArgs);
        }

        protected virtual void OnSaturationValueChanged(Double oldValue, Double newValue)
        {
            //  If the canvas reference isn't good, return
            if (m_backgroundCanvas == null)
            {
                // Before a template supplies the canvas, changes to SaturationValue raise no
                // OnSaturationChanged event.
                return;
            }

            if (!m_userMoving)
            {
                // Y stays as it is and only X follows the new saturation. For example, 0.5 on a
                // 200-pixel canvas gives x = 100.
                var newPosition = new Point(m_backgroundCanvas.ActualWidth*newValue, m_transform.Y);
                UpdatePointerPosition(newPosition);
            }

            var newEventArgs = new RoutedPropertyChangedEventArgs<Double>(oldValue, newValue);
            newEventArgs.RoutedEvent = OnSaturationChangedEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Handles the ValueChangedEvent of the ValueSelector control.
        /// </summary>
        /// <param name="dependencyObject">depedency object.</param>
        /// <param name="dependencyPropertyChangedEventArgs">args.</param>
        private static void OnValueChanged(DependencyObject dependencyObject,
                                           DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var colorSelector = dependencyObject as SvSelection;
            if (colorSelector != null)
            {
                // The static callbacks forward to virtual instance overloads so subclasses can
                // react to changes and still get the event raised.
                colorSelector.OnValueChanged((Double)dependencyPropertyChangedEventArgs.OldValue,
                                             (Double)dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        /// <summary>
        /// Handles the SaturationValueChangedEvent of the SaturationValueSelector control.
        /// </summary>
        /// <param name="dependencyObject">depedency object.</param>
        /// <param name="dependencyPropertyChangedEventArgs">args.</param>
        private static void OnSaturationValueChanged(DependencyObject dependencyObject,
                                                     DependencyPropertyChangedEventArgs
                                                         dependencyPropertyChangedEventArgs)
        {
            var colorSelector = dependencyObject as SvSelection;
            if (colorSelector != null)
            {
                colorSelector.OnSaturationValueChanged((Double)dependencyPropertyChangedEventArgs.OldValue,
                                                       (Double)dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        /// <summary>
        /// Handles the HueChangedEvent of the SaturationValueSelector control.
        /// </summary>
        /// <param name="dependencyObject">depedency object.</param>
        /// <param name="dependencyPropertyChangedEventArgs">args.</param>
        private static void OnHueChanged(DependencyObject dependencyObject,
                                         DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var colorSelector = dependencyObject as SvSelection;
            if (colorSelector != null)
            {
                colorSelector.OnHueChanged((Double)dependencyPropertyChangedEventArgs.OldValue,
                                           (Double)dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Ends the capture taken in OnMouseDown. While captured, moves outside the canvas
            // still arrive here and are clamped to its edges.
            m_backgroundCanvas.ReleaseMouseCapture();
        }

        private void OnMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            // Only a drag with the left button held moves the pointer. Plain hovering changes
            // nothing.
            if (mouseEventArgs.LeftButton == MouseButtonState.Pressed)
            {
                m_userMoving = true;
                var mousePos = mouseEventArgs.GetPosition(m_backgroundCanvas);
                UpdatePointerPosition(mousePos);
                Mouse.Synchronize();
                m_userMoving = false;
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // The flag is raised just around the update and cleared afterwards. Later programmatic
            // sets therefore move the pointer again.
            m_userMoving = true;
            var mousePos = mouseButtonEventArgs.GetPosition(m_backgroundCanvas);
            UpdatePointerPosition(mousePos);
            m_backgroundCanvas.CaptureMouse();
            // Marking the click handled stops it bubbling to parent elements.
            mouseButtonEventArgs.Handled = true;
            m_userMoving = false;
        }

        private void UpdatePointerPosition(Point position)
        {
            //Check X Bounds
            if (position.X < 0.0)
            {
                position.X = 0.0;
            }
            if (position.Y < 0.0)
            {
                position.Y = 0.0;
            }
            if (position.X > m_backgroundCanvas.ActualWidth)
            {
                position.X = m_backgroundCanvas.ActualWidth;
            }
            if (position.Y > m_backgroundCanvas.ActualHeight)
            {
                position.Y = m_backgroundCanvas.ActualHeight;
            }


            //Update to new position
            m_transform.X = position.X;
            m_transform.Y = position.Y;

            // Only mouse moves push the position back into the properties. Programmatic updates
            // already hold the values that produced this position.
            if (m_userMoving)
            {
                UpdateValuesFromPosition();
            }

            //Deal with pure black condition
            if (Math.Abs(SaturationValue) < ColorExtension.FaultTolerance &&
                Math.Abs(Value) < ColorExtension.FaultTolerance && Math.Abs(Hue) < ColorExtension.FaultTolerance)
            {
                m_transform.X = 0;
                m_transform.Y = m_backgroundCanvas.ActualHeight;
            }

        }

        private void UpdateValuesFromPosition()
        {
            //SaturationValue value will be the relative x position of the point
            //The value of a property cannot exceed 1.0 or be less than 0
            //When moving from the left-to-right the value is equal to the x position value so that a exact sampling at all hues is achieved.
            //  In terms of the saturation value selector 0,0 is White at 0,1 is black and the Hue selector determines the top color.
            //  Imagine a triangle where those are the perceived results.  Any 45 degree line in the middle of the triangle represents the same value (darkness).
            //  At this boundary the colors are pure at maximum saturation.  If you go out from the middle line (perpendicular) the color is more saturated, if you go inside 
            //  of the line the color is desaturated.

            var newSaturationValue = (m_transform.X/m_backgroundCanvas.ActualWidth);
            // Example: transform X 150 on a 200-wide canvas gives 0.75. The clamps keep the result
            // within 0 to 1.
            if (newSaturationValue > 1.0)
                SaturationValue = 1.0;
            else if (newSaturationValue < 0)
                SaturationValue = 0;
            else
                SaturationValue = newSaturationValue;

            //Value value will be the relative 1.0 - y position of the point
            var newValue = (1.0 - (m_transform.Y/m_backgroundCanvas.ActualHeight));
            // The top edge gives 1 and the bottom gives 0. Example: Y 25 on a 100-high canvas
            // gives 0.75.
            if (newValue > 1.0)
                Value = 1.0;
            else if (newValue < 0)
                Value = 0;
            else
                Value = newValue;
        }

        private Brush GetBaseHueBrush(Double hueValue)
        {
            var color = new Color();
            // hueValue is passed unchanged to ColorExtension.FromHsv, with saturation and value
            // both fixed at 1.
            color = ColorExtension.FromHsv(color, hueValue, 1, 1);
            return new SolidColorBrush(color);
        }
        #endregion
    }
}
