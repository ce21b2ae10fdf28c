/*
 * Holds a four-part version number that only this assembly can create, exposes each part read-only
 * and formats the parts as dotted decimals in the invariant culture.
 */
using System.Globalization;

namespace Zalvazo.Devices
{
    public class VersionInfo
    {
        uint m_v1;
        uint m_v2;
        uint m_v3;
        uint m_v4;

        internal VersionInfo(uint v1, uint v2, uint v3, uint v4)
        {
            m_v1 = v1;
            m_v2 = v2;
            m_v3 = v3;
            m_v4 = v4;
        }

        public uint Major
        {
            get { return m_v1; }
        }

        public uint Minor
        {
            get { return m_v2; }
        }

        public uint Revision
        {
            get { return m_v3; }
        }

        public uint Build
        {
            get { return m_v4; }
        }

        public override string ToString()
        {
            return  m_v1.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "." +
                    m_v2.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "." +
                    m_v3.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "." +
                    m_v4.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
