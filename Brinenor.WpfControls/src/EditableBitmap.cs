using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// A bitmap drawn pixel by pixel. Colours are packed RRGGBBAA. Drawing goes into a buffer
    /// between Lock and Unlock; Unlock copies the changed area to Source.
    /// </summary>
    public class EditableBitmap
    {
        private readonly WriteableBitmap m_bitmap;
        private readonly int[] m_pixels;
        private Int32Rect m_dirtyRect = Int32Rect.Empty;
        private Int32Rect m_updatedRect = Int32Rect.Empty;

        public EditableBitmap(int width, int height)
        {
            Width = width;
            Height = height;
            // At 96 dpi one device-independent unit is one pixel. Bgra32 stores each pixel as one
            // int of m_pixels, hence the stride of Width * 4 bytes in Unlock.
            m_bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            m_pixels = new int[width * height];
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public ImageSource Source
        {
            get { return m_bitmap; }
        }

        /// <summary>
        /// The area drawn by DrawLine since the last Lock; Empty when nothing was drawn.
        /// </summary>
        public Int32Rect UpdatedRect
        {
            get { return m_updatedRect; }
        }

        public void Lock()
        {
            // Both areas restart empty, so an Unlock with nothing drawn since writes nothing.
            m_dirtyRect = Int32Rect.Empty;
            m_updatedRect = Int32Rect.Empty;
        }

        public void Unlock()
        {
            if (!m_dirtyRect.IsEmpty)
                m_bitmap.WritePixels(m_dirtyRect, m_pixels, Width * 4, m_dirtyRect.X, m_dirtyRect.Y);
        }

        public void Clear(uint colour)
        {
            Clear(colour, new Int32Rect(0, 0, Width, Height));
        }

        public void Clear(uint colour, Int32Rect rect)
        {
            int argb = ToArgb(colour);
            for (int y = rect.Y; y < rect.Y + rect.Height; ++y)
                for (int x = rect.X; x < rect.X + rect.Width; ++x)
                    m_pixels[y * Width + x] = argb;
            m_dirtyRect = Union(m_dirtyRect, rect);
        }

        /// <summary>
        /// Bresenham line; pixels outside the bitmap are skipped.
        /// </summary>
        public void DrawLine(Point start, Point end, uint colour)
        {
            int argb = ToArgb(colour);
            // Coordinates truncate toward zero, so 2.9 draws at pixel 2.
            int x0 = (int)start.X, y0 = (int)start.Y, x1 = (int)end.X, y1 = (int)end.Y;
            // dy is kept negative so that err = dx + dy tracks both axes with one sign test per
            // step.
            int dx = Math.Abs(x1 - x0), dy = -Math.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1;
            int err = dx + dy;

            while (true)
            {
                if (x0 >= 0 && y0 >= 0 && x0 < Width && y0 < Height)
                {
                    m_pixels[y0 * Width + x0] = argb;
                    Int32Rect pixel = new Int32Rect(x0, y0, 1, 1);
                    m_updatedRect = Union(m_updatedRect, pixel);
                    m_dirtyRect = Union(m_dirtyRect, pixel);
                }
                // The end point is drawn before this test, so a zero-length line still sets one
                // pixel.
                if (x0 == x1 && y0 == y1)
                    break;
                int e2 = 2 * err;
                if (e2 >= dy) { err += dy; x0 += sx; }
                if (e2 <= dx) { err += dx; y0 += sy; }
            }
        }

        /// <summary>
        /// RRGGBBAA to the AARRGGBB of a Bgra32 pixel.
        /// </summary>
        private static int ToArgb(uint colour)
        {
            // 0x11223344 becomes 0x44112233: the low alpha byte moves to the top. Stored
            // little-endian, that int reads as B, G, R, A bytes.
            return (int)((colour >> 8) | (colour << 24));
        }

        private static Int32Rect Union(Int32Rect a, Int32Rect b)
        {
            // Empty acts as the identity, so the first pixel or area starts the union.
            if (a.IsEmpty)
                return b;
            if (b.IsEmpty)
                return a;
            int left = Math.Min(a.X, b.X), top = Math.Min(a.Y, b.Y);
            int right = Math.Max(a.X + a.Width, b.X + b.Width), bottom = Math.Max(a.Y + a.Height, b.Y + b.Height);
            return new Int32Rect(left, top, right - left, bottom - top);
        }
    }
}
