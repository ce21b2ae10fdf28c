using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using BraveRia.Schema.SD;
using Zalvazo.WindowsHook;
using Zalvazo.Interfaces;
using Action = BraveRia.Schema.SD.Action;

namespace Zalvazo.ActionBlockEditor
{
    /// <summary>
    /// Interaction logic for ActionBlockEditor.xaml.
    /// </summary>
    public partial class ActionBlockEditor : UserControl
    {
        #region Constants & Statics

        //The number of units the mouse has to move in the X direction to register as a highlight.
        private const double DISTANCE_BEFORE_HIGHTLIGHT_START = 4.0;
        //The Type of the adorner used to record the last adorned element.
        private static readonly Type HighlightAdornerType = Type.GetType("Zalvazo.ActionBlockEditor.HighlightAdorner");

        /// <summary>
        /// The avaliable command packetization reasons.
        /// Each value reperesents a bit in a byte.
        /// </summary>
        public enum UnbalancedCommandType : uint
        {
            /// <summary>
            /// The values combine as bits, so PressesAndReleasesMissing equals PressesMissing |
            /// ReleasesMissing.
            /// </summary>
            CommandNotUnbalanced = 0x00,
            PressesMissing = 0x01,
            ReleasesMissing = 0x02,
            PressesAndReleasesMissing = 0x03
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires when the editor has been reset.
        /// </summary>
        public event EventHandler EditorReset;

        /// <summary>
        /// Fires when the unbalance command reason has changed. Check CommandUnbalancedReason for the reason.
        /// </summary>
        public event EventHandler UnbalancedCommandUpdated;

        /// <summary>
        /// Fires when the Editor starts recording mouse actions.
        /// </summary>
        public event EventHandler MouseRecordingStarted;

        /// <summary>
        /// Fires when the Editor stops recording mouse actions.
        /// </summary>
        public event EventHandler MouseRecordingStopped;

        /// <summary>
        /// Fires when the editor starts recording keyboard events.
        /// </summary>
        public event EventHandler KeyboardRecordingStarted;

        /// <summary>
        /// Fires when the editor stops recording keyboard events.
        /// </summary>
        public event EventHandler KeyboardRecordingStopped;

        /// <summary>
        /// Fires when the editor is usage is attempting to modify the time.
        /// </summary>
        public event EventHandler<TimeModificationEventArgs> TimeModificationRequested;

        public event EventHandler PlaybackTypeUpdated;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialise a new instance of the ActionBlockEditor class.
        /// </summary>
        public ActionBlockEditor()
        {
            InitializeComponent();

            // Attatch event handlers for the mouse and keyboard hooks.
            m_keyboardHook.HookInvoked += Event_KeyboardHook_HookInvoked;
            m_mouseHook.HookInvoked += Event_MouseHook_HookInvoked;

            this.w_mouseRecordImage.MouseEnter += Event_MouseRecordImage_MouseEnter;
            this.w_mouseRecordImage.MouseLeave += Event_MouseRecordImage_MouseLeave;

            // A single shot per restart. See ActionBlockUpdated for the restart that debounces
            // checks.
            m_unbalancedCommandTimer.AutoReset = false;
            m_unbalancedCommandTimer.Elapsed += Event_UnbalancedCommandTimer_Elapsed;
            // Copies the timer's constructor interval so that the default delay starts at 1000 ms.
            this.UnbalancedCommandDelay = m_unbalancedCommandTimer.Interval;

            w_actionStack.ScrollOwner = w_scrollViewer;
            this.Loaded += Event_ActionBlockEditor_Loaded;

            // Defualt to on.
            this.RecordTimings = true;
            this.AdvancedEditor = false;

            //Default to on.
            this.AutomatedKeyboardRecord = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the colour of the caret.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Caret Colour")]
        [System.ComponentModel.Description("The colour of the caret.")]
        public Brush CaretColour
        {
            get { return m_caretBrush; }
            set
            {
                m_caretBrush = value;
                if (m_caretAdorner != null)
                {
                    m_caretAdorner.Colour = m_caretBrush;
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether or not unbalanced commands should be checked for.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Unbalanced Command Events")]
        [System.ComponentModel.Description("Checks the command as it is being created and if an unmatched key (down/up) press is detected and " + 
            "event will be fired.")]
        public bool UnbalancedCommandEvents
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the amount of time, in milliseconds, the editor waits after an action is added to the editor
        /// before it checks the action for unbalanced commands.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Unbalanced Command Delay")]
        [System.ComponentModel.Description("The ammount of time after an action has been added the editor waits before checking that a command is unbalanced.")]
        public double UnbalancedCommandDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Advanced editors show the user key presses and releases with timings.
        /// A simple editor just shows key presses.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Advanced Editor")]
        [System.ComponentModel.Description("Advanced editors show the user key presses and releases with timings. A simple editor just shows key presses.")]
        public bool AdvancedEditor
        {
            get
            {
                return m_factory.ShowAsAdvanced;
            }
            set
            {
                // Rebuilding recreates every artist with the factory's new mode, so it runs only
                // on a real change.
                if (m_factory.ShowAsAdvanced == value)
                {
                    return;
                }

                m_factory.ShowAsAdvanced = value;
                RebuildEditor();
            }
        }

        /// <summary>
        /// Gets/Sets the colour of highlighted elements.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Highlight Colour")]
        [System.ComponentModel.Description("The colour overlay of a highlighted section.")]
        public Brush HighlightColour
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the iamge that is displayed for the mouse record area.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Mouse Record Image")]
        [System.ComponentModel.Description("An image to display in the mouse record area.")]
        public ImageSource MouseRecordImage
        {
            get
            {
                return this.w_mouseRecordImage.Source;
            }
            set
            {
                this.w_mouseRecordImage.Source = value;
                // The image's own size is applied, so a null value throws here.
                this.w_mouseRecordImage.Width = value.Width;
                this.w_mouseRecordImage.Height = value.Height;
            }
        }

        /// <summary>
        /// Gets whether or not timings are recorded.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Record Timings")]
        [System.ComponentModel.Description("When set to false the editor will not record any timing information.")]
        public bool RecordTimings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets whether or not the keyboard record mechanisim will start and stop based on if the
        /// cursor enters or leaves this control.
        /// </summary>
        [System.ComponentModel.Category("ActionBlock Editor")]
        [System.ComponentModel.DisplayName("Automated Keyboard Record")]
        [System.ComponentModel.Description("Automatically start and stop the keyboard record mechanisim when the mouse enters or leaves this " +
            "control. When set to false the keyboard record functions must be called before any keyboard input will be taken.")]
        public bool AutomatedKeyboardRecord
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the ScrollViewer that the action block resides in.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get
            {
                return w_scrollViewer;
            }
        }

        /// <summary>
        /// Gets/Sets the action block that is representing the actions in the editor.
        /// </summary>
        public ActionBlock ActionBlock
        {
            get
            {
                // Every read rebuilds the block from the current artists, so the returned block
                // reflects unsaved editor changes.
                BuildActionBlockFromTheActionStack(ref m_actionBlock);
                return m_actionBlock;
            }
            set
            {
                Reset();

                m_actionBlock = value;

                Action cloneAction;
                foreach (Event e in m_actionBlock)
                {
                    Action action = e as Action;
                    if (action != null)
                    {
                        // Each incoming action is copied, so edits in the editor do not touch the
                        // caller's block until the block is read back.
                        cloneAction = new Action(null);
                        action.CopyValues(cloneAction);
                        AddActionToEditor(cloneAction);
                    }
                }

                this.PlaybackType = m_actionBlock.PlaybackType;

                // Forces a check even if showing was already on. The setter returns early when the
                // value is unchanged.
                this.ShowUnbalancedCommands = true;
                CheckForUnbalancedCommand();

                // Set last so that the flag reads false after loading. Setting PlaybackType above
                // marks it true first.
                this.ActionBlockUpdated = false;
            }
        }

        /// <summary>
        /// Gets whether or not the currently displayed action block has been updated since it was 
        /// last set via the action block property.
        /// </summary>
        public bool ActionBlockUpdated
        {
            get
            {
                return s_actionBlockUpdated;
            }
            private set
            {
                s_actionBlockUpdated = value;

                // If unbalanced command events are turned on, set the timer running.
                if (this.UnbalancedCommandEvents)
                {
                    // Restarting an AutoReset=false timer on every update debounces the check. It
                    // runs once, UnbalancedCommandDelay ms after the last update. With the default
                    // of 1000 ms, keys added 300 ms apart are checked 1000 ms after the final key.
                    m_unbalancedCommandTimer.Interval = this.UnbalancedCommandDelay;
                    m_unbalancedCommandTimer.Start();
                }

                if (s_actionBlockUpdated)
                {
                    ApplyDeleteActionAdorner();
                }
            }
        }

        /// <summary>
        /// Gets whether or not the current command could be packetized.
        /// </summary>
        public bool IsCommandUnbalanced
        {
            get
            {
                // If there is no reason for it to be packetized, the command is not packetized.
                return CommandUnbalancedReason != UnbalancedCommandType.CommandNotUnbalanced;
            }
        }

        /// <summary>
        /// Gets the reason for the command being packetized. If the command is not packetized, CommandNotUnbalanced will be returned.
        /// </summary>
        public UnbalancedCommandType CommandUnbalancedReason
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets/Sets the adorner for unbalanced commands.
        /// </summary>
        public ISelfCreatingAdorner UnbalancedCommandAdorner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets whether or not unbalanced commands are shown.
        /// </summary>
        public bool ShowUnbalancedCommands
        {
            get
            {
                return s_showUnbalancedCommands;
            }
            set
            {
                if (s_showUnbalancedCommands == value)
                {
                    return;
                }

                s_showUnbalancedCommands = value;
                if (s_showUnbalancedCommands)
                {
                    CheckForUnbalancedCommand();
                }
                else
                {
                    RemoveUnbalancedCommandAdorners();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the adorner for deleting actions.
        /// </summary>
        public ISelfCreatingAdorner DeleteActionAdorner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the playback type of the action block.
        /// </summary>
        public ActionBlock.EnumPlaybackType PlaybackType
        {
            get
            {
                return s_playbackType;
            }
            set
            {
                s_playbackType = value;
                this.ActionBlockUpdated = true;
                if (PlaybackTypeUpdated != null)
                {
                    PlaybackTypeUpdated(this, null);
                }
            }
        }

        /// <summary>
        /// Gets the current element that is having the caret adorner applied to it.
        /// If you set it to another element the previous one will have its caret removed.
        /// </summary>
        private UIElement CaretAdornedElement
        {
            get
            {
                return s_adornedElement;
            }
            set
            {
                // The previous adorner is taken off before the field changes, because
                // RemoveAdorner reads CaretAdornedElement.
                if (s_adornedElement != null)
                {
                    // Remove old caret
                    m_caretAdorner.StopBlink();
                    RemoveAdorner(CaretAdornedElement, m_caretAdorner.GetType());
                    m_caretAdorner = null;
                }

                s_adornedElement = value;

                if (s_adornedElement == null)
                {
                    return;
                }

                // Add new caret
                m_caretAdorner = new CaretAdorner(s_adornedElement);
                m_caretAdorner.Colour = m_caretBrush;

                // An element with no adorner layer, such as one not yet in the visual tree, cannot
                // show a caret, so the field is cleared again.
                if (AddAdorner(s_adornedElement, m_caretAdorner))
                {
                    // The caret blinks only while a hook is recording.
                    if (m_keyboardHook.IsInstalled || m_mouseHook.IsInstalled)
                    {
                        m_caretAdorner.StartBlink();
                    }
                }
                else
                {
                    s_adornedElement = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Applies the updated localization strings to the control and its children.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            // Apply the localization strings to the mouse record image and the editor as a whole.
            w_mouseRecordImage.ToolTip = Pr0fileEditorForms.Localize.MouseRecordImage_ToolTip;
            this.ToolTip = Pr0fileEditorForms.Localize.ActionBlockEditor_ToolTip;

            // Store the tool tips for the artists.
            m_timeArtistToolTip = Pr0fileEditorForms.Localize.TimeArtist_ToolTip;
            m_contentArtistToolTip = Pr0fileEditorForms.Localize.ContentArtist_ToolTip;

            // Apply the localization srings to the children.
            foreach (var item in w_actionStack.Children)
            {
                if (item is IActionArtist)
                {
                    SetActionToolTips(item as IActionArtist);
                }
            }
        }

        /// <summary>
        /// Clears all actions from the editor.
        /// </summary>
        public void Reset()
        {
            m_factory.Reset();

            w_actionStack.Children.Clear();
            this.ActionBlockUpdated = true;
            this.CaretAdornedElement = null;

            CheckForUnbalancedCommand();

            if (EditorReset != null)
            {
                EditorReset(this, null);
            }
        }

        /// <summary>
        /// Adds a new action artist as a factory. If an action is added that the factory knows nothing about the
        /// artist used will be the one added by this function.
        /// </summary>
        /// <param name="artist"></param>
        public void AddActionArtist(IActionArtist artist)
        {
            m_factory.AddActionArtist(artist);
        }

        /// <summary>
        /// Sets the specified time on all actions in the editor.
        /// </summary>
        /// <param name="time">The time to set.</param>
        public void SetActionTime(uint time)
        {
            // Update all actions in the editor
            foreach (UserControl item in w_actionStack.Children)
            {
                if (item is IActionArtist)
                {
                    (item as IActionArtist).SetActionTime(time);
                }
            }

            this.ActionBlockUpdated = true;
        }

        /// <summary>
        /// Sets the specified time on the action that was being edited when the follow params were generated.
        /// </summary>
        /// <param name="time">The time to set.</param>
        /// <param name="args">
        /// The event args of the time modification. This determines which action is to be edited with this time.
        /// </param>
        public void SetActionTime(uint time, TimeModificationEventArgs args)
        {
            args.TimeArtist.Milliseconds = time;
            this.ActionBlockUpdated = true;
        }

        /// <summary>
        /// Sets up a keyboard hook record environment.
        /// </summary>
        public void StartKeyboardRecord()
        {
            // The lock guards install and uninstall against reentry, but hook callbacks do not
            // take it.
            lock (m_keyboardHook)
            {
                if (m_keyboardHook.IsInstalled)
                {
                    return;
                }

                if (this.CaretAdornedElement == null)
                {
                    if (w_actionStack.Children.Count > 0)
                    {
                        this.CaretAdornedElement = w_actionStack.Children[w_actionStack.Children.Count - 1];
                        // Reaching here relies on the setter having created m_caretAdorner. That
                        // happens only when the element has an adorner layer.
                        m_caretAdorner.Position = CaretAdorner.RenderPosition.Right;
                    }
                    else
                    {
                        this.CaretAdornedElement = this;
                    }
                }

                if (m_caretAdorner != null)
                {
                    m_caretAdorner.StartBlink();
                }

                m_keyboardHook.Install();
                if (KeyboardRecordingStarted != null)
                {
                    KeyboardRecordingStarted(this, null);
                }
            }
        }

        /// <summary>
        /// Tears down an existing keyboard hook record environment.
        /// </summary>
        public void StopKeyboardRecord()
        {
            lock (m_keyboardHook)
            {
                if (!m_keyboardHook.IsInstalled)
                {
                    return;
                }

                if (m_caretAdorner != null)
                {
                    m_caretAdorner.StopBlink();
                }

                m_keyboardHook.Uninstall();
                // The stopwatch is reset so that the first action of the next recording session is
                // given time 0 instead of the idle gap.
                m_timer.Reset();

                if (KeyboardRecordingStopped != null)
                {
                    KeyboardRecordingStopped(this, null);
                }
            }
        }

        #region Overrides

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);

            // Time editing by right click is available only in the advanced editor and when no
            // selection exists.
            if (!this.AdvancedEditor)
            {
                return;
            }

            if (w_actionStack.Children.Count == 0)
            {
                return;
            }

            if (m_highlightedControls.Count > 0)
            {
                return;
            }

            foreach (UserControl uc in w_actionStack.Children)
            {
                if (uc.IsMouseOver && uc is IActionArtist)
                {
                    ITimeArtist timeArtist = (uc as IActionArtist).TimeArtistUnderMouse;
                    if (timeArtist != null)
                    {
                        if (TimeModificationRequested != null)
                        {
                            TimeModificationRequested(this, new TimeModificationEventArgs(timeArtist));
                        }
                    }
                    else
                    {
                        // A click on an artist's non-time area is consumed.
                        e.Handled = true;
                    }

                    break;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            RemoveHighlights();

            if (m_deleteActionAdorner != null)
            {
                // A delete happens only if the press and the release both land on the delete
                // adorner. Dragging off it cancels.
                m_startDelete = m_deleteActionAdorner.IsMouseOver;
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (w_actionStack.Children.Count == 0)
            {
                return;
            }

            if (m_highlightedControls.Count > 0)
            {
                return;
            }

            // If we have started a delete action and the user has not cancelled it, delete the action.
            if (m_startDelete && m_deleteActionAdorner != null && m_deleteActionAdorner.IsMouseOver)
            {
                RemoveArtists(new UIElement[] { m_deleteActionAdorner.AdornedElement });
                RemoveDeleteActionAdorner();
            }

            foreach (UserControl uc in w_actionStack.Children)
            {
                if (uc.IsMouseOver && uc is IActionArtist)
                {
                    UserControl element = (uc as IActionArtist).ElementUnderMouse;
                    if (element != null)
                    {
                        if (element is ITimeArtist)
                        {
                            if (TimeModificationRequested != null)
                            {
                                TimeModificationRequested(this, new TimeModificationEventArgs(element as ITimeArtist));
                            }
                        }
                        else if (element is IContentArtist)
                        {
                            // Place the new caret in the appropriate position
                            this.CaretAdornedElement = uc;
                            Point mousePosition = System.Windows.Input.Mouse.GetPosition(element);
                            // A click on the right half of the content puts the caret after it.
                            // Otherwise the new caret's default position applies.
                            if (mousePosition.X > element.ActualWidth / 2)
                            {
                                m_caretAdorner.Position = CaretAdorner.RenderPosition.Right;
                            }
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }

                    // Break at this point because the artist under the
                    // mouse has been found.
                    break;
                }
            }

            // If the adorner wasnt applied and the mouse is in the control but not in the record area,
            // apply the caret to the last element.
            if (!e.Handled && !w_mouseRecordImage.IsMouseOver && this.IsMouseDirectlyOver)
            {
                this.CaretAdornedElement = w_actionStack.Children[w_actionStack.Children.Count - 1];
                m_caretAdorner.Position = CaretAdorner.RenderPosition.Right;

                // Set this to handled so that no other processing takes place.
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point mousePosition = System.Windows.Input.Mouse.GetPosition(this);
            // WPF can raise MouseMove without movement, for example on layout changes. Such moves
            // are ignored.
            if (mousePosition == m_lastMousePointerPosition)
            {
                return;
            }

            // Update the last position.
            m_lastMousePointerPosition = mousePosition;

            ApplyDeleteActionAdorner();

            if (m_selectionIsFinished)
            {
                return;
            }

            // Check for a left mouse button drag
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Don't perform a highlight if we are actually over the action stack.
            if (w_actionStack.IsMouseDirectlyOver)
            {
                return;
            }

            // Activate highlighting areas only when the mouse has been dragged a certain amount.
            if (!m_highlighting)
            {
                // The first move with the button down only records the start point.
                if (!m_mouseMoveStartPoint.HasValue)
                {
                    m_mouseMoveStartPoint = e.GetPosition(this);
                    return;
                }
                else
                {
                    Point position = e.GetPosition(this);
                    // Only horizontal movement counts. A drag must move more than 4 units in X
                    // from where it started before highlighting begins.
                    double distance = m_mouseMoveStartPoint.Value.X - position.X;
                    if (distance < 0.0)
                    {
                        distance *= -1.0;
                    }

                    if (distance > DISTANCE_BEFORE_HIGHTLIGHT_START)
                    {
                        m_highlighting = true;
                        m_mouseMoveStartPoint = null;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Check all actions for the one under the cursor.
            foreach (UserControl uc in w_actionStack.Children)
            {
                // Re-entering the last control does nothing. Moving onto an already highlighted
                // control un-highlights the previous one, which lets a drag shrink the selection
                // when it turns back.
                if (uc.IsMouseOver && m_lastUserControlUnderMouse != uc)
                {
                    if (!m_highlightedControls.Contains(uc))
                    {
                        AddAdorner(uc, new HighlightAdorner(uc) { Colour = HighlightColour, IsHitTestVisible = false});
                        m_highlightedControls.Add(uc);

                        // A selection and a caret are exclusive.
                        CaretAdornedElement = null;
                    }
                    else if (m_lastUserControlUnderMouse != null)
                    {
                        RemoveAdorner(m_lastUserControlUnderMouse, HighlightAdornerType);
                        m_highlightedControls.Remove(m_lastUserControlUnderMouse);
                    }

                    m_lastUserControlUnderMouse = uc;
                    break;
                }
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (AutomatedKeyboardRecord)
            {
                StartKeyboardRecord();
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (AutomatedKeyboardRecord)
            {
                StopKeyboardRecord();
            }

            // Get rid of any delete adorner.
            RemoveDeleteActionAdorner();

            // Leaving the control ends the drag selection until the next left press resets it in
            // RemoveHighlights.
            m_selectionIsFinished = true;
        }

        #endregion

        #region Private Methods

        #region Adorner Handling

        /// <summary>
        /// Removes all unbalanced command adorners.
        /// </summary>
        private void RemoveUnbalancedCommandAdorners()
        {
            if (this.UnbalancedCommandAdorner == null)
            {
                return;
            }

            Type adornerType = this.UnbalancedCommandAdorner.GetType();
            foreach (UserControl item in w_actionStack.Children)
            {
                RemoveAdorner(item, adornerType);
            }
        }

        /// <summary>
        /// Rebuilds the entire editor.
        /// </summary>
        private void RebuildEditor()
        {
            // The actions are captured before Reset, which clears the stack and the factory.
            List<Action> editorActions = GetActionList();
            Reset();
            for (int i = 0; i < editorActions.Count; i++)
            {
                this.AddActionToEditor(editorActions[i]);
            }

            CheckForUnbalancedCommand();
        }

        /// <summary>
        /// Checks for the presence, creation and addition of the deletion action adorner.
        /// </summary>
        private void ApplyDeleteActionAdorner()
        {
            bool applyAdorner = false;
            foreach (UserControl uc in w_actionStack.Children)
            {
                if (uc.IsMouseOver)
                {
                    // The old delete adorner is removed only when the mouse moved to another
                    // artist. On the same artist a new adorner is added on each call.
                    if (m_deleteActionAdorner != null && uc != m_deleteActionAdorner.AdornedElement)
                    {
                        RemoveDeleteActionAdorner();
                    }
                    m_deleteActionAdorner = DeleteActionAdorner.CreateNewAdorner(uc);
                    AddAdorner(uc, m_deleteActionAdorner);
                    applyAdorner = true;
                    break;
                }
            }

            // The adorner is kept while the mouse is over it, even though it is outside the
            // artist, so that it stays clickable.
            if (!applyAdorner && m_deleteActionAdorner != null && !m_deleteActionAdorner.IsMouseOver)
            {
                RemoveDeleteActionAdorner();
            }
        }

        /// <summary>
        /// Removes the deletion adorner if it is present.
        /// </summary>
        private void RemoveDeleteActionAdorner()
        {
            if (m_deleteActionAdorner == null)
            {
                return;
            }

            RemoveAdorner(m_deleteActionAdorner.AdornedElement, DeleteActionAdorner.GetType());
            m_deleteActionAdorner = null;
        }

        #endregion

        /// <summary>
        /// Returns a list of all actions currently held in the editor.
        /// </summary>
        /// <returns>A generic list of actions.</returns>
        private List<Action> GetActionList()
        {
            IActionArtist actionArtist;
            List<Action> actionList = new List<Action>();

            foreach (UserControl uc in w_actionStack.Children)
            {
                if (uc is IActionArtist)
                {
                    actionArtist = uc as IActionArtist;
                    for (int i = 0; i < actionArtist.Actions.Length; i++)
                    {
                        actionList.Add(actionArtist.Actions[i]);
                    }
                }
            }

            return actionList;
        }

        /// <summary>
        /// Starts recording mosue input.
        /// </summary>
        private void StartMouseRecord()
        {
            m_mouseHook.Install();
            if (MouseRecordingStarted != null)
            {
                MouseRecordingStarted(this, null);
            }
        }

        /// <summary>
        /// Stops recording mouse input.
        /// </summary>
        private void StopMouseRecord()
        {
            m_mouseHook.Uninstall();
            // The keyboard and mouse share one stopwatch, so stopping either recorder resets
            // timing for both.
            m_timer.Reset();

            if (MouseRecordingStopped != null)
            {
                MouseRecordingStopped(this, null);
            }
        }

        /// <summary>
        /// Adds the specified adorner to the element if the element has an adorner layer.
        /// </summary>
        /// <param name="element">The element to add the adorner to.</param>
        /// <param name="adorner">The adorner to add.</param>
        /// <returns>True if the adorner was added.</returns>
        private bool AddAdorner(UIElement element, Adorner adorner)
        {
            bool success = false;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer != null)
            {
                layer.Add(adorner);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Checks whether the element holds an adorner of the specified type.
        /// </summary>
        /// <returns>True if the element contains an adorner of the specified type.</returns>
        private bool ElementContainsAdorner(UIElement element, Type adornerType)
        {
            bool hasAdorner = false;
            if (element == null)
            {
                return hasAdorner;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return hasAdorner;
            }

            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
            {
                return hasAdorner;
            }

            foreach (Adorner a in adorners)
            {
                if (a.GetType() == adornerType)
                {
                    hasAdorner = true;
                    break;
                }
            }

            return hasAdorner;
        }

        /// <summary>
        /// Removes an adorner from the specified element of the specified type (if exact tpye has been set).
        /// </summary>
        /// <param name="element">The element which contains the adorner.</param>
        /// <param name="adornerType">The type of adorner to remove. If type is null any adorner will be removed.</param>
        private void RemoveAdorner(UIElement element, Type adornerType)
        {
            if (element == null)
            {
                return;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return;
            }

            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
            {
                return;
            }

            foreach (Adorner a in adorners)
            {
                // A null type removes every adorner on the element. Type matching is exact, so
                // subclasses are not matched.
                if (adornerType == null || a.GetType() == adornerType)
                {
                    layer.Remove(a);
                }
            }
        }

        private Adorner GetAdorner(UIElement element, Type adornerType)
        {
            Adorner adorner = null;
            if (element == null)
            {
                return adorner;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return adorner;
            }

            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
            {
                return adorner;
            }

            foreach (Adorner a in adorners)
            {
                if (adornerType == null || a.GetType() == adornerType)
                {
                    adorner = a;
                    break;
                }
            }

            return adorner;
        }

        /// <summary>
        /// Removes all currently held highlights.
        /// </summary>
        private void RemoveHighlights()
        {
            // Remove all of the old highlighted controls.
            foreach (UserControl uc in m_highlightedControls)
            {
                RemoveAdorner(uc, HighlightAdornerType);
            }
            m_highlightedControls.Clear();

            // Reset some state vars.
            m_selectionIsFinished = false;
            m_lastUserControlUnderMouse = null;
            m_highlighting = false;
        }

        /// <summary>
        /// Adds an instance of a class derived from the IActionArtist interface to the editor for representation.
        /// </summary>
        /// <param name="action">The action the action arist will represent.</param>
        private void AddActionToEditor(Action action)
        {
            if (action == null)
            {
                return;
            }

            if (m_factory == null)
            {
                return;
            }

            if (w_actionStack == null)
            {
                return;
            }

            IActionArtist actionArtist = m_factory.AddAction(action);
            int index = -1;

            if (actionArtist != null)
            {
                FrameworkElement element = actionArtist as FrameworkElement;
                UserControl control = null;
                control = actionArtist as UserControl;

                // Set the tool tips for the new artist.
                SetActionToolTips(actionArtist);

                // If the caret is current displayed (this is not a new action block) and the actual action
                // artist control is in the action artist stack:
                // Position the new element after the current caret positions element.
                // NOTE In this situation the this pointer is implying that there are no elements in the action block.
                // NOTE If the caret is the right hand side of the element on which it was on when the new action
                // artist element is added, it will be added afterwards instead instead. This allows for programmitcally
                // adding action artists directly after another action artist without specifying a caret position.
                if (this.CaretAdornedElement != null && this.CaretAdornedElement != this)
                {
                    // The caret element may be an artist. Inserting at its index puts the new
                    // artist before it. A right-hand caret moves the insert one place later, and
                    // past the end it becomes an append (-1).
                    index = w_actionStack.Children.IndexOf(this.CaretAdornedElement);

                    if (m_caretAdorner != null && m_caretAdorner.Position == CaretAdorner.RenderPosition.Right)
                    {
                        ++index;
                        if (index >= w_actionStack.Children.Count)
                        {
                            index = -1;
                        }
                    }
                }

                if (index == -1)
                {
                    w_actionStack.Children.Add(control != null ? control : element);
                }
                else
                {
                    w_actionStack.Children.Insert(index, control != null ? control : element);
                }

                // The caret always moves to the right of the artist just added, so the next
                // recorded action follows it.
                this.CaretAdornedElement = control != null ? control : element;
                if (m_caretAdorner != null)
                {
                    m_caretAdorner.Position = CaretAdorner.RenderPosition.Right;
                }

                ScrollElementInToView(element);
                this.ActionBlockUpdated = true;
            }
        }

        /// <summary>
        /// Remove the specified artists (if they exist) from the action stack and recalculates the
        /// position of the caret.
        /// </summary>
        /// <param name="artists">A generic list of artists to remove.</param>
        private void RemoveArtists(UIElement[] artists)
        {
            // We need to work out what the caret will represent when we have deleted all the actions.
            // It will either be placed at the end or at the index of the lowest element of all the elements deleted.
            // If the index of the lowest element of all the elements we are deleting out of hand, it will be placed at the end.
            int index = int.MaxValue;
            int testIndex = 0;

            // Check the element is not null and delete it.
            foreach (var element in artists)
            {
                // Clear the caret in case it is currently over one of the 
                // elements we are deleting.
                if (this.CaretAdornedElement == element)
                {
                    this.CaretAdornedElement = null;
                }

                // if the element index is smaller than the current smallest index
                // set it to the lowest value we have seen so far.
                testIndex = w_actionStack.Children.IndexOf(element);
                if (index > testIndex)
                {
                    index = testIndex;
                }

                w_actionStack.Children.Remove(element);
            }

            // If the index of the caret is still not clear, work it out.
            if (this.CaretAdornedElement == null)
            {
                // When the lowest removed index is now past the end, the caret goes on the control
                // itself, which marks an empty or end position.
                if (w_actionStack.Children.Count <= index)
                {
                    this.CaretAdornedElement = this;
                }
                else
                {
                    // The element that slid into the lowest removed slot takes the caret.
                    this.CaretAdornedElement = w_actionStack.Children[index];
                }
            }

            // Make sure the Action block is updated
            this.ActionBlockUpdated = true;
        }

        /// <summary>
        /// Removes all highlighted artists from the action stack.
        /// </summary>
        private void RemoveHighlightedArtists()
        {
            if (m_highlightedControls.Count == 0)
            {
                return;
            }

            RemoveArtists(m_highlightedControls.ToArray());
            RemoveHighlights();
        }

        /// <summary>
        /// Scrolls the specified element in to view if it is not already in view.
        /// </summary>
        private void ScrollElementInToView(FrameworkElement element)
        {
            int elementIndex = w_actionStack.Children.IndexOf(element);
            double distance = 0.0;
            FrameworkElement prevElement = null;
            for (int i = 0; i < elementIndex; i++)
            {
                prevElement = w_actionStack.Children[i] as FrameworkElement;
                distance += prevElement.ActualWidth;
            }

            double viewDistance = distance - w_actionStack.ScrollOwner.ContentHorizontalOffset;
            // The left edge of the element is compared with the viewport. If it is past the
            // viewport it scrolls to the end of the previous element. For index 0 nothing is
            // summed, so the left edge is 0.
            if (viewDistance > w_actionStack.ScrollOwner.ViewportWidth)
            {
                w_actionStack.ScrollOwner.ScrollToHorizontalOffset(distance + prevElement.ActualWidth);
            }
            else if (viewDistance < 0.0)
            {
                w_actionStack.ScrollOwner.ScrollToHorizontalOffset(distance);
            }
        }

        /// <summary>
        /// Rebuilds the ActionBlock object located in the actionblock property.
        /// </summary>
        private void BuildActionBlockFromTheActionStack(ref ActionBlock actionBlock)
        {
            List<Action> actions = GetActionList();
            // Detaching child 0 is assumed to remove it from the block. The loop relies on
            // NChildren shrinking, otherwise it never ends.
            while (actionBlock.NChildren > 0)
            {
                var oldChild = actionBlock.GetChild(0);
                oldChild.Parent = null;
                oldChild.Save = false;
            }

            // The Action objects from the artists are re-parented straight into the block, so the
            // block shares instances with the editor.
            foreach (Action a in actions)
            {
                a.Parent = actionBlock;
                a.Save = true;
            }

            actionBlock.PlaybackType = this.PlaybackType;
            actionBlock.Save = true;
        }

        /// <summary>
        /// Gets the required timing for the current key press.
        /// </summary>
        /// <returns>An unsigned, 32 bit, integer.</returns>
        uint GetTime()
        {
            uint time = 0;
            // Simple editors and disabled timing both record every action with time 0, and the
            // stopwatch is not started.
            if (!this.AdvancedEditor)
            {
                return time;
            }

            if (!this.RecordTimings)
            {
                return time;
            }

            if (!m_timer.IsRunning)
            {
                m_timer.Start();
            }
            else
            {
                // The time stored on an action is the gap since the previous recorded action. The
                // first action after the stopwatch is reset gets 0. Example: keys at 0, 120 and
                // 250 ms give the times 0, 120 and 130.
                time = (uint)m_timer.ElapsedMilliseconds;
                m_timer.Reset();
                m_timer.Start();
            }

            return time;
        }

        /// <summary>
        /// Sets the tool tips for the specified artist using a set of formatted tool tips.
        /// </summary>
        /// <param name="actionArtist">The artist to assign the tool tips to.</param>
        private void SetActionToolTips(IActionArtist actionArtist)
        {
            if (actionArtist == null)
            {
                return;
            }

            bool enabled = ToolTipService.GetIsEnabled(this);
            foreach (FrameworkElement fe in actionArtist.Children)
            {
                if (fe is ITimeArtist)
                {
                    fe.ToolTip = m_timeArtistToolTip;
                }
                // The content tooltip is applied only in advanced mode. Every child copies the
                // control's tooltip enabled state.
                if (fe is IContentArtist && this.AdvancedEditor)
                {
                    fe.ToolTip = m_contentArtistToolTip;
                }

                ToolTipService.SetIsEnabled(fe, enabled);
            }
        }

        /// <summary>
        /// Checks the st of actions in the editor for any unbalanced commands.
        /// </summary>
        private void CheckForUnbalancedCommand()
        {
            // When unbalanced commands are hidden, the check is skipped entirely and
            // CommandUnbalancedReason keeps its last value.
            if (!this.ShowUnbalancedCommands)
            {
                return;
            }

            IActionArtist actionArtist;
            Dictionary<Action, IActionArtist> unbalancedActions = new Dictionary<Action, IActionArtist>();

            // Store the old value for comparison later
            UnbalancedCommandType currentType = CommandUnbalancedReason;

            // By default, the command is not packetized.
            CommandUnbalancedReason = UnbalancedCommandType.CommandNotUnbalanced;
            // Old markers are cleared before the scan so that an artist balanced by a later edit
            // loses its marker.
            RemoveUnbalancedCommandAdorners();
            foreach (UserControl uc in w_actionStack.Children)
            {
                if (uc is IActionArtist)
                {
                    actionArtist = uc as IActionArtist;
                    for (int i = 0; i < actionArtist.Actions.Length; i++)
                    {
                        var action = actionArtist.Actions[i];
                        // Only key and mouse page actions are paired. Wheel actions use the
                        // Generic_Desktop page and are never counted as unbalanced.
                        if (action.Page == (uint)Event.EnumPageType.Key || action.Page == (uint)Event.EnumPageType.Mouse)
                        {
                            if (action.Value == (uint)Event.EnumValue.KeyUp)
                            {
                                bool needsAdd = false;
                                // Iterates over a copy of the keys because matching entries are
                                // removed from the dictionary inside the loop.
                                foreach (var bAction in unbalancedActions.Keys.ToArray())
                                {
                                    if (bAction.Page == action.Page && bAction.Usage == action.Usage &&
                                        bAction.Value == (uint)Event.EnumValue.KeyDown)
                                    {
                                        needsAdd = true;
                                        unbalancedActions.Remove(bAction);
                                    }
                                }

                                if (needsAdd)
                                {
                                    continue;
                                }
                            }

                            // A KeyDown, or a KeyUp that found no earlier KeyDown with the same
                            // page and usage, stays in the set. Keys are Action instances, so two
                            // identical actions are separate entries. Example: Down A, Down A, Up
                            // A leaves nothing, because one KeyUp removes every pending KeyDown
                            // for that key.
                            unbalancedActions.Add(action, actionArtist);
                        }
                    }
                }
            }

            if (UnbalancedCommandAdorner != null)
            {
                // One artist can hold several unbalanced actions. It gets only one adorner.
                List<IActionArtist> usedArtists = new List<IActionArtist>();
                foreach (var artist in unbalancedActions.Values)
                {
                    if (!usedArtists.Contains(artist))
                    {
                        usedArtists.Add(artist);
                        AddAdorner(artist as UIElement, UnbalancedCommandAdorner.CreateNewAdorner(artist as UIElement));
                    }
                }
            }

            // Now we have gone through all the actions in our editor, we need to work out the 
            // reason for packetization if there was any.
            int pressesMissingCount = 0;
            int releasesMissingCount = 0;
            foreach (Action a in unbalancedActions.Keys)
            {
                if (a.Value == (uint)Event.EnumValue.KeyDown)
                {
                    pressesMissingCount++;
                }

                if (a.Value == (uint)Event.EnumValue.KeyUp)
                {
                    releasesMissingCount++;
                }
            }

            // A leftover KeyDown means its release is missing and a leftover KeyUp means its press
            // is missing. So KeyDown counts map to ReleasesMissing and KeyUp counts map to
            // PressesMissing. With neither, the reason stays CommandNotUnbalanced.
            if (pressesMissingCount > 0 && releasesMissingCount > 0)
            {
                CommandUnbalancedReason = UnbalancedCommandType.PressesAndReleasesMissing;
            }
            else if (pressesMissingCount == 0 && releasesMissingCount > 0)
            {
                CommandUnbalancedReason = UnbalancedCommandType.PressesMissing;
            }
            else if (pressesMissingCount > 0 && releasesMissingCount == 0)
            {
                CommandUnbalancedReason = UnbalancedCommandType.ReleasesMissing;
            }

            // If the values are not the same fire the event indicating that the 
            // value of the bool that indicates whether or not the command is packetized has changed.
            if (currentType != CommandUnbalancedReason && UnbalancedCommandUpdated != null)
            {
                UnbalancedCommandUpdated(this, null);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Starts mouse recording when the mouse enters the mouse record image.
        /// </summary>
        private void Event_MouseRecordImage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            StartMouseRecord();
        }

        /// <summary>
        /// Stops mouse recording when the mouse leaves the mouse record image.
        /// </summary>
        private void Event_MouseRecordImage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            StopMouseRecord();
        }

        /// <summary>
        /// Fires when a mouse hook event is invoked.
        /// </summary>
        private void Event_MouseHook_HookInvoked(object sender, HookEventArgs e)
        {
            MouseHookStructLowLevel mouseHookStruct = MouseHookStructLowLevel.MarshalFromHookEventArgs(e);
            uint usage = 0;
            uint page = 0;
            uint value = 0;

            // Button-up messages leave value at 0. That 0 is treated as the KeyUp value only on
            // the assumption that EnumValue.KeyUp is 0. Unlisted messages, such as moves, leave
            // usage at 0 and are dropped.
            switch ((uint)e.wParam)
            {
                case (uint)MouseHookCallbackEvent.WM_LBUTTONDOWN:
                    usage = (uint)Event.EnumMouseButton.Button1;
                    page = (uint)Event.EnumPageType.Mouse;
                    value = (uint)Event.EnumValue.KeyDown;
                    break;
                case (uint)MouseHookCallbackEvent.WM_LBUTTONUP:
                    usage = (uint)Event.EnumMouseButton.Button1;
                    page = (uint)Event.EnumPageType.Mouse;
                    break;
                case (uint)MouseHookCallbackEvent.WM_RBUTTONDOWN:
                    usage = (uint)Event.EnumMouseButton.Button2;
                    page = (uint)Event.EnumPageType.Mouse;
                    value = (uint)Event.EnumValue.KeyDown;
                    break;
                case (uint)MouseHookCallbackEvent.WM_RBUTTONUP:
                    usage = (uint)Event.EnumMouseButton.Button2;
                    page = (uint)Event.EnumPageType.Mouse;
                    break;
                case (uint)MouseHookCallbackEvent.WM_MBUTTONDOWN:
                    usage = (uint)Event.EnumMouseButton.Button3;
                    page = (uint)Event.EnumPageType.Mouse;
                    value = (uint)Event.EnumValue.KeyDown;
                    break;
                case (uint)MouseHookCallbackEvent.WM_MBUTTONUP:
                    usage = (uint)Event.EnumMouseButton.Button3;
                    page = (uint)Event.EnumPageType.Mouse;
                    break;
                case (uint)MouseHookCallbackEvent.WM_XBUTTONDOWN:
                    usage = MouseHookStructLowLevel.GetXButton(mouseHookStruct.mouseData);
                    page = (uint)Event.EnumPageType.Mouse;
                    value = (uint)Event.EnumValue.KeyDown;
                    break;
                case (uint)MouseHookCallbackEvent.WM_XBUTTONUP:
                    usage = MouseHookStructLowLevel.GetXButton(mouseHookStruct.mouseData);
                    page = (uint)Event.EnumPageType.Mouse;
                    break;
                case (uint)MouseHookCallbackEvent.MouseWheel:
                    usage = (uint)Event.EnumMouseButton.Wheel;
                    page = (uint)Event.EnumPageType.Generic_Desktop;
                    value = MouseHookStructLowLevel.GetScrollValue(mouseHookStruct.mouseData);
                    break;
            }

            // An XButton that GetXButton maps to 0 produces no action.
            if (usage != 0)
            {
                Action mouseActionAdded = new Action(null);
                mouseActionAdded.DeviceType = Event.EnumDeviceType.DevMouse;
                mouseActionAdded.Page = (uint)page;
                mouseActionAdded.Usage = (uint)usage;
                mouseActionAdded.Value = (uint)value;
                mouseActionAdded.Time = GetTime();

                if (mouseActionAdded.Usage > 0)
                {
                    this.AddActionToEditor(mouseActionAdded);
                }
            }
        }

        /// <summary>
        /// Fires when a keyboard hook event is invoked.
        /// </summary>
        private void Event_KeyboardHook_HookInvoked(object sender, HookEventArgs e)
        {
            // Marks every keyboard hook event as handled while recording.
            e.Handled = true;

            KbDllHookStruct kbllHookStruct = KbDllHookStruct.MarshalFromHookEventArgs(e);
            // Ignores an event whose pressed state and scan code match the previous one. This
            // drops auto-repeat KeyDowns from a held key, but it also drops a genuine second press
            // of the same key if no other key event came in between.
            if (kbllHookStruct.KeyPressed == m_lastKeyboardevent.KeyPressed &&
                kbllHookStruct.ScanCode == m_lastKeyboardevent.ScanCode)
            {
                return;
            }

            m_lastKeyboardevent = kbllHookStruct;

            uint usage = Zalvazo.Helpers.Keyboard.ScanCodeToUsage(kbllHookStruct.ScanCode);
            // While a selection exists, Delete deletes the selection on release and is not
            // recorded. Its press is also swallowed. Any other key replaces the selection with the
            // newly recorded key.
            if (m_highlightedControls.Count > 0)
            {
                if (usage == (uint)VKHookCodes.VK_DELETE || usage == (uint)VKHookCodes.VK_DEL)
                {
                    if (!kbllHookStruct.KeyPressed)
                    {
                        this.RemoveHighlightedArtists();
                    }
                    return;
                }
                else
                {
                    RemoveHighlightedArtists();
                }
            }

            Action newAction = new Action(null);
            newAction.DeviceType = Event.EnumDeviceType.DevKeyboard;
            newAction.Page = (uint)Event.EnumPageType.Key;
            newAction.Usage = usage;
            newAction.Value = kbllHookStruct.KeyPressed ? (uint)Event.EnumValue.KeyDown : (uint)Event.EnumValue.KeyUp;
            newAction.Time = GetTime();

            if (newAction.Usage > 0)
            {
                this.AddActionToEditor(newAction);
            }
        }

        /// <summary>
        /// Runs the CheckForUnbalancedCommands method on the thread that setup the control.
        /// </summary>
        private void Event_UnbalancedCommandTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a worker thread, but the check reads and
            // adorns WPF elements. So it is marshalled to the thread that owns the control.
            m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegateNoArgs(CheckForUnbalancedCommand));
        }

        /// <summary>
        /// Fires when the action block editor is loaded.
        /// </summary>
        private void Event_ActionBlockEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Check for any unbalanced command, as the prettyActionBlock object will often
            // have actions set in it before the control is loaded.
            CheckForUnbalancedCommand();
        }

        #endregion

        #endregion

        #region Member Variables

        //Adorners.
        private UIElement s_adornedElement;
        private bool s_actionBlockUpdated;

        //Caret information
        private CaretAdorner m_caretAdorner;
        private Adorner m_deleteActionAdorner;
        private Point m_lastMousePointerPosition;
        private Brush m_caretBrush;

        private ActionBlock.EnumPlaybackType s_playbackType = ActionBlock.EnumPlaybackType.PlayMacro;
        private ActionBlock m_actionBlock = null;

        private List<UserControl> m_highlightedControls = new List<UserControl>();
        private bool s_showUnbalancedCommands = true;
        private Stopwatch m_timer = new Stopwatch();

        //Dynamic action management.
        private ActionArtistFactory m_factory = new ActionArtistFactory();

        //Hooks.
        private Hook m_keyboardHook = new Hook(HookType.KeyboardLowLevel, HookScope.Global);
        private Hook m_mouseHook = new Hook(HookType.MouseLowLevel, HookScope.Global);

        //State Variables.
        private UserControl m_lastUserControlUnderMouse;
        private KbDllHookStruct m_lastKeyboardevent;
        private bool m_startDelete = false;
        private bool m_selectionIsFinished = false;

        private string m_timeArtistToolTip;
        private string m_contentArtistToolTip;

        /// <summary>
        /// Timer for unbalanced commands. The timer is restarted each time the action block
        /// is updated, so the command is checked after the last action is added.
        /// </summary>
        private System.Timers.Timer m_unbalancedCommandTimer = new System.Timers.Timer(1000);
        private Zalvazo.Helpers.Threading m_threadHelper = new Helpers.Threading();

        private Nullable<Point> m_mouseMoveStartPoint;

        private bool m_highlighting;
        #endregion
    }
}
