/*
 * Holds one highlight's data and whether it counts as active: Value is active only when it lies
 * outside Default plus or minus Deadzone.
 */
using System;
using System.Drawing;

namespace BmpView
{
    class ActiveHighlight
    {
        public ActiveHighlight ()
        {
        }
        public string Type { get; set; }
        public uint Hid { get; set; }
        public Rectangle UpdatePosition { get; set; }
        public Rectangle FromPosition { get; set; }
        public int Value { get; set; }
        public uint Default { get; set; }
        public uint Deadzone { get; set; }
        public bool Active
        {
            get
            {
                bool rv = true;
                // With Default 128 and Deadzone 10, Value 118 through 138 is inactive, with both
                // bounds inclusive.
                int max = (int) (Default + Deadzone);
                int min = (int)(Default - Deadzone);
                if (this.Value <= max && this.Value >= min)
                {
                    rv = false;
                }
                return rv;
            }
            set
            {
                // True stores one past the upper bound (139 in that example) and false stores
                // Default, so the getter reads back what was set.
                if (value)
                {
                    Value = (int)(Default + Deadzone) + 1;
                }
                else
                {
                    Value = (int)Default;
                }
            }
        }
    }
}
