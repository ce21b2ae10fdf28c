using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// Interaction logic for ColourSwatch.xaml
    /// </summary>
    public partial class ColourSwatch : UserControl
    {
        // the colour under the mouse must be cached, so that we can provide colour information whilst the left mouse button is pressed
        private Color m_colourUnderMouse;

        /// <summary>
        /// MouseOverColour fires on every change of colour. MouseDragOverColour also fires while
        /// the left button is held.
        /// </summary>
        public event EventHandler MouseOverColour;
        public event EventHandler<ColourEventArgs> MouseClickOverColour;
        public event EventHandler<ColourEventArgs> MouseDragOverColour;

        public Color ColourUnderMouse
        {
            get
            {
                return m_colourUnderMouse;
            }
            set
            {
                // An unchanged colour raises no events, so moving within one colour area does not
                // repeat them.
                if (value == m_colourUnderMouse)
                    return;

                m_colourUnderMouse = value;

                if (MouseOverColour != null)
                {
                    MouseOverColour(this, new EventArgs());
                }

                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    if (MouseDragOverColour != null)
                    {
                        MouseDragOverColour(this, new ColourEventArgs(m_colourUnderMouse));
                    }
                }
            }
        }

        public ColourSwatch()
        {
            InitializeComponent();
        }

        private void Event_ColourSwatch_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = Mouse.GetPosition(w_colourSwatch);
            double mouseX = mousePosition.X;
            double mouseY = mousePosition.Y;

            // In order to prevent the array from going out of bounds, we correct the coordinates
            if (mouseX >= w_colourSwatch.Source.Width - 1)
                mouseX = w_colourSwatch.Source.Width - 1;

            if (mouseY >= w_colourSwatch.Source.Height - 1)
                mouseY = w_colourSwatch.Source.Height - 1;

            if (mouseX < 0)
                mouseX = 0;
            if (mouseY < 0)
                mouseY = 0;

            // Take a byte array of length 4 (colour format is bgra)
            byte[] pixel = new byte[4];

            // CroppedBitmap is a safe way to make a copy the 1x1 pixel rectangle under the mouse cursor into the pixel array discarding what we don't need
            // and also any exceptions from accessing the source image bits directly.
            try
            {
                CroppedBitmap cb = new CroppedBitmap((BitmapSource)w_colourSwatch.Source, new Int32Rect((int)mouseX, (int)mouseY, 1, 1));
                // Stride 4 is one row of a single 4-byte pixel.
                cb.CopyPixels(pixel, 4, 0);

                // Set the colour under the mouse ready for when the left mouse button is pressed.
                ColourUnderMouse = Color.FromRgb(pixel[2], pixel[1], pixel[0]);
            }
            catch
            {}

            // Explicitly call garbage collection so the short-lived bitmap copies are released quickly.
            GC.Collect();
        }

        private void Event_ColourSwatch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With no subscriber the click is left unhandled, so it keeps bubbling. The image sets
            // Handled, which stops the UserControl handler from firing a second time for the same
            // click.
            if (MouseClickOverColour == null)
                return;

            MouseClickOverColour(this, new ColourEventArgs(m_colourUnderMouse));
            e.Handled = true;
        }
    }
    public class ColourEventArgs : EventArgs
    {
        private Color m_colour;
        public Color Colour
        {
            get { return m_colour; }
        }

        public ColourEventArgs(Color colour)
        {
            m_colour = colour;
        }
    }
}
