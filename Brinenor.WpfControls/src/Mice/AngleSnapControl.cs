using System;
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.WPF_ControlLib.Mice
{
    /// <summary>
    /// Control that shows whether angle snap is on or off
    /// </summary>
    public class AngleSnapControl : Control
    {
        #region Dependency Properties

        /// <summary>
        /// True means angle snap is on, false means off
        /// </summary>
        public static readonly DependencyProperty CurrentStateProperty = DependencyProperty.Register("CurrentState", typeof(Boolean), typeof(AngleSnapControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// true means angle snap is on, false means off
        /// </summary>
        public bool CurrentState
        {
            // Defaults to false, meaning off. The metadata sets no BindsTwoWayByDefault, so
            // bindings are one-way unless a Mode is given.
            get { return (bool)GetValue(CurrentStateProperty); }
            set { SetValue(CurrentStateProperty, value); }
        }


        /// <summary>
        /// Property to represent the label
        /// </summary>
        public static readonly DependencyProperty OnLabelProperty = DependencyProperty.Register("OnLabel", typeof(String), typeof(AngleSnapControl), new UIPropertyMetadata("On"));

        /// <summary>
        /// The label text if the state is on
        /// </summary>
        public String OnLabel
        {
            // Defaults to "On". Nothing in this class chooses between OnLabel and OffLabel; that
            // choice is left to the template.
            get { return (String)GetValue(OnLabelProperty); }
            set { SetValue(OnLabelProperty, value); }
        }


        /// <summary>
        /// Text shown when CurrentState is false. Defaults to "Off".
        /// </summary>
        public static readonly DependencyProperty OffLabelProperty = DependencyProperty.Register("OffLabel", typeof(String), typeof(AngleSnapControl), new UIPropertyMetadata("Off"));

        public String OffLabel
        {
            get { return (String)GetValue(OffLabelProperty); }
            set { SetValue(OffLabelProperty, value); }
        }

        #endregion

        /// <summary>
        /// Creates the control
        /// </summary>
        static AngleSnapControl()
        {
            // Makes the control look up its default template from theme resources keyed on this
            // type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AngleSnapControl), new FrameworkPropertyMetadata(typeof(AngleSnapControl)));
        }
    }
}
