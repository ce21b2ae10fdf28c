/*
 * Holds a two-axis DPI setting as dependency properties for its template to bind: X and Y values,
 * minimum, maximum, step, a link flag and label texts. The static constructor points the control
 * at a theme style keyed by its own type, which supplies the template. When a template is applied,
 * the control looks up a CheckBox part. It turns that part's Checked and Unchecked events into one
 * bubbling IsLinkedChanged routed event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Zalvazo.WPF_ControlLib.Mice
{
    /// <summary>
    /// OnApplyTemplate looks for this part by name; a template without it still renders, but then
    /// this class never raises IsLinkedChanged.
    /// </summary>
    [TemplatePart(Name = LinkAxisControlName, Type = typeof(CheckBox))]
    public class DpiControl : Control
    {
        public static readonly DependencyProperty LinkAxisLabelProperty = DependencyProperty.Register("LinkAxisLabel", typeof(string), typeof(DpiControl), new UIPropertyMetadata("Link Axis"));
        /// <summary>
        /// No change callback is registered, so IsLinkedChanged comes from the template CheckBox's
        /// events and not from changes to this property.
        /// </summary>
        public static readonly DependencyProperty IsLinkedProperty = DependencyProperty.Register("IsLinked", typeof(bool), typeof(DpiControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty LinkedVisibilityProperty = DependencyProperty.Register("LinkedVisibility", typeof(Visibility), typeof(DpiControl), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty AxisLabelProperty = DependencyProperty.Register("AxisLabel", typeof(string), typeof(DpiControl), new UIPropertyMetadata("Axis"));
        public static readonly DependencyProperty AxesLabelProperty = DependencyProperty.Register("AxesLabel", typeof(string), typeof(DpiControl), new UIPropertyMetadata("Axes"));
        /// <summary>
        /// With the defaults (minimum 50, maximum 5000, step 50) the range holds 100 values: (5000
        /// - 50) / 50 = 99 steps plus the start.
        /// </summary>
        public static readonly DependencyProperty MinimumDpiProperty = DependencyProperty.Register("MinimumDpi", typeof(int), typeof(DpiControl), new UIPropertyMetadata(50));
        public static readonly DependencyProperty MaximumDpiProperty = DependencyProperty.Register("MaximumDpi", typeof(int), typeof(DpiControl), new UIPropertyMetadata(5000));
        public static readonly DependencyProperty DpiStepProperty = DependencyProperty.Register("DpiStep", typeof(int), typeof(DpiControl), new UIPropertyMetadata(50));
        /// <summary>
        /// No metadata options are set, so bindings to XValue and YValue are one-way by default,
        /// and no coercion keeps them within MinimumDpi and MaximumDpi.
        /// </summary>
        public static readonly DependencyProperty XValueProperty = DependencyProperty.Register("XValue", typeof(int), typeof(DpiControl), new FrameworkPropertyMetadata(800));
        public static readonly DependencyProperty YValueProperty = DependencyProperty.Register("YValue", typeof(int), typeof(DpiControl), new FrameworkPropertyMetadata(800));
        /// <summary>
        /// Defaults to "Off", and nothing in this class updates it when IsLinked changes.
        /// </summary>
        public static readonly DependencyProperty IsLinkedLabelProperty = DependencyProperty.Register("IsLinkedLabel", typeof(string), typeof(DpiControl), new UIPropertyMetadata("Off"));
        /// <summary>
        /// Bubble routing lets handlers on ancestor elements receive the event as well as handlers
        /// on this control.
        /// </summary>
        public static readonly RoutedEvent IsLinkedChangedEvent = EventManager.RegisterRoutedEvent("IsLinkedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DpiControl));

        public event RoutedEventHandler IsLinkedChanged
        {
            add { this.AddHandler(IsLinkedChangedEvent, value); }
            remove { this.RemoveHandler(IsLinkedChangedEvent, value); }
        }

        static DpiControl()
        {
            // Without this override, the control would use the style for its base type Control
            // rather than a style keyed by DpiControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DpiControl), new FrameworkPropertyMetadata(typeof(DpiControl)));
        }
        #region UI Model Properties

        [Category("Dpi Control")]
        public string LinkAxisLabel
        {
            get { return (string)this.GetValue(LinkAxisLabelProperty); }
            set { this.SetValue(LinkAxisLabelProperty, value); }
        }

        [Category("Dpi Control")]
        public bool IsLinked
        {
            get { return (bool)this.GetValue(IsLinkedProperty); }
            set { this.SetValue(IsLinkedProperty, value); }
        }

        [Category("Dpi Control"), Description("Visibility of the linked control.")]
        public Visibility LinkedVisibility
        {
            get { return (Visibility)this.GetValue(LinkedVisibilityProperty); }
            set { this.SetValue(LinkedVisibilityProperty, value); }
        }

        [Category("Dpi Control")]
        public string AxisLabel
        {
            get { return (string)this.GetValue(AxisLabelProperty); }
            set { this.SetValue(AxisLabelProperty, value); }
        }

        [Category("Dpi Control")]
        public string AxesLabel
        {
            get { return (string)this.GetValue(AxesLabelProperty); }
            set { this.SetValue(AxesLabelProperty, value); }
        }


        [Category("Dpi Control")]
        public int MinimumDpi
        {
            get { return (int)this.GetValue(MinimumDpiProperty); }
            set { this.SetValue(MinimumDpiProperty, value); }
        }

        [Category("Dpi Control")]
        public int MaximumDpi
        {
            get { return (int)this.GetValue(MaximumDpiProperty); }
            set { this.SetValue(MaximumDpiProperty, value); }
        }


        [Category("Dpi Control")]
        public int DpiStep
        {
            get { return (int)this.GetValue(DpiStepProperty); }
            set { this.SetValue(DpiStepProperty, value); }
        }


        [Category("Dpi Control")]
        public int XValue
        {
            get { return (int)this.GetValue(XValueProperty); }
            set { this.SetValue(XValueProperty, value); }
        }

        [Category("Dpi Control")]
        public int YValue
        {
            get { return (int)this.GetValue(YValueProperty); }
            set { this.SetValue(YValueProperty, value); }
        }

        [Category("Dpi Control")]
        public string IsLinkedLabel
        {
            get { return (string)this.GetValue(IsLinkedLabelProperty); }
            set { this.SetValue(IsLinkedLabelProperty, value); }
        }

        #endregion

        #region Tempate

        private const string LinkAxisControlName = "PART_LinkAxisControl";
        private CheckBox m_linkAxisControl;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // OnApplyTemplate can run again when the template changes, so handlers are first
            // detached from the previous CheckBox. Otherwise the old part would keep raising
            // events on this control.
            if (m_linkAxisControl != null)
            {
                m_linkAxisControl.Checked -= Event_IsLinkedChanged;
                m_linkAxisControl.Unchecked -= Event_IsLinkedChanged;
            }
            // The "as" cast leaves the field null when the part is missing or is not a CheckBox,
            // and then no handlers are attached.
            m_linkAxisControl = Template.FindName(LinkAxisControlName, this) as CheckBox;
            if (m_linkAxisControl != null)
            {
                // Both directions go to the same handler, so the event says only that the state
                // changed; listeners must read IsLinked or the CheckBox to know the new state.
                m_linkAxisControl.Checked += Event_IsLinkedChanged;
                m_linkAxisControl.Unchecked += Event_IsLinkedChanged;
            }
        }

        private void Event_IsLinkedChanged(object sender, RoutedEventArgs e)
        {
            // The original CheckBox sender and its event arguments are not passed on; RaiseEvent
            // sets this control as the source of the new arguments.
            this.RaiseEvent(new RoutedEventArgs(IsLinkedChangedEvent));
        }

        #endregion

    }
}
