/*
 * A Button that adds two brush dependency properties, HoverBrush and PressedBrush, for a style or
 * template to bind to. The static constructor registers both properties and points the default
 * style key at HoverButton.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib
{
    public class HoverButton : Button
    {
        [System.ComponentModel.Category("Appearance")]
        public static DependencyProperty HoverBrushProperty;
        [System.ComponentModel.Category("Appearance")]
        public static DependencyProperty PressedBrushProperty;

        static HoverButton()
        {
            HoverBrushProperty = DependencyProperty.Register("HoverBrush",
                                  typeof(Brush),
                                  typeof(HoverButton),
                                  new PropertyMetadata());

            PressedBrushProperty = DependencyProperty.Register("PressedBrush",
                                  typeof(Brush),
                                  typeof(HoverButton),
                                  new PropertyMetadata());

            // WPF then looks for a theme style keyed by typeof(HoverButton) instead of reusing the
            // Button style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HoverButton),
                                  new FrameworkPropertyMetadata(typeof(HoverButton)));
        }

        public HoverButton()
        {}

        /// <summary>
        /// Neither property has a change callback, so the new brush takes effect only where a style
        /// or template reads it.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public Brush HoverBrush
        {
            get { return (Brush)GetValue(HoverBrushProperty); }
            set { SetValue(HoverBrushProperty, value); }
        }

        [System.ComponentModel.Category("Appearance")]
        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }
    }
}
