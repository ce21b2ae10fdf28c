using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using static BraveRia.Schema.SD.Event;

namespace Zalvazo.ActionBlockEditor.ActionArtists
{
  /// <summary>
  /// Interaction logic for MouseActionArtist.xaml
  /// </summary>
  public partial class MouseActionArtist : UserControl, IActionArtist
  {
    private IContentArtist m_content = null;
    private List<BraveRia.Schema.SD.Action> m_actionList = new List<BraveRia.Schema.SD.Action>();

    /// <summary>
    /// One horizontal panel shared by every button shown in multi mode. It is created per artist,
    /// so clones never share it.
    /// </summary>
    private StackPanel m_displayContent = new StackPanel();

    public MouseActionArtist()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Private constructor that sets only MouseArtist. The other template artists stay null.
    /// </summary>
    MouseActionArtist(IContentArtist contentArtist)
    {
      InitializeComponent();
      MouseArtist = contentArtist;
    }

    /// <summary>
    /// The device type
    /// </summary>
    public EnumDeviceType DeviceType
    {
      get { return EnumDeviceType.DevMouse; }
    }

    /// <summary>
    /// Gets the art list children collection.
    /// </summary>
    public UIElementCollection Children
    {
      get { return w_actionStack.Children; }
    }

    /// <summary>
    /// Gets the element under the mouse.
    /// </summary>
    public UserControl ElementUnderMouse
    {
      get
      {
        UserControl element = null;

        foreach (UIElement control in w_actionStack.Children)
        {
          if (control.IsMouseOver)
          {
            element = control as UserControl;
            break;
          }
        }

        return element;
      }
    }

    /// <summary>
    /// Gets the artist with the time fragment under the mouse.
    /// </summary>
    public ITimeArtist TimeArtistUnderMouse
    {
      get
      {
        ITimeArtist artist = null;

        foreach (UIElement control in w_actionStack.Children)
        {
          if (control is ITimeArtist)
          {
            artist = control as ITimeArtist;
          }

          if (control.IsMouseOver)
          {
            break;
          }
        }

        return artist;
      }
    }

    /// <summary>
    /// Gets and sets the an indicator as to whether the action artist takes in multiple actions.
    /// </summary>
    public bool IsMultiAction
    {
      get;
      set;
    }

    /// <summary>
    /// Gets the script actions for the artist.
    /// </summary>
    public BraveRia.Schema.SD.Action[] Actions
    {
      get { return m_actionList.ToArray(); }
    }

    /// <summary>
    /// Gets and sets the artist for displaying mouse.
    /// </summary>
    public IContentArtist MouseArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the artist for displaying mouse up.
    /// </summary>
    public IContentArtist MouseUpArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the artist for displaying mouse down.
    /// </summary>
    public IContentArtist MouseDownArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the artist for displaying time length.
    /// </summary>
    public ITimeArtist TimeArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets the indicator of whether a mouse combination is complete.
    /// </summary>
    private bool IsButtonCombinationComplete
    {
      get
      {
        bool found = false;

        // This searches the pressed buttons for down buttons where there is no up button
        // for the same button.
        foreach (BraveRia.Schema.SD.Action test in m_actionList)
        {
          // A usage 0x38 action, the one GetContent draws as a wheel, counts as matched without
          // any up action. Page is not checked here. A later unmatched down still resets the
          // result to false.
          if (test.Usage == 0x38)
          {
            found = true;
          }
          else if (test.Value > 0)
          {
            found = false;

            foreach (BraveRia.Schema.SD.Action action in m_actionList)
            {
              if (action.Value == 0
                  && action.Page == test.Page
                  && action.Usage == test.Usage)
              {
                found = true;
                break;
              }
            }

            if (!found)
            {
              break;
            }
          }
        }

        return found;
      }
    }

    /// <summary>
    /// Adds a script action to be artted.
    /// </summary>
    /// <param name="action">The action to be added.</param>
    /// <returns>An indicator of whether the action has been accepted.</returns>
    public bool AddAction(BraveRia.Schema.SD.Action action)
    {
      bool added = false;

      if (IsMultiAction)
      {
        added = AddMultiAction(action);
      }
      else
      {
        added = AddSingleAction(action);
      }

      if (added)
      {
        m_actionList.Add(action);
      }

      return added;
    }

    /// <summary>
    /// Make a copy of the mouse action artist.
    /// </summary>
    /// <returns>The newly created mouse action artist.</returns>
    public IActionArtist Clone()
    {
      // The template artists are shared by reference. Actions, children and the display panel are
      // not copied.
      MouseActionArtist artist = new MouseActionArtist();
      
      artist.IsMultiAction = IsMultiAction;
      artist.MouseArtist = MouseArtist;
      artist.MouseUpArtist = MouseUpArtist;
      artist.MouseDownArtist = MouseDownArtist;
      artist.TimeArtist = TimeArtist;

      return artist;
    }

    /// <summary>
    /// This sets the time for all actions in the artist.
    /// </summary>
    /// <param name="time">The time in milliseconds</param>
    public void SetActionTime(uint time)
    {
      // With no actions the time bars are not touched.
      if (m_actionList.Count == 0)
        return;

      foreach (BraveRia.Schema.SD.Action action in m_actionList)
      {
        action.Time = time;
      }

      // The bars are updated as well, so the displayed times match the new action times.
      foreach (UserControl control in w_actionStack.Children)
      { 
        if(control is ITimeArtist)
        {
          (control as ITimeArtist).Milliseconds = time;
        }
      }
    }

    /// <summary>
    /// Adds a multiple action.
    /// </summary>
    /// <param name="action">The action to add.</param>
    /// <returns>An indicator of whether the action has been accepted.</returns>
    private bool AddMultiAction(BraveRia.Schema.SD.Action action)
    {
      // Once the buttons are all released or a wheel action is present, further actions are
      // rejected.
      if (IsButtonCombinationComplete)
      {
        return false;
      }

      // Uses Value > 0 rather than == 1, because a wheel down carries 0xff and must still be
      // drawn.
      if (action.Value > 0)
      {
        if (m_content == null)
        {
          // The first press creates the content block bound to the shared panel. Later presses
          // only add to that panel.
          m_content = MouseArtist.Clone();
          m_displayContent.Orientation = Orientation.Horizontal;
          m_content.DisplayContent = m_displayContent;
          w_actionStack.Children.Add(m_content as UIElement);
        }

        UIElement content = GetContent(action);

        if (content != null)
        {
          m_displayContent.Children.Add(content);
        }
      }

      return true;
    }

    /// <summary>
    /// Adds a single action.
    /// </summary>
    /// <param name="action">The action to add.</param>
    /// <returns>An indicator of whether the action has been accepted.</returns>
    private bool AddSingleAction(BraveRia.Schema.SD.Action action)
    {
      if (action.Value > 0)
      {
        // Page 1 presses, which GetContent draws as wheel images, use MouseArtist. Other presses
        // use MouseDownArtist.
        if (action.Page == 1)
        {
          m_content = MouseArtist.Clone();
        }
        else
        {
          m_content = MouseDownArtist.Clone();
        }
      }
      else
      {
        m_content = MouseUpArtist.Clone();
      }

      ITimeArtist timeArtist = TimeArtist.Clone();
      timeArtist.Action = action;
      // The bar is added before its button block, which is the order TimeArtistUnderMouse relies
      // on.
      w_actionStack.Children.Add(timeArtist as UIElement);
      w_actionStack.Children.Add(m_content as UIElement);

      m_content.DisplayContent = GetContent(action);
      return true;
    }

    /// <summary>
    /// Gets the contents of the buttons. An Image where it's a wheel
    /// otherwise a Label that has the mouse button number.
    /// </summary>
    /// <param name="action">The action to get the content for.</param>
    /// <returns>The user control.</returns>
    private UIElement GetContent(BraveRia.Schema.SD.Action action)
    {
      // Page 9 gives a label with the usage number. Page 1, usage 0x38 gives a wheel image, up for
      // value 0x01 and down for 0xff. Anything else gives null.
      uint usage = action.Usage;
      uint page = action.Page;
      uint val = action.Value;

      //Check for mouse button.
      if (page == 9)
      {
        return new Label() { Content = usage.ToString(), Foreground = new SolidColorBrush(Colors.White) };
      }

      //Check for mouse wheel up.
      if (page == 1 && usage == 0x38 && val == 0x01)
      {
        // A new Image copies the template's source and size, because a WPF element can have only
        // one parent and the template already sits in this control.
        Image retImage = new Image();
        retImage.Source = w_mouseWheelUp.Source;
        retImage.Width = w_mouseWheelUp.Width;
        retImage.Height = w_mouseWheelUp.Height;

        return retImage;
      }

      //Check for mouse wheel down.
      if (page == 1 && usage == 0x38 && val == 0xff)
      {
        Image retImage = new Image();
        retImage.Source = w_mouseWheelDown.Source;
        retImage.Width = w_mouseWheelDown.Width;
        retImage.Height = w_mouseWheelDown.Height;

        return retImage;
      }

      return null;
    }
  }
}
