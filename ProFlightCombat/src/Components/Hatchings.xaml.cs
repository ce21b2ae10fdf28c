/*
 * Sizes a padding element so that the hatched fill between the left and right end pieces spans a
 * whole number of 13-unit sections.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProFlightCombat.Components
{
  /// <summary>
  /// Interaction logic for Hatchings.xaml
  /// </summary>
  public partial class Hatchings : UserControl
  {
    private const int FILL_SECTION_WIDTH = 13;

    /***************************/
    /******** Hatchings ********/
    /***************************/
    #region Constructors

    public Hatchings()
    {
      InitializeComponent();

      SizeChanged += Hatchings_SizeChanged;
    }

    private void Hatchings_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (!e.WidthChanged) { return; }

      double totalWidth = e.NewSize.Width - (w_leftEnd.ActualWidth + w_rightEnd.ActualWidth);

      // Width 100 with end pieces of 10 and 10 leaves 80, and 80 % 13 = 2 goes to padding, leaving
      // 78, which is 6 sections.
      w_padding.Width = totalWidth % FILL_SECTION_WIDTH;
    }

    #endregion
  }
}
