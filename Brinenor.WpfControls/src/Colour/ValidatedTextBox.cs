/*
 * Extends TextBox with a bool ValidInput dependency property, default true, and a bubbling
 * ValidInputChanged routed event. When WPF changes the property, the static callback passes the
 * old and new values to the protected virtual OnValidInputChanged, which wraps them in
 * RoutedPropertyChangedEventArgs and raises the event. Nothing inside the class sets ValidInput;
 * it is set from outside, for example by a binding or a caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.WPF_ControlLib.Colour
{
    /// <summary>
    /// Provides support for displaying valid input selection for a textbox
    /// </summary>
    public class ValidatedTextBox : TextBox
    {
        #region Events

        /// <summary>
        /// Event for when the valid input has changed
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Boolean> ValidInputChanged
        {
            // Handlers go into the element's routed-event store rather than a delegate field, so
            // they are invoked by RaiseEvent.
            add
            {
                AddHandler(ValidInputChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ValidInputChangedEvent, value);
            }
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Input valid property
        /// </summary>
        public static readonly DependencyProperty ValidInputProperty = 
            DependencyProperty.Register("ValidInput", typeof (bool), typeof (ValidatedTextBox), 
            new PropertyMetadata(true, OnValidInputChanged));

        /// <summary>
        /// Checks the input of the textbox to ensure that is is valid
        /// </summary>
        public Boolean ValidInput
        {
            get { return (Boolean)GetValue(ValidInputProperty); }
            set { SetValue(ValidInputProperty, value); }
        }



        #endregion

        #region Routed Events
        /// <summary>
        /// The valid input changed event
        /// </summary>
        public static readonly RoutedEvent ValidInputChangedEvent = EventManager.RegisterRoutedEvent(
            "ValidInputChanged", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<Boolean>), typeof (ValidatedTextBox));
        #endregion

        #region Constructor
        static ValidatedTextBox()
        {
            // Makes WPF look up a theme style keyed by this type instead of the TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ValidatedTextBox),
                                                     new FrameworkPropertyMetadata(typeof (ValidatedTextBox)));
        }
        #endregion

        #region Callback Event Handlers
        /// <summary>
        /// Subclasses that override this must call the base method, or the event is no longer
        /// raised.
        /// </summary>
        protected virtual void OnValidInputChanged(Boolean oldValue, Boolean newValue)
        {
            var newEventArgs = new RoutedPropertyChangedEventArgs<Boolean>(oldValue, newValue);
            // RaiseEvent throws if RoutedEvent is left unset, so it is assigned first.
            newEventArgs.RoutedEvent = ValidInputChangedEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// WPF calls this only when the value really changes, so the first change from the default
        /// raises old true, new false.
        /// </summary>
        private static void OnValidInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valid = d as ValidatedTextBox;
            if (valid != null)
            {
                valid.OnValidInputChanged((Boolean) e.OldValue,
                                          (Boolean) e.NewValue);
            }
        }

        #endregion
    }
}
