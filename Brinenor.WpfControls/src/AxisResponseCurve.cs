using System;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// Response of an axis from rest (0) to full travel (1): no output inside the deadband, the
    /// curve shape up to the saturation point (SaturationX, SaturationY), then SaturationY.
    /// Curvature (0 to 1) blends the straight line with the curve type's power.
    /// </summary>
    public class AxisResponseCurve
    {
        public enum CurveType
        {
            Linear,
            Quadratic,
            Cubic
        }

        public CurveType Curve { get; set; }
        public double Curvature { get; set; }
        public double DeadBand { get; set; }
        public double SaturationX { get; set; } = 1.0;
        public double SaturationY { get; set; } = 1.0;

        /// <summary>
        /// Output for input 0 to 1, in 0 to 1.
        /// </summary>
        public double GetResponse(double input)
        {
            if (input <= DeadBand)
                return 0;
            if (input >= SaturationX)
                return SaturationY;

            double t = (input - DeadBand) / (SaturationX - DeadBand);
            double shaped = Math.Pow(t, (int)Curve + 1);
            return SaturationY * ((1.0 - Curvature) * t + Curvature * shaped);
        }

        /// <summary>
        /// One value per x from minX to maxX, scaled to minY..maxY. centerIndex is the calibrated
        /// rest position counted from minX (0: uncalibrated); input before it stays at rest.
        /// </summary>
        public int[] GetResponseCurve(int minX, int maxX, int minY, int maxY, ushort centerIndex)
        {
            int[] curve = new int[maxX - minX + 1];
            double span = maxX - minX - centerIndex;

            for (int i = 0; i < curve.Length; ++i)
            {
                double input = (span > 0) ? Math.Max(0, i - centerIndex) / span : 0;
                curve[i] = minY + (int)Math.Round(GetResponse(input) * (maxY - minY));
            }
            return curve;
        }
    }
}
