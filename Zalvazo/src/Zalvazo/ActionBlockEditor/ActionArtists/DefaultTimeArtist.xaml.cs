using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraveRia.Schema.SD;

namespace Zalvazo.ActionBlockEditor.ActionArtists
{
  /// <summary>
  /// Interaction logic for DefaultTimeArtist.xaml
  /// </summary>
  public partial class DefaultTimeArtist : UserControl, ITimeArtist
  {
    /// <summary>
    /// Starts at 0 so a new bar reads "0 ms" until a value or an action is assigned.
    /// </summary>
    private uint s_milliseconds = 0;
    private double s_resizeFactor = 1.0;
    private double s_radius = 10.0;
    private BraveRia.Schema.SD.Action s_action = null;

    public DefaultTimeArtist()
    {
      InitializeComponent();
    }

    #region ITimeArtist Members

    /// <summary>
    /// Gets and sets the time in milliseconds.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Value")]
    public uint Milliseconds
    {
      get { return s_milliseconds; }
      set 
      { 
        // With an action attached, the new time is also written to Action.Time, so editing the bar
        // changes the stored action. With no action only the display changes.
        s_milliseconds = value;

        if (Action != null)
        {
          Action.Time = s_milliseconds;
        }

        UpdateContent();
      }
    }

    /// <summary>
    /// Gets and sets the resize factor for the control.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Resize Factor")]
    [Description("When varible size is true the milliseconds value is multiplied by this value to get the new size.")]
    public double ResizeFactor
    {
      get { return s_resizeFactor; }
      set 
      { 
        s_resizeFactor = value;
        UpdateContent();
      }
    }

    /// <summary>
    /// Determines if the size of this artist should change relative to the time value.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Varible Size")]
    [Description("When true the control will try to resize itself proportionally to the time.")]
    public bool VaribleSize
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the colour of the Time artist.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Bar Colour")]
    [Description("The colour of the time bar.")]
    public Brush Colour
    {
      get { return w_background.Fill; }
      set { w_background.Fill = value; }
    }

    /// <summary>
    /// Determines if the artist should be hidden when value is 0.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Hide on zero time")]
    [Description("The colour of the time bar.")]
    public bool HideOnZero
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the radius of the rectangle.
    /// </summary>
    [Category("Time Artist")]
    [DisplayName("Bar Redius")]
    [Description("The edge radius of the time bar.")]
    public double Radius
    {
      get { return s_radius; }
      set 
      { 
        s_radius = value;
        w_background.RadiusX = s_radius;
        w_background.RadiusY = s_radius;
      }
    }

    /// <summary>
    /// Gets and sets the script action for this artist.
    /// </summary>
    public BraveRia.Schema.SD.Action Action
    {
      get { return s_action; }
      set 
      { 
        s_action = value;
        // The displayed time is taken from the action and replaces any earlier Milliseconds value.
        s_milliseconds = s_action.Time;
        UpdateContent();
      }
    }

    /// <summary>
    /// Returns a new ITimeArtist object that has the same properties as the original.
    /// </summary>
    /// <returns>The cloned object.</returns>
    public ITimeArtist Clone()
    {
      DefaultTimeArtist artist = new DefaultTimeArtist();
      
      // The width limits are copied before Milliseconds and ResizeFactor, because their setters
      // resize the clone against these limits.
      artist.MinWidth = MinWidth;
      artist.MaxWidth = MaxWidth;
      artist.Colour = this.Colour;
      artist.Radius = this.Radius;
      artist.VaribleSize = this.VaribleSize;
      artist.ResizeFactor = this.ResizeFactor;
      artist.Milliseconds = this.Milliseconds;
      artist.HideOnZero = this.HideOnZero;

      return artist;
    }

    #endregion

    /// <summary>
    /// Updates the visuals.
    /// </summary>
    private void UpdateContent()
    {
      w_content.Content = string.Format("{0} ms", s_milliseconds);

      // Collapsed rather than Hidden, so a hidden bar takes no space in the stack.
      if (HideOnZero && s_milliseconds == 0)
      {
        this.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.Visibility = Visibility.Visible;
      }

      // For example, 250 ms at factor 0.4 gives a width of 100, then clamped. MinWidth is applied
      // last, so it wins if it exceeds MaxWidth. A negative factor leaves the width unchanged.
      if (VaribleSize && ResizeFactor >= 0.0)
      {
        Width = Milliseconds * ResizeFactor;

        if (Width > MaxWidth)
        {
          Width = MaxWidth;
        }

        if (Width < MinWidth)
        {
          Width = MinWidth;
        }
      }
    }
  }
}
