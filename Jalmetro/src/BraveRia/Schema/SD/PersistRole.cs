/*
 * Keeps a control's role as a uint and reads or writes it as the "role" attribute of an
 * IPersistAttributes stream. A shared table pairs each role number with its text form, and the
 * fallback role is the default given to the stream.
 */
using System;
using BraveRia;

namespace BraveRia.Schema.SD {
    public sealed class PersistRole : IPersist {
        public enum EnumRoleType {
            RoleFallback,
            RoleUnprogrammed,
            RoleBands,
            RoleMouse,
            RoleMouseX,
            RoleMouseY,
            RoleDirectional,
            RoleReportAs
        }

        /// <summary>
        /// Numbers 0 to 7 follow the declaration order of EnumRoleType, which lets the RoleType
        /// property cast directly between the enum and the stored uint.
        /// </summary>
        private class CRoleTypeValues : ValidUInt32StringPairs {
            public CRoleTypeValues() {
                Add( 0, "fallback" );
                Add( 1, "unprogrammed" );
                Add( 2, "bands" );
                Add( 3, "mouse" );
                Add( 4, "mouse-x" );
                Add( 5, "mouse-y" );
                Add( 6, "directional" );
                Add( 7, "report-as" );
            }
        }
        private static CRoleTypeValues s_roleType = new CRoleTypeValues();
        private uint m_roleType;

        public EnumRoleType RoleType {
            get { return (EnumRoleType) m_roleType; }
            set { m_roleType = (uint) value; }
        }

        public void Persist( Base node, IPersistAttributes stream, IMsgSink msgSink ) {
            if( stream == null ) throw new ArgumentNullException( "stream" );
            // The shared table is passed in so the stream can convert between the stored number
            // and its text form.
            stream.Persist( node, "role", s_roleType, ref m_roleType, (uint) EnumRoleType.RoleFallback );
        }
    }
}
