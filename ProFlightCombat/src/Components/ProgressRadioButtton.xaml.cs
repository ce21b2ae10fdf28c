/*
 * Wraps a radio button with a status colour, a text label, a progress bar and an animated
 * background fill, and exposes the inner controls' settings as its own properties. Checking the
 * inner radio raises a bubbling Checked routed event from this control. On Loaded, two storyboards
 * are built from the control's width at that moment. StartProgress widens the background fill from
 * zero to that width and then shows the progress bar, while EndProgress shrinks the fill back to
 * zero and then resets Progress to 0, so both methods need Loaded to have run first. DataState
 * recolours the status element through its property-changed callback.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProFlightCombat.Components
{
  /// <summary>
  /// Interaction logic for ProgressRadioButtton.xaml
  /// </summary>
  public partial class ProgressRadioButtton : UserControl
  {
    public enum State
    {
      None,
      Valid,
      Invalid
    }

    /// <summary>
    /// Duration in milliseconds of both the start and the finish animation.
    /// </summary>
    private const double AnimationSpeed = 200;
    private static readonly Brush ValidBrush = Brushes.Green;
    private static readonly Brush InvalidBrush = Brushes.Yellow;
    /// <summary>
    /// Every change to this property, whether from code, binding or XAML, reaches
    /// UpdateStateDisplay through the static callback.
    /// </summary>
    public static readonly DependencyProperty DataStateProperty = DependencyProperty.Register("DataState", typeof(State),
                                                                                               typeof(ProgressRadioButtton),
                                                                                               new PropertyMetadata(
                                                                                                 Event_DataStateProperty_Changed));

    /// <summary>
    /// Bubbling, so an ancestor can handle Checked for every one of these buttons it contains.
    /// </summary>
    public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent("Checked", RoutingStrategy.Bubble,
                                                                                       typeof(RoutedEventHandler),
                                                                                       typeof(ProgressRadioButtton));

    private DoubleAnimation m_startProgressAnim;
    private DoubleAnimation m_finishProgressAnim;

    private Storyboard m_startProgressStory;
    private Storyboard m_finishProgressStory;

    /// <summary>
    /// Percentage from 0 to 100. The initial 50 is only what the getter reports until the setter
    /// runs, because the bar width starts at 0.
    /// </summary>
    private int m_progress = 50;

    #region Events

    public event RoutedEventHandler Checked
    {
      add { AddHandler(CheckedEvent, value); }
      remove { RemoveHandler(CheckedEvent, value); }
    }

    #endregion

    #region Constructors

    public ProgressRadioButtton()
    {
      InitializeComponent();

      Loaded += Event_ProgressRadioButtton_Loaded;
    }

    #endregion

    [System.ComponentModel.Category("ProgressRadioButton")]
    public State DataState
    {
      get { return (State)GetValue(DataStateProperty); }
      set { SetValue(DataStateProperty, value); }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public bool? IsChecked
    {
      get { return w_radio.IsChecked; }
      set { w_radio.IsChecked = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public string GroupName
    {
      get { return w_radio.GroupName; }
      set { w_radio.GroupName = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public string Text
    {
      get { return (string)w_text.Content; }
      set { w_text.Content = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public HorizontalAlignment TextHAlignment
    {
      get { return w_text.HorizontalAlignment; }
      set { w_text.HorizontalAlignment = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public VerticalAlignment TextVAlignment
    {
      get { return w_text.VerticalAlignment; }
      set { w_text.VerticalAlignment = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public Thickness TextPadding
    {
      get { return w_text.Padding; }
      set { w_text.Padding = value; }
    }

    [System.ComponentModel.Category("ProgressRadioButton")]
    public int Progress
    {
      get { return m_progress; }
      set
      {
        m_progress = value;
        // UpdateProgress clamps the stored value, so the getter returns the clamped value
        // afterwards.
        UpdateProgress();
      }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The bar is left-aligned and the background fill right-aligned, so the fill's width
      // animation grows from the right edge.
      w_progress.Fill = ValidBrush;
      w_progress.HorizontalAlignment = HorizontalAlignment.Left;
      w_backgroundFill.HorizontalAlignment = HorizontalAlignment.Right;

      // Routes the inner radio's Checked through Event_Radio_Checked into this control's own
      // CheckedEvent.
      w_radio.Checked += Event_Radio_Checked;
      w_progress.Width = 0;
    }

    public void StartProgress()
    {
      // The bar is emptied and hidden while the fill animates, and
      // Event_StartProgressStory_Completed makes it visible again.
      w_progress.Width = 0;
      w_progress.Visibility = Visibility.Hidden;
      w_backgroundFill.Fill = InvalidBrush;
      m_startProgressStory.Begin();
    }

    public void EndProgress()
    {
      // The fill takes the valid colour before shrinking back to zero, and the finish handler then
      // sets Progress to 0 through the setter.
      w_backgroundFill.Fill = ValidBrush;
      w_progress.Width = 0;

      // Now perform the animation
      m_finishProgressStory.Begin();
    }


    /***********************/
    /******** Events ********/
    /***********************/
    #region Events

    private static void Event_DataStateProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((ProgressRadioButtton)d).UpdateStateDisplay((State)e.NewValue);
    }

    private void UpdateProgress()
    {
      if (m_progress > 100) { m_progress = 100; }
      if (m_progress < 0) { m_progress = 0; }

      // The width is a share of the whole control: at ActualWidth 300, Progress 40 gives 120, and
      // a Progress of 150 is first clamped to 100.
      w_progress.Width = ActualWidth * (m_progress / 100.0);
    }

    #endregion

    /****************************/
    /******** Functions ********/
    /****************************/
    #region Methods

    /// <summary>
    /// Updates the color associated with the current state.
    /// </summary>
    /// <param name="newState">The new state.</param>
    private void UpdateStateDisplay(State newState)
    {
      switch (newState)
      {
        case State.Valid:
          {
            w_status.Fill = ValidBrush;
            break;
          }
        case State.Invalid:
          {
            w_status.Fill = InvalidBrush;
            break;
          }
        // None, and any value not listed, leaves the status transparent.
        default:
          {
            w_status.Fill = Brushes.Transparent;
            break;
          }
      }
    }

    private void BuildAnimations()
    {
      m_startProgressStory = new Storyboard();
      // HoldEnd keeps the animated width after completion, so the fill stays at full width until
      // EndProgress runs its own animation.
      m_startProgressStory.FillBehavior = FillBehavior.HoldEnd;

      // Both animations take their endpoint from ActualWidth as read on Loaded, and they are not
      // rebuilt afterwards.
      m_startProgressAnim = new DoubleAnimation(0, ActualWidth,
                                                new Duration(TimeSpan.FromMilliseconds(AnimationSpeed)),
                                                FillBehavior.HoldEnd);
      Storyboard.SetTarget(m_startProgressAnim, w_backgroundFill);
      Storyboard.SetTargetProperty(m_startProgressAnim, new PropertyPath(WidthProperty));

      m_startProgressStory.Children.Add(m_startProgressAnim);
      m_startProgressStory.Completed += Event_StartProgressStory_Completed;

      // Finish Animations
      m_finishProgressStory = new Storyboard();
      m_finishProgressStory.FillBehavior = FillBehavior.HoldEnd;

      m_finishProgressAnim = new DoubleAnimation(ActualWidth, 0,
                                                 new Duration(TimeSpan.FromMilliseconds(AnimationSpeed)),
                                                 FillBehavior.HoldEnd);
      Storyboard.SetTarget(m_finishProgressAnim, w_backgroundFill);
      Storyboard.SetTargetProperty(m_finishProgressAnim, new PropertyPath(WidthProperty));

      m_finishProgressStory.Children.Add(m_finishProgressAnim);

      m_finishProgressStory.Completed += Event_FinishProgressStory_Completed;
    }

    #endregion

    /*******************************/
    /******** Event Handlers *******/
    /*******************************/
    #region Event Handlers

    private void Event_ProgressRadioButtton_Loaded(object sender, RoutedEventArgs e)
    {
      BuildAnimations();
    }

    private void Event_FinishProgressStory_Completed(object sender, EventArgs e)
    {
      // Setting Progress runs UpdateProgress, which also sets the bar width to 0.
      Progress = 0;
    }

    private void Event_StartProgressStory_Completed(object sender, EventArgs e)
    {
      w_progress.Visibility = Visibility.Visible;
    }

    private void Event_Radio_Checked(object sender, RoutedEventArgs e)
    {
      // RaiseEvent sets this control as the source, so handlers see this control rather than the
      // inner radio.
      RaiseEvent(new RoutedEventArgs(ProgressRadioButtton.CheckedEvent));
    }

    #endregion
  }
}
