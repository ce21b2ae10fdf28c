/*
 * Defines two sequential-layout structs that mirror the Win32 scroll bar records, so that
 * SafeNativeMethods can fill them by reference. Their constructors set cbSize, and for SCROLLINFO
 * also fMask, before the native call. Each struct has value equality over a chosen subset of its
 * fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace PInvoke.ScrollApi
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLBARINFO
    {
        /// <summary>
        /// Byte size of the whole struct; each native call here requires it to be set first.
        /// </summary>
        public uint cbSize;
        public PInvoke.RECT rcScrollBar;
        public int dxyLineButton;
        public int xyThumbTop;
        public int xyThumbBottom;
        public int reserved;
        /// <summary>
        /// Fixed at six elements for marshaling; the constructor allocates a matching array.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 6 )]
        public uint[ ] rgstate;

        /// <summary>
        /// Calling this() zeroes every field first, then the constructor sets RECT and the array,
        /// and sizes the struct before the native call overwrites it in place.
        /// </summary>
        public SCROLLBARINFO(IntPtr handle, uint n) : this ( )
        {
            rcScrollBar = PInvoke.RECT.Empty;
            rgstate = new uint[ 6 ];
            // Marshal.SizeOf measures the marshaled layout, counting rgstate as six uints through
            // SizeConst.
            cbSize = (uint)Marshal.SizeOf( this );
            SafeNativeMethods.GetScrollBarInfo( handle, n, ref this );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode( );
        }

        /// <summary>
        /// Equality ignores cbSize, reserved and rgstate, so two infos whose only difference is
        /// button state compare equal.
        /// </summary>
        private bool Compare(SCROLLBARINFO rhs)
        {
            return dxyLineButton == rhs.dxyLineButton
                && rcScrollBar.Equals( rhs.rcScrollBar )
                && xyThumbBottom == rhs.xyThumbBottom
                && xyThumbTop == rhs.xyThumbTop;
        }

        private static bool Compare(SCROLLBARINFO lhs, SCROLLBARINFO rhs)
        {
            return lhs.dxyLineButton == rhs.dxyLineButton
                && lhs.rcScrollBar.Equals( rhs.rcScrollBar )
                && lhs.xyThumbBottom == rhs.xyThumbBottom
                && lhs.xyThumbTop == rhs.xyThumbTop;
        }

        public override bool Equals(object obj)
        {
            if ( obj == null ) return false;
            // A non-null object of another type makes this unboxing cast throw
            // InvalidCastException rather than return false.
            var item = (SCROLLBARINFO)obj;
            return Compare( item );
        }

        public bool Equals(SCROLLBARINFO p)
        {
            if ( ( object )p == null ) return false;
            return Compare( p );
        }

        public static bool operator ==(SCROLLBARINFO lhs, SCROLLBARINFO rhs)
        {
            if ( ( object )lhs == ( object )rhs )
                return true;

            if ( ( ( object )lhs == null ) || ( ( object )rhs == null ) )
                return false;

            // The result comes from the field comparison below.
            return Compare( lhs, rhs );
        }

        public static bool operator !=(SCROLLBARINFO lhs, SCROLLBARINFO rhs)
        {
            return !( lhs == rhs );
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLINFO
    {
        public uint cbSize;
        public uint fMask;
        public int nMin;
        public int nMax;
        public uint nPage;
        public int nPos;
        public int nTrackPos;

        public override int GetHashCode()
        {
            return base.GetHashCode( );
        }

        /// <summary>
        /// Compares every field except cbSize.
        /// </summary>
        private bool Compare(SCROLLINFO rhs)
        {
            return fMask == rhs.fMask
                && nMax == rhs.nMax
                && nMin == rhs.nMin
                && nPage == rhs.nPage
                && nPos == rhs.nPos
                && nTrackPos == rhs.nTrackPos;
        }

        private static bool Compare(SCROLLINFO lhs, SCROLLINFO rhs)
        {
            return lhs.fMask == rhs.fMask
                && lhs.nMax == rhs.nMax
                && lhs.nMin == rhs.nMin
                && lhs.nPage == rhs.nPage
                && lhs.nPos == rhs.nPos
                && lhs.nTrackPos == rhs.nTrackPos;
        }

        public override bool Equals(object obj)
        {
            if ( obj == null ) return false;
            var item = (SCROLLINFO)obj;
            return Compare( item );
        }

        public bool Equals(SCROLLINFO p)
        {
            if ( ( object )p == null ) return false;
            return Compare( p );
        }

        public static bool operator ==(SCROLLINFO lhs, SCROLLINFO rhs)
        {
            if ( ( object )lhs == ( object )rhs )
                return true;

            if ( ( ( object )lhs == null ) || ( ( object )rhs == null ) )
                return false;

            return Compare( lhs, rhs );
        }

        public static bool operator !=(SCROLLINFO lhs, SCROLLINFO rhs)
        {
            return !( lhs == rhs );
        }

        public SCROLLINFO(IntPtr handle, ScrollEventArgs se) : this ( )
        {
            // A null ScrollEventArgs throws ArgumentNullException before any native call.
            _ = se ?? throw new ArgumentNullException(nameof(se));
            // fMask is set before GetScrollInfo so the call knows which fields to fill.
            fMask = 23;
            cbSize = (uint)Marshal.SizeOf( this );
            // Any orientation other than HorizontalScroll falls to the vertical bar.
            SafeNativeMethods.GetScrollInfo( handle, se.ScrollOrientation == ScrollOrientation.HorizontalScroll ? /* SB.HORZ */ 0 : /* SB.VERT */ 1, ref this );
        }

        public SCROLLINFO(IntPtr handle, ScrollOrientation so) : this ( )
        {
            fMask = 23;
            cbSize = (uint)Marshal.SizeOf( this );
            SafeNativeMethods.GetScrollInfo( handle, so == ScrollOrientation.HorizontalScroll ? /* SB.HORZ */ 0 : /* SB.VERT */ 1, ref this );
        }

        /// <summary>
        /// The caller picks both the bar number n and the mask, which are passed through unchanged.
        /// </summary>
        public SCROLLINFO(IntPtr handle, int n, uint fMask) : this ( )
        {
            cbSize = (uint)Marshal.SizeOf( this );
            this.fMask = fMask;
            SafeNativeMethods.GetScrollInfo( handle, n, ref this );
        }

        /// <summary>
        /// Makes no native call, so all fields other than cbSize and fMask stay zero.
        /// </summary>
        public SCROLLINFO(uint fMask) : this ( )
        {
            cbSize = (uint)Marshal.SizeOf( this );
            this.fMask = fMask;
        }
    }
}
