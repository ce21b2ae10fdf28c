/*
 * Converts images between GDI+ Bitmap and WPF BitmapSource or BitmapImage forms, turns them into
 * and out of Base64 PNG text, and scales bitmaps. Each Base64 pair goes through a MemoryStream.
 * GDI+ bitmaps are saved and read directly, while WPF images go through a PngBitmapEncoder and the
 * Serialisation stream helpers. The conversions and decoders copy pixels into new bitmaps, so a
 * returned image does not depend on a stream, pinned buffer or native handle that has already been
 * released.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// This class provides helpers for manipulating images.
    /// </summary>
    static public class ImageHelpers
    {
        static public string SerialiseBitmapAsBase64(Bitmap image)
        {
            byte[] imageData;
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the position at the end of the stream, so rewinding lets the Read
                // below fill imageData from the first byte.
                ms.Seek(0, SeekOrigin.Begin);
                imageData = new byte[ms.Length];
                ms.Read(imageData, 0, (int)ms.Length);
            }
            return Convert.ToBase64String(imageData, Base64FormattingOptions.InsertLineBreaks);
        }

        static public Bitmap DeserialiseBitmapFromBase64(string data)
        {
            Bitmap bmp;
            using(MemoryStream ms = new MemoryStream(Convert.FromBase64String(data)))
            using(Bitmap streamed = new Bitmap(ms))
            {
                // GDI+ needs its source stream for as long as a Bitmap built from it is alive, so
                // the pixels are copied into a new Bitmap before the stream and the streamed
                // bitmap are disposed.
                bmp = new Bitmap(streamed);
            }
            return bmp;
        }

        public static string SerialisePngAsBase64(BitmapImage pngImage)
        {
            string pngStr = null;

            using (var stream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(pngImage) } };
                encoder.Save(stream);
                stream.Position = 0;

                // convert stream to base 64 string
                pngStr = Serialisation.ConvertMemoryStreamToBase64(stream);
                stream.Close();
            }

            return pngStr;
        }

        public static BitmapImage DeserialiseBase64AsPng(string base64Str)
        {
            BitmapImage pngImage = null;

            using (MemoryStream stream = Serialisation.ConvertBase64ToMemoryStream(base64Str))
            {
                stream.Position = 0;
                pngImage = new BitmapImage();
                pngImage.BeginInit();
                // The image gets its own stream over a copy of the bytes, which stays open after
                // the using block disposes the stream decoded from Base64.
                pngImage.StreamSource = new MemoryStream(stream.ToArray());
                pngImage.EndInit();
                stream.Close();
            }

            return pngImage;
        }

        /// <summary>
        /// Convert a Bitmap object into a BitmapSource type object
        /// </summary>
        /// <param name="gdiPlusBitmap">The gdi+ bitmap</param>
        /// <returns>The WPF bitmap</returns>
        static public BitmapSource ConvertToBitmapSource(Bitmap gdiPlusBitmap)
        {            
            if (gdiPlusBitmap == null)
                return null;

            // GetHbitmap creates a new GDI bitmap that the caller owns, so it is deleted as soon
            // as WPF has built its source from it.
            IntPtr hBitmap = gdiPlusBitmap.GetHbitmap();

            BitmapSource gdiBitmap = Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap, IntPtr.Zero, Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
            SafeNativeMethods.DeleteObject(hBitmap);
            return gdiBitmap;
        }

        static public unsafe Bitmap ConvertToBitmap(System.Windows.Media.ImageSource source)
        {
            BitmapSource bSource = source as BitmapSource;
            bSource = new FormatConvertedBitmap(bSource, PixelFormats.Pbgra32, null, 0);
            // Copy the pixel buffer to a pinned byte[].
            int width = bSource.PixelWidth;
            int height = bSource.PixelHeight;
            // This is the number of bytes per row. With Pbgra32 it is width*4, so a 100x50 image
            // gets a stride of 400 and a 20000-byte buffer.
            int stride = width * ((bSource.Format.BitsPerPixel + 7) / 8);
            byte[] buffer = new byte[height * stride];
            bSource.CopyPixels(buffer, stride, 0);

            // Create the Bitmap instance
            Bitmap bitmap;
            fixed (byte* ptr = buffer)
            {
                IntPtr intPtr = new IntPtr(ptr);

                // view only wraps the pinned buffer, so new Bitmap(view) copies the pixels into
                // memory that stays valid after the fixed block ends.
                using (Bitmap view = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, intPtr))
                {
                    bitmap = new Bitmap(view);
                }
            }
            return bitmap;
        }

        public static Bitmap Resize(Bitmap bitmap, int width, int height, ResizeFlags flags)
        {
            int newWidth = width;
            int newHeight = height;

            // Only keep if smaller...

            if ((flags & ResizeFlags.ShrinkOnly) > 0 && bitmap.Width < width && bitmap.Height < height)
            {
                return (Bitmap)bitmap.Clone();
            }

            // Maintain aspect ratio...

            if ((flags & ResizeFlags.KeepAspectRatio) > 0)
            {
                try
                {
                    // The side that would overflow the target box is shrunk. For a 400x200 source
                    // into 100x100, wRatio 0.5 is not above hRatio 1, so the result is 100x50; a
                    // 200x400 source gives 50x100.
                    float wRatio = (float)bitmap.Height / (float)bitmap.Width;
                    float hRatio = (float)height / (float)width;
                    if (wRatio > hRatio)
                        newWidth = (int)(newHeight / wRatio);
                    else
                        newHeight = (int)(newWidth * wRatio);
                }
                catch
                { }
            }

            // Return the resized image...
            return (Bitmap)bitmap.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);
        }

        /// <summary>
        /// Flags can be combined. None makes Resize stretch the bitmap to exactly width x height.
        /// </summary>
        [Flags]
        public enum ResizeFlags
        {
            None = 0,
            KeepAspectRatio = 1,
            ShrinkOnly = 2
        }
    }
}
