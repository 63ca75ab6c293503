using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Makes a drag cursor that looks like a given element.
    /// </summary>
    public static class CursorHelper
    {
        /// <summary>
        /// Renders the element at the given scale and wraps the picture in a cursor file (a PNG
        /// entry) whose hot spot is the given point of the element, scaled alike.
        /// </summary>
        public static Cursor CreateCursor(UIElement uiElement, double hotSpotX, double hotSpotY, double scale = 1)
        {
            Size size = uiElement.RenderSize;
            int width = Math.Max(1, (int)Math.Ceiling(size.Width * scale));
            int height = Math.Max(1, (int)Math.Ceiling(size.Height * scale));

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(uiElement), null, new Rect(0, 0, width, height));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            byte[] png;
            using (MemoryStream pngStream = new MemoryStream())
            {
                encoder.Save(pngStream);
                png = pngStream.ToArray();
            }

            MemoryStream cursorStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(cursorStream);
            // File header: reserved, type 2 (cursor), one image.
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            // Directory entry: size (0 means 256), no palette, hot spot, data length and offset.
            writer.Write((byte)(width >= 256 ? 0 : width));
            writer.Write((byte)(height >= 256 ? 0 : height));
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)Math.Round(hotSpotX * scale));
            writer.Write((short)Math.Round(hotSpotY * scale));
            writer.Write(png.Length);
            writer.Write(22);
            writer.Write(png);
            writer.Flush();
            cursorStream.Position = 0;
            return new Cursor(cursorStream);
        }
    }
}
