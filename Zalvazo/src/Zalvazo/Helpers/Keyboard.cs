/*
 * Translates between key usage codes, scan codes, typed characters and localized key names using
 * one static table of KeyboardKey entries. Each lookup scans m_keys in order and stops at the
 * first match, so where a usage or scan code is listed twice the earlier entry decides. Extended
 * keys are stored with 0xE0 in the high byte of their scan code. KeyToUsage builds that form from
 * a flagged byte, and UsageToName turns it back into the key-message layout GetKeyNameTextW
 * expects. Unknown input yields 0, false or a "Usage:" string.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;

namespace Zalvazo.Helpers
{
    public static class Keyboard
    {
        static public bool IsNormalKey(uint usage)
        {
            // Enter, tab and space have characters in the table, so they are ruled out here before
            // the table check could count them as normal.
            switch (usage)
            {
                case 40:       // carriage return
                case 43:       // tab
                case 44:       // space
                    return false;
            }

            foreach (var key in m_keys)
            {
                if (key.Usage == usage)
                {
                    // Only the first entry for a usage is consulted: usage 46 gives true from
                    // "=+", even though a later 46 entry has no characters. Usages with null
                    // characters, or missing from the table, give false.
                    return string.IsNullOrEmpty(key.Chars) == false;
                }
            }
            return false;
        }

        static public string UsageToName(uint usage)
        {
            foreach (var key in m_keys)
            {
                if (key.Usage == usage)
                {
                    StringBuilder name = new StringBuilder(260);
                    // Builds the lParam for GetKeyNameTextW: the low seven scan-code bits go into
                    // bits 16 to 22, and extended keys also set bit 24. For usage 82 (scan code
                    // 0xE048) this gives 0x480000 | 0x1000000 = 0x1480000.
                    uint scancode = (key.Scancode & 0x7F) << 16;
                    if (key.Extended)
                    {
                        scancode |= 0x1000000;
                    }

                    // A zero return means the call produced no name. Breaking out of the loop
                    // falls through to the same "Usage:" text that usages missing from the table
                    // get.
                    if (Native.GetKeyNameTextW(scancode, name, 260) == 0)
                        break;

                    return name.ToString();
                }
            }
            return "Usage:" + usage.ToString();
        }

        static public uint KeyToUsage(byte keys)
        {
            // The byte holds the scan code in its low seven bits and an extended flag in its top
            // bit, which is rebuilt as the table's 0xE0xx form. 0xC8 becomes 0xE048 (usage 82),
            // while 0x48 stays 0x48 (usage 96).
            uint scancode = (uint)keys & 0x7F;
            if ((keys & 0x80) > 0)
            {
                scancode |= 0xE000;
            }

            foreach (var key in m_keys)
            {
                if (key.Scancode == scancode)
                {
                    return key.Usage;
                }
            }
            return 0;

        }

        static public uint CharToUsage(char ch)
        {
            string charStr = string.Empty;
            // Lowering first lets both cases match, since each letter entry lists lower case then
            // upper case: 'A' becomes "a" and finds "aA", usage 4. Symbols lower to themselves, so
            // '!' matches "1!" (usage 30), and '|' or '\\' match usage 49 before usage 100 is
            // reached.
            charStr += char.ToLower(ch, CultureInfo.CurrentCulture);

            foreach (var key in m_keys)
            {
                if(!string.IsNullOrEmpty(key.Chars) && key.Chars.Contains(charStr))
                {
                    return key.Usage;
                }
            }
            return 0;
        }

        static public uint ScanCodeToUsage(int scancode)
        {
            foreach (var key in m_keys)
            {
                // The whole value is compared, so extended keys must be passed in the 0xE0xx form.
                // 0x2B and 0x76 each appear twice and resolve to usages 49 and 115.
                if (key.Scancode == (uint)scancode)
                {
                    return key.Usage;
                }
            }
            return 0;
        }

        /// <summary>
        /// The result is in the same form the table uses, so it can be passed straight to
        /// ScanCodeToUsage.
        /// </summary>
        static public int VirtualKeyToScanCode(int vk)
        {
            // MAPVK_VK_TO_VSC_EX: the scan code of an extended key comes with 0xE0 in its high byte.
            return (int)Native.MapVirtualKeyW((uint)vk, 4);
        }

        private class KeyboardKey
        {
            public KeyboardKey(uint usage, uint scancode, string chars)
            {
                m_usage = usage;
                m_scancode = scancode;
                m_chars = chars;
            }

            public uint Usage { get { return m_usage; } }
            public uint Scancode { get { return m_scancode; } }
            /// <summary>
            /// Every plain scan code in the table is 0x7E or less, so only the 0xE0-prefixed
            /// entries exceed 0x80 and count as extended.
            /// </summary>
            public bool Extended { get { return m_scancode > 0x80; } }
            public string Chars { get { return m_chars; } }

            private uint m_usage;
            private uint m_scancode;
            private string m_chars;
        }

        /// <summary>
        /// Entry order matters because lookups return the first match. Entries with characters come
        /// ahead of repeated usages without them, as 46 with "=+" comes before 46 with 0xE010.
        /// </summary>
        static KeyboardKey[] m_keys =
        {
            new KeyboardKey(4, 0x1E,"aA"),
            new KeyboardKey(5, 0x30,"bB"),
            new KeyboardKey(6, 0x2E,"cC"),
            new KeyboardKey(7, 0x20,"dD"),
            new KeyboardKey(8, 0x12,"eE"),
            new KeyboardKey(9, 0x21,"fF"),
            new KeyboardKey(10, 0x22,"gG"),
            new KeyboardKey(11, 0x23,"hH"),
            new KeyboardKey(12, 0x17,"iI"),
            new KeyboardKey(13, 0x24,"jJ"),
            new KeyboardKey(14, 0x25,"kK"),
            new KeyboardKey(15, 0x26,"lL"),
            new KeyboardKey(16, 0x32,"mM"),
            new KeyboardKey(17, 0x31,"nN"),
            new KeyboardKey(18, 0x18,"oO"),
            new KeyboardKey(19, 0x19,"pP"),
            new KeyboardKey(20, 0x10,"qQ"),
            new KeyboardKey(21, 0x13,"rR"),
            new KeyboardKey(22, 0x1F,"sS"),
            new KeyboardKey(23, 0x14,"tT"),
            new KeyboardKey(24, 0x16,"uU"),
            new KeyboardKey(25, 0x2F,"vV"),
            new KeyboardKey(26, 0x11,"wW"),
            new KeyboardKey(27, 0x2D,"xX"),
            new KeyboardKey(28, 0x15,"yY"),
            new KeyboardKey(29, 0x2C,"zZ"),
            new KeyboardKey(30, 0x02,"1!"),
            new KeyboardKey(31, 0x03,"2@"),
            new KeyboardKey(32, 0x04,"3#"),
            new KeyboardKey(33, 0x05,"4$"),
            new KeyboardKey(34, 0x06,"5%"),
            new KeyboardKey(35, 0x07,"6^"),
            new KeyboardKey(36, 0x08,"7&"),
            new KeyboardKey(37, 0x09,"8*"),
            new KeyboardKey(38, 0x0A,"9("),
            new KeyboardKey(39, 0x0B,"0)"),
            new KeyboardKey(40, 0x1C,"\n\r"),
            new KeyboardKey(41, 0x01,null),
            new KeyboardKey(42, 0x0E,null),
            new KeyboardKey(43, 0x0F,"\t"),
            new KeyboardKey(44, 0x39," "),
            new KeyboardKey(45, 0x0C,"-_"),
            new KeyboardKey(46, 0x0D,@"=+"),
            new KeyboardKey(46, 0xE010,null),
            new KeyboardKey(47, 0x1A,"[{"),
            new KeyboardKey(47, 0xE011,null),
            new KeyboardKey(48, 0x1B,"]}"),
            new KeyboardKey(49, 0x2B,@"\|"),
            new KeyboardKey(50, 0x2B,null),
            new KeyboardKey(51, 0x27,";:"),
            new KeyboardKey(52, 0x28,"\"'"),
            new KeyboardKey(52, 0xE012,null),
            new KeyboardKey(53, 0x29,"`~"),
            new KeyboardKey(53, 0xE014,null),
            new KeyboardKey(54, 0x33,",<"),
            new KeyboardKey(55, 0x34,".>"),
            new KeyboardKey(56, 0x35,"/?"),
            new KeyboardKey(57, 0x3A,null),
            new KeyboardKey(58, 0x3B,null),
            new KeyboardKey(59, 0x3C,null),
            new KeyboardKey(60, 0x3D,null),
            new KeyboardKey(61, 0x3E,null),
            new KeyboardKey(62, 0x3F,null),
            new KeyboardKey(63, 0x40,null),
            new KeyboardKey(64, 0x41,null),
            new KeyboardKey(65, 0x42,null),
            new KeyboardKey(66, 0x43,null),
            new KeyboardKey(67, 0x44,null),
            new KeyboardKey(68, 0x57,null),
            new KeyboardKey(69, 0x58,null),
            new KeyboardKey(70, 0xE037,null),
            new KeyboardKey(71, 0x46,null),
            new KeyboardKey(72, 0x45,null),
            new KeyboardKey(72, 0xE046,null),
            new KeyboardKey(73, 0xE052,null),
            new KeyboardKey(74, 0xE047,null),
            new KeyboardKey(75, 0xE049,null),
            new KeyboardKey(76, 0xE053,null),
            new KeyboardKey(77, 0xE04F,null),
            new KeyboardKey(78, 0xE051,null),
            new KeyboardKey(79, 0xE04D,null),
            new KeyboardKey(80, 0xE04B,null),
            new KeyboardKey(81, 0xE050,null),
            new KeyboardKey(82, 0xE048,null),
            new KeyboardKey(83, 0xE045,null),
            new KeyboardKey(84, 0xE035,null),
            new KeyboardKey(85, 0x37,null),
            new KeyboardKey(86, 0x4A,null),
            new KeyboardKey(87, 0x4E,null),
            new KeyboardKey(88, 0xE01C,null),
            new KeyboardKey(89, 0x4F,null),
            new KeyboardKey(90, 0x50,null),
            new KeyboardKey(91, 0x51,null),
            new KeyboardKey(92, 0x4B,null),
            new KeyboardKey(93, 0x4C,null),
            new KeyboardKey(94, 0x4D,null),
            new KeyboardKey(95, 0x47,null),
            new KeyboardKey(96, 0x48,null),
            new KeyboardKey(97, 0x49,null),
            new KeyboardKey(98, 0x52,null),
            new KeyboardKey(99, 0x53,null),
            new KeyboardKey(100, 0x56,"\\|"),
            new KeyboardKey(100, 0x00,null),
            new KeyboardKey(101, 0xE05D,null),
            new KeyboardKey(102, 0xE05E,null),
            new KeyboardKey(103, 0x59,null),
            new KeyboardKey(104, 0x64,null),
            new KeyboardKey(105, 0x65,null),
            new KeyboardKey(106, 0x66,null),
            new KeyboardKey(107, 0x67,null),
            new KeyboardKey(108, 0x68,null),
            new KeyboardKey(109, 0x69,null),
            new KeyboardKey(110, 0x6A,null),
            new KeyboardKey(111, 0x6B,null),
            new KeyboardKey(112, 0x6C,null),
            new KeyboardKey(113, 0x6D,null),
            new KeyboardKey(114, 0x6E,null),
            new KeyboardKey(115, 0x76,null),
            new KeyboardKey(133, 0x7E,null),
            new KeyboardKey(135, 0x73,null),
            new KeyboardKey(136, 0x70,null),
            new KeyboardKey(137, 0x7D,null),
            new KeyboardKey(138, 0x79,null),
            new KeyboardKey(139, 0x7B,null),
            new KeyboardKey(140, 0x5C,null),
            new KeyboardKey(146, 0x78,null),
            new KeyboardKey(147, 0x77,null),
            new KeyboardKey(148, 0x76,null),
            new KeyboardKey(224, 0x1D,null),
            new KeyboardKey(225, 0x2A,null),
            new KeyboardKey(226, 0x38,null),
            new KeyboardKey(227, 0xE05B,null),
            new KeyboardKey(228, 0xE01D,null),
            new KeyboardKey(229, 0x36,null),
            new KeyboardKey(229, 0xE036,null),
            new KeyboardKey(230, 0xE038,null),
            new KeyboardKey(231, 0xE05C,null)

        };

        /// <summary>
        /// GetKeyNameTextW writes at most nSize characters into the StringBuilder and returns the
        /// name length. That is why UsageToName passes 260, the builder's capacity.
        /// </summary>
        internal static class Native
        {
            [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern int GetKeyNameTextW(uint lParam,  StringBuilder lpString, int nSize);

            [DllImport("user32.dll")]
            internal static extern uint MapVirtualKeyW(uint uCode, uint uMapType);
        }
    }
}
