using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Zalvazo.Helpers;
using static BraveRia.Schema.SD.Event;

namespace Zalvazo.ActionBlockEditor.ActionArtists
{
  /// <summary>
  /// Interaction logic for KeyboardActionArtist.xaml
  /// </summary>
  public partial class KeyboardActionArtist : UserControl, IActionArtist
  {
    private IContentArtist m_content = null;
    private string m_text = string.Empty;
    /// <summary>
    /// Holds only accepted actions, in the order they were accepted.
    /// </summary>
    private List<BraveRia.Schema.SD.Action> m_actionList = new List<BraveRia.Schema.SD.Action>();

    public KeyboardActionArtist()
    {
      InitializeComponent();
      // Keyboard artists start in multi mode, so presses are combined into one labelled block.
      IsMultiAction = true;
    }

    /// <summary>
    /// Gets the device type of the artist.
    /// </summary>
    public EnumDeviceType DeviceType
    {
      get { return EnumDeviceType.DevKeyboard; }
    }

    /// <summary>
    /// Gets the action artists children collection.
    /// </summary>
    public System.Windows.Controls.UIElementCollection Children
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

        // Returns the first hovered child. Returns null when nothing is hovered or the hovered
        // child is not a UserControl.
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

        // Returns the last time artist at or before the hovered child. With nothing hovered, it
        // returns the last time artist in the stack. In single mode each time bar is added before
        // its key content, so hovering a key finds that key's bar.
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
    /// Gets and sets the artist for displaying key.
    /// </summary>
    public IContentArtist KeyArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the artist for displaying key down.
    /// </summary>
    public IContentArtist KeyDownArtist
    {
      get;
      set;
    }

    /// <summary>
    /// Gets and sets the artist for displaying key up.
    /// </summary>
    public IContentArtist KeyUpArtist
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
    /// Gets the indicator of whether a keyboard combination is complete.
    /// </summary>
    private bool IsKeyCombinationComplete
    {
      get
      {
        // True only when every down action (Value > 0) has some up action with the same Page and
        // Usage. Order is not checked. An empty list or a list of only ups gives false.
        bool found = false;

        // This searches the pressed keys for down keys where there is no up key
        // for the same key.
        foreach (BraveRia.Schema.SD.Action test in m_actionList)
        {
          if (test.Value > 0)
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
      // The action is recorded only when accepted, so a rejected action leaves Actions unchanged.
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
    /// Gets the action sent to the given user control when added.  As the artist 
    /// may generate more than one action for one control this method is needed
    /// to reverse search the object.
    /// </summary>
    /// <param name="control">The control to search on for actions.</param>
    /// <returns>The array of actions.</returns>
    public BraveRia.Schema.SD.Action[] GetActionForUserControl(UserControl control)
    {
      // Returns null when the control's Tag is not an Action array.
      return control.Tag as BraveRia.Schema.SD.Action[];
    }

    /// <summary>
    /// Creates a copy of the action artist.
    /// </summary>
    /// <returns>The newly created control.</returns>
    public IActionArtist Clone()
    {
      // The template artists are shared by reference. The new artist starts with no actions and no
      // children.
      KeyboardActionArtist artist = new KeyboardActionArtist();
      
      artist.KeyArtist = KeyArtist;
      artist.KeyDownArtist = KeyDownArtist;
      artist.KeyUpArtist = KeyUpArtist;
      artist.TimeArtist = TimeArtist;
      artist.IsMultiAction = IsMultiAction;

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
      // Once every pressed key has been released, further actions are rejected so the caller can
      // start a new artist.
      if (IsKeyCombinationComplete)
      {
        return false;
      }

      // Only Value == 1 adds to the label. Up actions are still accepted and recorded, so they
      // count towards completing the combination.
      if (action.Value == 1)
      {
        if (m_content == null)
        {
          // The first press creates the one content block. Later presses extend its text with " +
          // ", for example two presses give "X + Y".
          m_content = KeyArtist.Clone();
          w_actionStack.Children.Add(m_content as UIElement);
          m_text = string.Empty;
        }
        else
        {
          m_text += " + ";
        }

        m_text += Zalvazo.Helpers.Keyboard.UsageToName(action.Usage).ToUpper();
        m_content.DisplayContent = m_text;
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
      // Each call replaces m_content. Only the latest block is held here, and earlier ones stay in
      // the stack.
      if (action.Value == 1)
      {
        m_content = KeyDownArtist.Clone();
      }
      else
      {
        m_content = KeyUpArtist.Clone();
      }

      // The bar is bound to the action, so later time edits on the bar write back to Action.Time.
      ITimeArtist timeArtist = TimeArtist.Clone();
      timeArtist.Action = action;
      // The bar is added before its key block, which is the order TimeArtistUnderMouse relies on.
      w_actionStack.Children.Add(timeArtist as UIElement);
      w_actionStack.Children.Add(m_content as UIElement);

      m_content.DisplayContent = Zalvazo.Helpers.Keyboard.UsageToName(action.Usage).ToUpper();
      return true;
    }
  }
}
