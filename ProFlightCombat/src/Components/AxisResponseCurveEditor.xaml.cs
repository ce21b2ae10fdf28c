/*
 * Positions the overlays on an axis response curve view: a crosshair placed from fractions the
 * caller supplies, and a vertical and a horizontal line that follow the X and Y saturation
 * controls. Every position is a margin computed from the ActualWidth and ActualHeight of the
 * response curve element. The lines are therefore placed on Loaded, once layout has given sizes,
 * and again whenever a saturation value changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ProFlightCombat.Components
{
  /// <summary>
  /// Interaction logic for AxisResponseCurveEditor.xaml
  /// </summary>
  public partial class AxisResponseCurveEditor
  {
    public AxisResponseCurveEditor()
    {
      InitializeComponent();

      Loaded += Event_AxisResponseCurveEditor_Loaded;
    }

    [Category("Curve Editor")]
    public Visibility CrosshairVisibility
    {
      get { return w_crossHair.Visibility; }
      set { w_crossHair.Visibility = value; }
    }

    [Category("Curve Editor")]
    public bool ReverseCrosshairDirection { get; set; }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    public void UpdateCrossHairPosition(double xPercent, double yPercent)
    {
      if (w_crossHair == null) { return; }

      // With reversal on, 0.25 becomes 0.75 on each axis, which mirrors the crosshair about the
      // centre.
      if (ReverseCrosshairDirection)
      {
        // Reverse the x and y axis to show input.
        xPercent = 1.0 - xPercent;
        yPercent = 1.0 - yPercent;
      }

      var margin = w_crossHair.Margin;
      double left = w_responseCurve.ActualWidth * xPercent;
      double bottom = w_responseCurve.ActualHeight * yPercent;

      // Centres the crosshair on the point: a 200-wide curve at xPercent 0.25 with a 10-wide
      // crosshair gives left 50 - 5 = 45. Top and Right are zeroed so that only Left and Bottom
      // place it.
      margin.Left = left - (w_crossHair.Width / 2.0);
      margin.Bottom = bottom - (w_crossHair.Height / 2.0);
      margin.Top = 0;
      margin.Right = 0;

      w_crossHair.Margin = margin;
    }

    private void UpdateHorizontalLinePosition()
    {
      if (w_horizontalLine == null) { return; }

      var margin = w_horizontalLine.Margin;

      // The line's own height is subtracted so that at Maximum the line still sits inside the
      // curve area.
      margin.Bottom = CalculatePosition(w_ySaturation.Minimum, w_ySaturation.Maximum,
                                        w_responseCurve.ActualHeight - w_horizontalLine.ActualHeight, 
                                        w_ySaturation.Value);
      w_horizontalLine.Margin = margin;
    }

    private void UpdateVerticalLinePosition()
    {
      if (w_verticalLine == null) { return; }

      var margin = w_verticalLine.Margin;

      margin.Left = CalculatePosition(w_xSaturation.Minimum, w_xSaturation.Maximum,
                                      w_responseCurve.ActualWidth - w_verticalLine.ActualWidth, 
                                      w_xSaturation.Value);
      w_verticalLine.Margin = margin;
    }

    private double CalculatePosition(double min, double max, double width, double value)
    {
      // Maps value linearly from the range min to max onto 0 to width: min 0, max 100, width 190
      // and value 25 give 0.25 * 190 = 47.5. When min equals max the division yields infinity or
      // NaN.
      double valueRange = max - min;
      double valueDifference = value - min;
      double valueConvertionToPercent = (1.0 / valueRange) * valueDifference;

      return (width * valueConvertionToPercent);
    }

    private void Event_AxisResponseCurveEditor_Loaded(object sender, RoutedEventArgs e)
    {
      UpdateVerticalLinePosition();
      UpdateHorizontalLinePosition();
    }

    private void Event_XSaturation_ValueChanged(object sender, RoutedEventArgs e)
    {
      UpdateVerticalLinePosition();
    }

    private void Event_YSaturation_ValueChanged(object sender, RoutedEventArgs e)
    {
      UpdateHorizontalLinePosition();
    }

  }
}
