namespace Zalvazo.Devices
{
    using System;

    /// <summary>
    /// Axis of a ForceSensDevice; the low four bits go into the setting parameter.
    /// </summary>
    public enum ForceAxisID : byte
    {
    }

    /// <summary>
    /// Feature report ids, sent in byte 0 of a feature report.
    /// </summary>
    public static class FeatureIds
    {
        public enum FeatureId : byte
        {
        }
    }

    /// <summary>
    /// Progress of a firmware burn: Value runs from Minimum to Maximum.
    /// </summary>
    public class ProgressInfoEventArgs : EventArgs
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public int Value { get; set; }
    }
}
