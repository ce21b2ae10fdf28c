/*
 * A lookless WPF control that stores a mode collection, the selected mode and a caption as
 * dependency properties for its template and for XAML bindings; it holds no selection logic
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Zalvazo.WPF_ControlLib
{
    public class ModeSelectionComponent : Control
    {
        static ModeSelectionComponent()
        {
            ModeItemSourceProperty = DependencyProperty.Register("ModeItemSource", typeof(IEnumerable), typeof(ModeSelectionComponent), new UIPropertyMetadata(null));
            // Registered without BindsTwoWayByDefault, so a binding on SelectedItem is one-way
            // unless it sets Mode=TwoWay.
            SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ModeSelectionComponent), new FrameworkPropertyMetadata(null));
            // Label defaults to the literal text "Label" until set.
            LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ModeSelectionComponent), new UIPropertyMetadata("Label"));
            // Points the default style lookup at this type, so the control takes its template from
            // a style keyed by ModeSelectionComponent; without one it renders nothing.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ModeSelectionComponent), new FrameworkPropertyMetadata(typeof(ModeSelectionComponent)));
        }

        public static readonly DependencyProperty ModeItemSourceProperty;
        /// <summary>
        /// Category groups these properties under one heading in a designer's property grid.
        /// </summary>
        [Category("Mode Selection")]
        public IEnumerable ModeItemSource
        {
            get { return (IEnumerable)GetValue(ModeItemSourceProperty); }
            set { SetValue(ModeItemSourceProperty, value); }
        }
        public static readonly DependencyProperty SelectedItemProperty;
        [Category("Mode Selection")]
        public object SelectedItem 
        { 
            get 
            { 
                return GetValue(SelectedItemProperty); 
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
            
        }
        public static readonly DependencyProperty LabelProperty;

        [Category("Mode Selection")]
        public string Label { get { return (string)GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }

    }
}
