/*
 * Draws a value as a horizontal bar whose pixel size is ActualWidth scaled by (Value - Minimum) /
 * (Maximum - Minimum), using the named template parts Bar, RangeMarker and DeadbandMarker.
 * UpdateBarCalcValues derives the pixels-per-unit step and the origin offset. UpdateBar,
 * UpdateRangeMarker and UpdateDeadbandMarker then turn these into margins and widths. Changes to
 * Minimum, Maximum, HasCenter and ActualWidth recompute the step before redrawing. A change to
 * Value only redraws. OnApplyTemplate must find the parts and compute the step before the range
 * marker is reset, because the reset depends on the origin offset.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

//===================================================================
/// <summary>
/// Summary:
/// 
///   Control that enables a ScrollBar to maintain a form similar to
///   the original by extracting the ticks from the original control.
/// </summary>
//===================================================================

namespace Zalvazo.WPF_ControlLib
{
  public class AxisBar : Control
  {
    /// <summary>
    /// Width of the deadband marker as a percentage of ActualWidth; a change only repositions that
    /// marker.
    /// </summary>
    public static readonly DependencyProperty DeadbandMarkerProperty = DependencyProperty.Register("DeadbandMarker", typeof(double), typeof(AxisBar), new PropertyMetadata(DeadbandMarker_Changed));
    [Category("Common Properties")] public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(AxisBar), new PropertyMetadata(0.0, MinimumPropertyChanged));
    [Category("Common Properties")] public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(AxisBar), new PropertyMetadata(0.0, MaximumPropertyChanged));
    [Category("Common Properties")] public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(AxisBar), new PropertyMetadata(0.0, ValuePropertyChanged));
    [Category("Common Properties")] public static readonly DependencyProperty BarVisibleProperty = DependencyProperty.Register("BarVisible", typeof(bool), typeof(AxisBar), new PropertyMetadata(true, BarVisiblePropertyChanged));
    [Category("Common Properties")] public static readonly DependencyProperty RangeBarVisibleProperty = DependencyProperty.Register("RangeBarVisible", typeof(bool), typeof(AxisBar), new PropertyMetadata(true, RangeBarVisiblePropertyChanged));
    public static readonly DependencyProperty HasCenterProperty = DependencyProperty.Register("HasCenter", typeof(bool), typeof(AxisBar), new PropertyMetadata(HasCenterProperty_Changed));

    public static readonly RoutedEvent MinimumChangedEvent = EventManager.RegisterRoutedEvent("MinimumChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(AxisBar));
    public static readonly RoutedEvent BarVisibleChangedEvent = EventManager.RegisterRoutedEvent("BarVisibleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(AxisBar));
    public static readonly RoutedEvent RangeBarVisibleChangedEvent = EventManager.RegisterRoutedEvent("RangeBarVisibleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(AxisBar));
    public static readonly RoutedEvent MaximumChangedEvent = EventManager.RegisterRoutedEvent("MaximumChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(AxisBar));
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(AxisBar));

    /// <summary>
    /// Template parts looked up by name in OnApplyTemplate; any of them may be null if the template
    /// lacks it, and every update method checks for that.
    /// </summary>
    private FrameworkElement m_bar;
    private FrameworkElement m_deadbandMarker;
    private FrameworkElement m_rangeMarker;

    /// <summary>
    /// Lowest and highest Value seen since the last ResetRangeMarker; they only widen until the
    /// next reset.
    /// </summary>
    private double m_rangeMinimum = 0;
    private double m_rangeMaximum = 0;

    /// <summary>
    /// m_range is Maximum - Minimum in value units, m_step is pixels per value unit, and m_mid is
    /// the distance in value units from Minimum to the point the bar grows from.
    /// </summary>
    private double m_range;
    private double m_step;
    private double m_mid;

    static AxisBar()
    {
      // Points the control at its default style, which must supply the template with the named
      // parts.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(AxisBar), new FrameworkPropertyMetadata(typeof(AxisBar)));
    }

    public AxisBar()
    {
      // The width hook is dropped while unloaded and restored when loaded again.
      this.Loaded += (s, e) => HookWidthChanged(true);
      this.Unloaded += (s, e) => HookWidthChanged(false);
    }

    /// <summary>
    /// The handler is always removed first, so repeated Loaded events or a later OnApplyTemplate
    /// leave at most one subscription on ActualWidth.
    /// </summary>
    private void HookWidthChanged(bool hook)
    {
      PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(AxisBar))["ActualWidth"];
      property.RemoveValueChanged(this, this.Event_Width_Changed);
      if (hook) property.AddValueChanged(this, this.Event_Width_Changed);
    }

    [Category("Common Properties")]
    [Description("Shows a small deadband marker on the axis. This value is a percentage.")]
    public double DeadbandMarker
    {
      get { return (double)this.GetValue(DeadbandMarkerProperty); }
      set 
      {
        // Clamping to 0..100 happens only in this setter; SetValue calls and bindings bypass it.
        if (value < 0) value = 0;
        if (value > 100) value = 100;

        this.SetValue(DeadbandMarkerProperty, value); 
      }
    }

    public event RoutedEventHandler MinimumChanged
    {
      add { AddHandler( MinimumChangedEvent, value ); }
      remove { RemoveHandler( MinimumChangedEvent, value ); }
    }

    public event EventHandler<EventArgs> BarVisibleChanged;

    public event EventHandler<EventArgs> RangeBarVisibleChanged;

    [Category("Common Properties")]
    public double Minimum
    {
      get { return (double)this.GetValue(MinimumProperty); }
      set { this.SetValue(MinimumProperty, value); }
    }

    public event EventHandler<EventArgs> MaximumChanged;

    [Category("Common Properties")]
    public double Maximum
    {
      get { return (double)this.GetValue(MaximumProperty); }
      set { this.SetValue(MaximumProperty, value); }
    }

    public event EventHandler<EventArgs> ValueChanged;

    [Category("Common Properties")]
    public double Value
    {
      get { return (double)this.GetValue(ValueProperty); }
      set { this.SetValue(ValueProperty, value); }
    }

    [Category("Common Properties")]
    public bool BarVisible
    {
      get { return (bool)this.GetValue(BarVisibleProperty); }
      set { this.SetValue(BarVisibleProperty, value); }
    }

    [Category("Common Properties")]
    public bool RangeBarVisible
    {
      get { return (bool)this.GetValue(RangeBarVisibleProperty); }
      set { this.SetValue(RangeBarVisibleProperty, value); }
    }

    [Category("Common Properties")]
    public bool HasCenter
    {
      get { return (bool)this.GetValue(HasCenterProperty); }
      set { this.SetValue(HasCenterProperty, value); }
    }

    public static void BarVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar source = (AxisBar)d;
      bool oldValue = (bool)e.OldValue;
      bool newValue = (bool)e.NewValue;
      source.OnBarVisibleChanged(oldValue, newValue);
    }

    public static void RangeBarVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar source = (AxisBar)d;
      bool oldValue = (bool)e.OldValue;
      bool newValue = (bool)e.NewValue;
      source.OnRangeBarVisibleChanged(oldValue, newValue);
    }

    public static void MinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar source = (AxisBar)d;
      double oldValue = (double)e.OldValue;
      double newValue = (double)e.NewValue;
      source.OnMinimumChanged(oldValue, newValue);
    }

    public static void MaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar source = (AxisBar)d;
      double oldValue = (double)e.OldValue;
      double newValue = (double)e.NewValue;
      source.OnMaximumChanged(oldValue, newValue);
    }

    public static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar source = (AxisBar)d;
      double oldValue = (double)e.OldValue;
      double newValue = (double)e.NewValue;
      source.OnValueChanged(oldValue, newValue);
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // A missing part yields null, and the hard cast accepts null.
      m_bar = (FrameworkElement)this.Template.FindName("Bar", this);
      m_deadbandMarker = (FrameworkElement)this.Template.FindName("DeadbandMarker", this);
      m_rangeMarker = (FrameworkElement)this.Template.FindName("RangeMarker", this);

      if (m_bar != null)
      {
        // Hidden rather than Collapsed keeps the part's layout space when it is not shown.
        m_bar.Visibility = (BarVisible) ? Visibility.Visible : Visibility.Hidden;
        m_bar.ApplyTemplate();
      }

      if (m_rangeMarker != null)
      {
        m_rangeMarker.Visibility = (RangeBarVisible) ? Visibility.Visible : Visibility.Hidden;
        m_rangeMarker.ApplyTemplate();
      }

      // Hook into events
      PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(AxisBar))["ActualWidth"];
      property.RemoveValueChanged(this, this.Event_Width_Changed);
      property.AddValueChanged(this, this.Event_Width_Changed);

      // Initialize the values
      UpdateBarCalcValues();
      ResetRangeMarker();
      UpdateUi();
    }

    public void ResetRangeMarker()
    {
      m_rangeMaximum = this.Minimum + m_mid;
      m_rangeMinimum = this.Minimum + m_mid;
      UpdateRangeMarker();
    }

    /// <summary>
    /// Lowering Value here re-enters through ValuePropertyChanged and redraws with the old step;
    /// the recompute and redraw that follow use the new range. Listeners get both the routed event
    /// and the plain CLR event.
    /// </summary>
    protected virtual void OnMaximumChanged(double oldValue, double newValue)
    {
      Maximum = newValue;
      if (Value > Maximum) Value = Maximum;
      UpdateBarCalcValues();
      UpdateUi();

      RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>( oldValue, newValue );
      args.RoutedEvent = AxisBar.MaximumChangedEvent;
      this.RaiseEvent(args);
      if (MaximumChanged != null) MaximumChanged(this, new EventArgs());
    }

    // Handles the events specific to AxisBar
    protected virtual void OnBarVisibleChanged(bool oldValue, bool newValue)
    {
      BarVisible = newValue;
      if (m_bar != null) m_bar.Visibility = (BarVisible) ? Visibility.Visible : Visibility.Hidden;

      RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
      args.RoutedEvent = AxisBar.BarVisibleChangedEvent;
      this.RaiseEvent(args);
      if (BarVisibleChanged != null) BarVisibleChanged(this, new EventArgs());
    }

    protected virtual void OnRangeBarVisibleChanged(bool oldValue, bool newValue)
    {
      RangeBarVisible = newValue;
      if (m_rangeMarker != null) m_rangeMarker.Visibility = (RangeBarVisible) ? Visibility.Visible : Visibility.Hidden;

      RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
      args.RoutedEvent = AxisBar.RangeBarVisibleChangedEvent;
      this.RaiseEvent(args);
      if (RangeBarVisibleChanged != null) RangeBarVisibleChanged(this, new EventArgs());
    }

    /// <summary>
    /// Mirrors OnMaximumChanged, except that only the routed event is raised here.
    /// </summary>
    protected virtual void OnMinimumChanged(double oldValue, double newValue)
    {
      Minimum = newValue;
      if (Value < Minimum) Value = Minimum;
      UpdateBarCalcValues();
      UpdateUi();

      RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
      args.RoutedEvent = AxisBar.MinimumChangedEvent;
      this.RaiseEvent(args);
    }

    /// <summary>
    /// Redraws without recomputing the step, because Value does not affect the scale. UpdateUi also
    /// widens the range marker to include the new Value.
    /// </summary>
    protected virtual void OnValueChanged(double oldValue, double newValue)
    {
      Value = newValue;
      UpdateUi();

      RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
      args.RoutedEvent = AxisBar.ValueChangedEvent;
      this.RaiseEvent(args);
      if (ValueChanged != null) ValueChanged(this, new EventArgs());
    }

    private static void HasCenterProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar axis = (AxisBar)d;
      axis.UpdateBarCalcValues(); 
      axis.UpdateUi();
    }

    //===================================================================
    /// <summary>
    /// Static:
    /// 
    ///   Updates the deadband value. The deadband value is a percentage
    ///   of the axis bar color that needs to change before an Event is raised
    /// </summary>
    //===================================================================
    private static void DeadbandMarker_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisBar axis = (AxisBar)d;
      axis.UpdateDeadbandMarker();
    }

    /// <summary>
    /// Resizing changes pixels per unit, so every part is re-laid out against the new width.
    /// </summary>
    private void Event_Width_Changed(object sender, EventArgs args)
    {
      UpdateBarCalcValues();
      UpdateUi();
    }

    private void UpdateBarCalcValues()
    {
      m_range = Maximum - Minimum;
      // A zero range gives Infinity (or NaN when the width is also 0); both are turned into step 0
      // and mid 0 below.
      m_step = this.ActualWidth / m_range;
      if (double.IsInfinity(m_step) || double.IsNaN(m_step))
      {
        m_step = 0;
        m_mid = 0;
      }
      else
      {
        // With HasCenter the origin sits halfway along the range. Otherwise it sits where zero
        // falls when Minimum is negative, and at the left edge if not. Example: Minimum -50,
        // Maximum 50, width 200 gives step 2 and mid 50 either way, so the origin is at 100 px.
        if (this.HasCenter)
        {
          m_mid = (this.Maximum - this.Minimum) / 2;
        }
        else
        {
          m_mid = (this.Minimum < 0) ? this.Minimum : 0;
        }
        m_mid = (m_mid < 0) ? m_mid * -1 : m_mid;
      }
    }

    private void UpdateUi()
    {
      // An empty range would leave step 0, so nothing is redrawn until Minimum and Maximum differ.
      if (Minimum == Maximum) return;
      UpdateBar();
      UpdateRangeMarker();
      UpdateDeadbandMarker();
    }

    private void UpdateBar()
    {
      if (m_bar == null) return;

      // Example with the range -50..50 at width 200 and Value -20: 30*2 - 100 = -40. The bar gets
      // a left margin of 60 and width 40, spanning 60..100 px. Value 30 gives margin 100 and width
      // 60, so the bar grows right from the origin.
      double value = (this.Value - this.Minimum) * m_step;
      double diff = m_mid * m_step;
      value -= diff;

      if (value < 0)
      {
        m_bar.Margin = new Thickness(diff + value, m_bar.Margin.Top, 0, m_bar.Margin.Bottom);
        m_bar.Width = value * -1;
      }
      else
      {
        m_bar.Margin = new Thickness(diff, m_bar.Margin.Top, 0, m_bar.Margin.Bottom);
        m_bar.Width = value;
      }

      m_bar.InvalidateProperty(FrameworkElement.MarginProperty);
    }

    private void UpdateRangeMarker()
    {
      if (m_rangeMarker == null) return;
      // Values that change while the width is 0 are not recorded into the range.
      if (this.ActualWidth == 0) return;

      if (this.Value < m_rangeMinimum) m_rangeMinimum = this.Value;
      if (this.Value > m_rangeMaximum) m_rangeMaximum = this.Value;

      // The marker is stretched between margins: the left edge at the lowest seen value and the
      // right margin measured back from the full width. Example: range 0..100, width 200, seen
      // 10..30: margins 20 and 140.
      double minMargin = (m_rangeMinimum - this.Minimum) * m_step;
      double maxMargin = this.ActualWidth - ((m_rangeMaximum - this.Minimum) * m_step);
      m_rangeMarker.Margin = new Thickness(minMargin, m_rangeMarker.Margin.Top, maxMargin, m_rangeMarker.Margin.Bottom);
      m_rangeMarker.InvalidateProperty(FrameworkElement.MarginProperty);
    }

    //===================================================================
    /// <summary>
    /// UpdateDeadbandMarker()
    /// 
    ///   Updates the position of the deadband marker.
    ///   
    ///   -Allows the AxisBar to have a left/right or center 
    ///    setup scheme.
    /// </summary>
    //===================================================================
    private void UpdateDeadbandMarker()
    {
      if (m_deadbandMarker != null)
      {
        // Visibility only changes when it differs from the wanted state, and a percentage of 0
        // hides the marker.
        if (this.DeadbandMarker == 0 && m_deadbandMarker.Visibility == Visibility.Visible)
        {
          m_deadbandMarker.Visibility = Visibility.Hidden;
        }
        else if(this.DeadbandMarker > 0 && m_deadbandMarker.Visibility != Visibility.Visible)
        {
          m_deadbandMarker.Visibility = Visibility.Visible;
        }

        // Example: width 200 and DeadbandMarker 10 give a 20 px marker and 180 px of spare width.
        // Centered, this is split 90/90 so the marker spans 90..110 px; otherwise it is all on the
        // right, leaving the marker at 0..20 px.
        double marker = this.ActualWidth * (this.DeadbandMarker / 100);        
        double innerMargin = this.ActualWidth - marker;

        // If the gauge has a center then this accounts for the mid point
        if(this.HasCenter)
        {
          double margin = innerMargin / 2;
          m_deadbandMarker.Margin = new Thickness(margin, m_deadbandMarker.Margin.Top, margin, m_deadbandMarker.Margin.Bottom);
        }
        else
        {
          m_deadbandMarker.Margin = new Thickness(0, m_deadbandMarker.Margin.Top, innerMargin, m_deadbandMarker.Margin.Bottom);
        }

        m_deadbandMarker.InvalidateProperty(FrameworkElement.MarginProperty);
      }
    }
  }
}
