using System.Windows.Media;

namespace Zalvazo.Helpers
{
    public static class Colour
    {
        /// <summary>
        /// This method return a hex string for the given color 
        /// </summary>
        /// <param name="color">Color to be converted into Hex string</param>
        /// <param name="includeHash">true, if a '#' will be added before the hex string</param>
        /// <returns>Hex string corresponding to the color given </returns>
        public static string ColorToHexString(System.Windows.Media.Color color, bool includeHash = true)
        {
            // Output order is RGB followed by alpha, not the ARGB order WPF uses for "#AARRGGBB".
            // For example, opaque red gives "#FF0000FF".
            return (includeHash ? "#" : "")
                + color.R.ToString("X2")
                + color.G.ToString("X2")
                + color.B.ToString("X2")
                + color.A.ToString("X2");
        }
    }
}
