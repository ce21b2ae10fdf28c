/*
 * Static drawing helpers for hit-testing points against rectangles, building rounded, half-rounded
 * and capsule outlines as GraphicsPath objects, mapping file extensions to image formats, scaling
 * images into a bounding box, and drawing text with a soft glow. FillRoundRect and DrawRoundRect
 * build their outline with GetRoundedRect, which hands shapes too small for its corner radius to
 * GetCapsule. The two CreateThumbnail overloads share the same fit-to-box arithmetic and differ
 * only in where the source image comes from and which bitmap they dispose. The methods keep no
 * state between calls, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.VisualBasic.CompilerServices;

namespace Jalmetro.Drawing
{
    /// <summary>
    /// Holds only static members, so the public constructor is never needed to reach them.
    /// </summary>
    public sealed class Graphics
    {
        [System.Diagnostics.DebuggerNonUserCode]
        public Graphics()
        {
        }

        /// <summary>
        /// Both edges count as inside: for a rectangle at (0,0) sized 10x10, the point (10,10)
        /// returns true and (11,10) returns false.
        /// </summary>
        public static bool PointInRect(System.Drawing.Point p, System.Drawing.Rectangle r)
        {
            // Inside this block, a rectangle whose X plus Width overflows int throws
            // OverflowException instead of wrapping around.
            checked
            {
                if (p.X >= r.X & p.X <= r.X + r.Width & p.Y >= r.Y & p.Y <= r.Y + r.Height)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The float overload widens the integer point coordinates to float before comparing, and
        /// the same inclusive-edge rule applies.
        /// </summary>
        public static bool PointInRect(System.Drawing.Point p, System.Drawing.RectangleF r)
        {
            if (p.X >= r.X & p.X <= r.X + r.Width & p.Y >= r.Y & p.Y <= r.Y + r.Height)
                return true;
            else
                return false;
        }

        public static void FillRoundRect(System.Drawing.Graphics g, float Radius, System.Drawing.RectangleF Rect, System.Drawing.Brush Brush)
        {
            // The caller owns the Graphics and the brush, and only the temporary path is disposed
            // here.
            System.Drawing.Drawing2D.GraphicsPath Path = GetRoundedRect(Rect, Radius);
            g.FillPath(Brush, Path);
            Path.Dispose(); Path = null;
        }

        public static void DrawRoundRect(System.Drawing.Graphics g, float Radius, System.Drawing.RectangleF Rect, System.Drawing.Pen Pen)
        {
            System.Drawing.Drawing2D.GraphicsPath Path = GetRoundedRect(Rect, Radius);
            g.DrawPath(Pen, Path);
            Path.Dispose(); Path = null;
        }

        /// <summary>
        /// Radius selects one of three shapes: zero or less gives a plain rectangle, half the
        /// shorter side or more gives a capsule, and anything between gives four quarter-circle
        /// corners.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(System.Drawing.RectangleF Rect, float Radius)
        {
            //Clips the corners of a rectangle to create a rounded rectangle
            //The radius determines the amount of rounding.
            //The path can be used for drawing and/or filling

            checked
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.RectangleF arc;
                float dia;

                // For a 100x40 rectangle the cut-off is 20, so a radius of 10 gives rounded
                // corners, while 20 or more falls through to GetCapsule.
                if (Radius <= 0)
                {
                    //Un-rounded
                    path.AddRectangle(Rect);
                    path.CloseFigure();
                    return path;
                }
                else if (Radius >= (Math.Min(Rect.Width, Rect.Height) / 2.0))
                {
                    //The radius is more than half the smallest dimension, which
                    //means that it is impossible to draw rounded edges, so lets 
                    //create a capsule instead
                    return GetCapsule(Rect);
                }
                else
                {
                    //We are dealing with a true rounded rectangle

                    dia = Radius * 2.0f;

                    //Upper left corner
                    arc = new System.Drawing.RectangleF(Rect.Location, new System.Drawing.SizeF(dia, dia));

                    //Draw upper left arc
                    path.AddArc(arc, 180, 90);

                    //Upper right arc
                    arc.X = Rect.Right - dia;
                    // GDI+ measures arc angles clockwise from the positive x axis. The corners are
                    // therefore added in clockwise order, and the path joins each arc to the next
                    // with a straight edge.
                    path.AddArc(arc, 270, 90);

                    //lower right arc
                    arc.Y = Rect.Bottom - dia;
                    // Moving only Y keeps the X set by the previous step, so the same dia-by-dia
                    // box walks from corner to corner.
                    path.AddArc(arc, 0, 90);

                    //lower left arc
                    arc.X = Rect.Left;
                    path.AddArc(arc, 90, 90);

                    // Closing the figure adds the left edge, which runs from the end of the lower
                    // left arc back to the start of the first arc.
                    path.CloseFigure();
                    return path;
                }
            }
        }

        /// <summary>
        /// Enum to specify which half of the control to round; top or bottom half.
        /// </summary>
        public enum RoundedRectHalf
        {
            Top = 0,
            Bottom = 1
        }

        /// <summary>
        /// Rounds only the chosen half of the rectangle. ForFilling adds shapes that cover that
        /// half's interior down to the middle line, so the resulting path can be filled as a block.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath GetHalfRoundedRect(System.Drawing.RectangleF Rect, float Radius, RoundedRectHalf Half, bool ForFilling)
        {
            checked
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.RectangleF arc;
                float dia;

                // Either out-of-range radius returns a square-cornered rectangle covering the
                // upper half of Rect, whichever Half was asked for.
                if (Radius <= 0 | Radius >= (Math.Min(Rect.Width, Rect.Height) / 2.0))
                {
                    path.AddRectangle(new System.Drawing.RectangleF(Rect.X, Rect.Y, Rect.Width, (Rect.Height / 2)));
                    path.CloseFigure();
                    return path;
                }

                dia = Radius * 2.0f;

                //Upper left corner
                arc = new System.Drawing.RectangleF(Rect.Location, new System.Drawing.SizeF(dia, dia));

                switch (Half)
                {
                    // For Rect (0,0,100,40), radius 5 and ForFilling, the arcs sit in 10x10 boxes
                    // at the top corners. The extra rectangle then starts at y 6 and is 16 high,
                    // reaching y 22, just past the middle line at y 20.
                    case Graphics.RoundedRectHalf.Top:
                        path.AddArc(arc, 180, 90);
                        arc.X = Rect.Right - dia;
                        path.AddArc(arc, 270, 90);
                        if (ForFilling)

                            path.AddRectangle(new System.Drawing.RectangleF(Rect.X, Rect.Y + Radius + 1, Rect.Width, ((Rect.Height / 2) - (Radius)) + 1));

                        break;
                    case Graphics.RoundedRectHalf.Bottom:
                        // The bottom case starts from the upper-left arc box and moves it down
                        // first and then left, so the arcs land in the lower right and then the
                        // lower left corners.
                        arc.Y = Rect.Bottom - dia;
                        path.AddArc(arc, 0, 90);
                        arc.X = Rect.Left;
                        path.AddArc(arc, 90, 90);
                        break;
                }

                // The middle line's end points are rounded to whole pixels, so for odd heights the
                // line can sit half a pixel away from the true middle.
                if (ForFilling)

                    path.AddLine(new System.Drawing.Point((int)Math.Round((double)Rect.X), (int)Math.Round((double)(Rect.Y + Rect.Height / 2))), new System.Drawing.Point((int)Math.Round((double)Rect.Right), (int)Math.Round((double)(Rect.Y + Rect.Height / 2))));

                // CloseAllFigures, not just CloseFigure, is used because the added rectangle
                // starts its own figure and the arcs before it must still be closed.
                path.CloseAllFigures();
                return path;
            }
        }

        /// <summary>
        /// Called from GetRoundedRect once the radius is too large for separate corners. The
        /// shorter side becomes the diameter of two half circles placed at the ends of the longer
        /// side.
        /// </summary>
        static System.Drawing.Drawing2D.GraphicsPath GetCapsule(System.Drawing.RectangleF Rect)
        {
            //Returns a path representing a capsule (rounded rectangle that is far too round)
            //When using this path for filling and drawing, keep in mind that the outline will be
            //drawn outside the dimensions of the bounding rectangle.

            checked
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                try
                {
                    System.Drawing.RectangleF arc;
                    float dia;

                    if (Rect.Width > Rect.Height)
                    {
                        //Horizontal
                        dia = Rect.Height;
                        arc = new System.Drawing.RectangleF(Rect.Location, new System.Drawing.SizeF(dia, dia));
                        // The sweep runs from 90 through 180 to 270 degrees and traces the left
                        // half circle, from the bottom point to the top point. The second arc
                        // traces the right half, and the path draws the straight top and bottom
                        // edges between them.
                        path.AddArc(arc, 90, 180);

                        arc.X = Rect.Right - dia;
                        path.AddArc(arc, 270, 180);
                    }
                    else if (Rect.Height > Rect.Width)
                    {
                        //Vertical
                        dia = Rect.Width;
                        arc = new System.Drawing.RectangleF(Rect.Location, new System.Drawing.SizeF(dia, dia));
                        // A tall shape takes its half circles at the top (180 to 360 degrees) and
                        // bottom (0 to 180 degrees), and the path joins them with the straight
                        // side edges.
                        path.AddArc(arc, 180, 180);

                        arc.Y = Rect.Bottom - dia;
                        path.AddArc(arc, 0, 180);
                    }
                    else
                    {
                        //Circle
                        path.AddEllipse(Rect);
                    }
                }
                catch (Exception ex)
                {
                    //Circle
                    path.AddEllipse(Rect);
                }
                finally
                {
                    // Runs on both the normal and the error path, so every path handed back is
                    // closed.
                    path.CloseFigure();
                }

                return path;
            }
        }

        /// <summary>
        /// Null, empty and unrecognised extensions all give Bmp, so the method always returns a
        /// usable format.
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat ImageFormatFromExtension(string Extension)
        {
            checked
            {
                System.Drawing.Imaging.ImageFormat Format = System.Drawing.Imaging.ImageFormat.Bmp;

                // A string of only spaces or periods is not caught here, but trimming and removing
                // periods leave it empty, it matches no name below, and it still comes back as
                // Bmp.
                if (Extension == null || Extension.Equals(string.Empty))
                    return Format;

                //Strip any periods out of the name and convert to lower case.
                Extension = Extension.Trim().Replace(".", string.Empty).ToLower();
                // After normalising, both ".JPG" and " jpeg " become plain lower-case names that
                // these comparisons can match.
                if (Extension.Equals("bmp"))
                    Format = System.Drawing.Imaging.ImageFormat.Bmp;
                else if (Extension.Equals("gif"))
                    Format = System.Drawing.Imaging.ImageFormat.Gif;
                else if (Extension.Equals("jpg") | (Extension.Equals("jpeg") | Extension.Equals("jpe")))
                    Format = System.Drawing.Imaging.ImageFormat.Jpeg;
                else if (Extension.Equals("png"))
                    Format = System.Drawing.Imaging.ImageFormat.Png;
                else if (Extension.Equals("tiff") | Extension.Equals("tif"))
                    Format = System.Drawing.Imaging.ImageFormat.Tiff;

                return Format;
            }
        }

        /// <summary>
        /// Returns a bitmap scaled to fit inside Width by Height with its proportions kept, or null
        /// if the file cannot be read or any step throws.
        /// </summary>
        public static System.Drawing.Bitmap CreateThumbnail(string Filename, int Width, int Height)
        {
            checked
            {
                System.Drawing.Bitmap FullsizeImage = null;
                System.Drawing.Bitmap NewImage = null;

                //Resize the image aspect ratio using proportionally rule
                try
                {
                    //Open the image
                    using (System.IO.FileStream fs = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        // Copying into a new Bitmap lets the stream and the loaded image be closed
                        // without losing the pixels, since an Image loaded from a stream depends
                        // on that stream staying open.
                        using (System.Drawing.Image LoadedImage = System.Drawing.Image.FromStream(fs))
                            FullsizeImage = new System.Drawing.Bitmap(LoadedImage);
                        fs.Close();
                    }
                    ImageFormat ImageFormat = null;
                    if (FullsizeImage != null)

                        ImageFormat = FullsizeImage.RawFormat;

                    if (FullsizeImage == null)
                        return null;
                    // Only an image strictly smaller than the box on both sides comes back
                    // unscaled. An image that matches the box on just one side is still redrawn at
                    // the computed size.
                    if (FullsizeImage.Width < Width & FullsizeImage.Height < Height)

                        return FullsizeImage;

                    //Calculate proporcional resize factor
                    int NewHeight = 0;
                    // Cross-multiplying compares the image's width-to-height ratio with the box's
                    // ratio without dividing. Inside this checked block, very large products
                    // throw, and the catch turns that into null.
                    int NewWidth = 0;
                    decimal Factor;

                    // The side that needs the smaller factor is fitted to the box, and an image of
                    // the box's shape is scaled by height. For example, 800x600 into 200x200 gives
                    // Factor 0.25 and a 200x150 result, and into 200x50 a 67x50 result.
                    if (FullsizeImage.Width * Height > FullsizeImage.Height * Width)
                    {
                        Factor = Decimal.Divide(new decimal(Width), new decimal(FullsizeImage.Width));
                        NewWidth = Width;
                        decimal tmpDecNewHeight = decimal.Multiply(new decimal(FullsizeImage.Height), Factor);
                        // Convert.ToInt32 on a decimal rounds to the nearest integer and sends
                        // halves to the even neighbour, so a height of 112.5 becomes 112.
                        NewHeight = System.Convert.ToInt32(tmpDecNewHeight);
                    }
                    else
                    {
                        Factor = Decimal.Divide(new decimal(Height), new decimal(FullsizeImage.Height));
                        NewHeight = Height;
                        decimal tmpDecNewWidth = decimal.Multiply(new decimal(FullsizeImage.Width), Factor);
                        NewWidth = System.Convert.ToInt32(tmpDecNewWidth);
                    }

                    //Create new image with best quality settings
                    NewImage = new Bitmap(NewWidth, NewHeight);

                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(NewImage))
                    {
                        //Quality settings

                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        // The white fill comes first, so transparent parts of the source come out
                        // white in the result.
                        g.FillRectangle(System.Drawing.Brushes.White, 0, 0, NewWidth, NewHeight);
                        g.DrawImage(FullsizeImage, 0, 0, NewWidth, NewHeight);
                    }
                    // The source copy is disposed only on this success path. The caller owns the
                    // returned bitmap.
                    FullsizeImage.Dispose();
                }
                catch (Exception ex)
                {
                    //In case of error, just return nothing
                    return null;
                }

                return NewImage;
            }
        }

        /// <summary>
        /// Works like the file overload but starts from a bitmap the caller already holds. When a
        /// new bitmap is made, the caller's original is disposed, and the variable passed by ref
        /// still points to that disposed object.
        /// </summary>
        public static System.Drawing.Bitmap CreateThumbnail(ref System.Drawing.Bitmap OriginalBitmap, int Width, int Height)
        {
            checked
            {
                System.Drawing.Bitmap NewBitmap = null;

                //Resize the image aspect ratio using proportionally rule
                try
                {
                    ImageFormat ImageFormat = null;
                    if (OriginalBitmap != null)
                        ImageFormat = OriginalBitmap.RawFormat;

                    if (OriginalBitmap == null)
                        return null;
                    // When the image already fits, the caller's own bitmap is returned undisposed,
                    // so the result may be the same object that was passed in.
                    if (OriginalBitmap.Width < Width & OriginalBitmap.Height < Height)
                        return OriginalBitmap;

                    //Calculate proporcional resize factor
                    int NewHeight = 0;
                    int NewWidth = 0;
                    decimal Factor;

                    // For a 400x100 image into a 100x100 box, 40000 is greater than 10000, so the
                    // width is fitted. The factor is 0.25 and the result is 100x25.
                    if (OriginalBitmap.Width * Height > OriginalBitmap.Height * Width)
                    {
                        Factor = Decimal.Divide(new decimal(Width), new decimal(OriginalBitmap.Width));
                        NewWidth = Width;
                        decimal dHeight = decimal.Multiply(new decimal(OriginalBitmap.Height), Factor);
                        NewHeight = System.Convert.ToInt32(dHeight);
                    }
                    else
                    {
                        Factor = Decimal.Divide(new decimal(Height), new decimal(OriginalBitmap.Height));
                        NewHeight = Height;
                        decimal dWidth = decimal.Multiply(new decimal(OriginalBitmap.Width), Factor);
                        NewWidth = System.Convert.ToInt32(dWidth);
                    }

                    //Create new image with best quality settings
                    NewBitmap = new Bitmap(NewWidth, NewHeight);

                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(NewBitmap))
                    {
                        //Quality settings

                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        g.FillRectangle(System.Drawing.Brushes.White, 0, 0, NewWidth, NewHeight);
                        g.DrawImage(OriginalBitmap, 0, 0, NewWidth, NewHeight);
                    }
                    // This disposes the caller's bitmap, and the caller must use only the returned
                    // one afterwards.
                    OriginalBitmap.Dispose();
                }
                catch (Exception ex)
                {
                    //In case of error, just return nothing
                    return null;
                }

                return NewBitmap;
            }
        }

        /// <summary>
        /// Draws the text at one fifth of its size into a small offscreen bitmap and then stretches
        /// that bitmap back over Rect with bicubic smoothing, which blurs the glyphs into a glow of
        /// GlowColor.
        /// </summary>
        public static void DrawStringGlow(System.Drawing.Graphics g, string Text, System.Drawing.Color GlowColor, System.Drawing.Font Font, System.Drawing.RectangleF Rect)
        {
            // Rect is divided by five to size the offscreen bitmap, so a 200x50 rectangle gives a
            // 40x10 bitmap. A side under 2.5 rounds to zero, and the Bitmap constructor then
            // throws.
            System.Drawing.Bitmap TempBitmap = new System.Drawing.Bitmap(System.Convert.ToInt32(Rect.Width / 5), System.Convert.ToInt32(Rect.Height / 5), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics TempGraphics;
            System.Drawing.Pen pen = new System.Drawing.Pen(GlowColor, 3);
            System.Drawing.Drawing2D.GraphicsPath outlinePath = new System.Drawing.Drawing2D.GraphicsPath();
            outlinePath.AddString(Text, Font.FontFamily, (int)Font.Style, Font.Size, new System.Drawing.RectangleF(20, 20, Rect.Width, Rect.Height), System.Drawing.StringFormat.GenericTypographic);
            TempGraphics = System.Drawing.Graphics.FromImage(TempBitmap);
            // The 0.2 scale matches the one-fifth bitmap, so the full-size text path drawn through
            // this transform lands inside the small bitmap.
            System.Drawing.Drawing2D.Matrix scale = new System.Drawing.Drawing2D.Matrix(0.2f, 0f, 0f, 0.2f, -0.2f, -0.2f);
            TempGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            TempGraphics.Transform = scale;
            System.Drawing.SolidBrush FontBrush = new System.Drawing.SolidBrush(GlowColor);
            // Outlining with a 3-wide pen before filling thickens the shapes, so the glow spreads
            // beyond the letter edges once stretched.
            TempGraphics.DrawPath(pen, outlinePath);
            TempGraphics.FillPath(FontBrush, outlinePath);
            TempGraphics.Dispose(); TempGraphics = null;
            scale.Dispose(); scale = null;
            pen.Dispose(); pen = null;
            FontBrush.Dispose(); FontBrush = null;
            outlinePath.Dispose(); outlinePath = null;

            // The caller's smoothing and interpolation settings are saved here and restored after
            // the draw, so the glow does not change how later drawing on g looks.
            System.Drawing.Drawing2D.SmoothingMode OriginalSmoothingMode = g.SmoothingMode;
            System.Drawing.Drawing2D.InterpolationMode OriginalInterpolationMode = g.InterpolationMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // Mapping the whole small bitmap onto Rect scales it up five times, and the
            // interpolation set just above is what softens it.
            g.DrawImage(TempBitmap, Rect, new System.Drawing.RectangleF(0f, 0f, (float)TempBitmap.Width, (float)TempBitmap.Height), System.Drawing.GraphicsUnit.Pixel);
            g.SmoothingMode = OriginalSmoothingMode;
            g.InterpolationMode = OriginalInterpolationMode;
            TempBitmap.Dispose(); TempBitmap = null;
        }
    }
}
