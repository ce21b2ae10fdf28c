using System;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib.Colour
{
    public static class ColorExtension
    {
        /// <summary>
        /// Colour components closer to zero than this count as zero.
        /// </summary>
        public const double FaultTolerance = 0.0001;

        /// <summary>
        /// Opaque colour from hue, saturation and value, each 0 to 1 (hue 1 wraps to red).
        /// </summary>
        public static Color FromHsv(this Color color, double hue, double saturation, double value)
        {
            double h = (hue - Math.Floor(hue)) * 6.0;
            int sector = (int)h;
            double f = h - sector;
            double p = value * (1 - saturation);
            double q = value * (1 - saturation * f);
            double t = value * (1 - saturation * (1 - f));

            double r, g, b;
            switch (sector)
            {
                case 0: r = value; g = t; b = p; break;
                case 1: r = q; g = value; b = p; break;
                case 2: r = p; g = value; b = t; break;
                case 3: r = p; g = q; b = value; break;
                case 4: r = t; g = p; b = value; break;
                default: r = value; g = p; b = q; break;
            }
            return Color.FromRgb((byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }
    }
}
