/*
 * Gates debug trace output on a setting and caches the parsed value on first use.
 */
using System.Diagnostics;

namespace Jalmetro.Central.Common
{
    public static class SDCDebug
    {
        /// <summary>
        /// Boxed in object fields so that null can mean not yet read; once filled, later changes to
        /// the setting are not seen.
        /// </summary>
        private static object UseDebugOutputCached;
        private static object UseDebugOutputLevelCached;
        public static bool UseDebugOutput
        {
            get
            {
                if (UseDebugOutputCached == null)
                {
                    // Any value other than "0", including text that is not a number, turns output
                    // on.
                    UseDebugOutputCached = (Settings.ShowDebugOutputStr != "0");
                }

                return (bool)UseDebugOutputCached;
            }
        }

        public static int DebugOutputLevel
        {
            get
            {
                if (UseDebugOutputLevelCached == null)
                {
                    int ParsedNumber = 0;
                    // A setting that fails to parse leaves the level at 0.
                    int.TryParse(Settings.ShowDebugOutputStr, out ParsedNumber);
                    UseDebugOutputLevelCached = ParsedNumber;
                }

                return (int)UseDebugOutputLevelCached;
            }
        }

        public static void WriteLine(string Line)
        {
            if (!UseDebugOutput) { return; }

            Debug.WriteLine("SDC: " + Line);
        }
    }
}
