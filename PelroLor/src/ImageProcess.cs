/*
 * Inverts image colors, either in place in a GDI+ bitmap or as a new WPF bitmap made from a
 * BitmapSource. The Bitmap overload picks a pointer loop by pixel format. Each loop walks the
 * locked buffer row by row and replaces each of the first three bytes of a pixel with 255 minus
 * its value.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Ink;
using System.Windows.Shapes;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Drawing.Rectangle;

namespace PelroLor
{
    class ImageProcess
    {
        /// <summary>
        /// Only 32bpp RGB and 24bpp RGB are handled; a bitmap in any other pixel format is returned
        /// from unchanged.
        /// </summary>
        public static void Invert(Bitmap bImage)
        {
            switch (bImage.PixelFormat)
            {
                case PixelFormat.Format32bppRgb:
                    Invert_32Rgb(bImage);
                    break;
                case PixelFormat.Format24bppRgb:
                    Invert_24Rgb(bImage);
                    break;
            }
        }

        private static unsafe void Invert_32Rgb(Bitmap bImage)
        {
            BitmapData imageData = bImage.LockBits(new Rectangle(0, 0, bImage.Width, bImage.Height), ImageLockMode.ReadOnly, bImage.PixelFormat);
            int hei = bImage.Height;
            int wid = bImage.Width;
            int bppOffset = bImage.Width * 4;
            // Rows in the locked buffer may be padded, so Stride can exceed width times 4. Offset
            // is that padding, added after each row so the pointer lands on the next row's first
            // pixel; it is zero whenever Stride equals width times 4.
            int offset = imageData.Stride - bppOffset;
            byte* scan0 = (byte*)imageData.Scan0;
            for (int y = 0; y < hei; y++)
            {
                for (int x = 0; x < wid; x++)
                {
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                    // The fourth byte of each pixel is stepped over unchanged.
                    ++scan0;
                }
                scan0 += offset;
            }
            bImage.UnlockBits(imageData);
        }
        private static unsafe void Invert_24Rgb(Bitmap bImage)
        {

            BitmapData imageData = bImage.LockBits(new Rectangle(0, 0, bImage.Width, bImage.Height), ImageLockMode.ReadOnly, bImage.PixelFormat);
            int hei = bImage.Height;
            int wid = bImage.Width;
            int bppOffset = bImage.Width * 3;
            // Example: a 24bpp image 5 pixels wide packs 15 bytes per row; with a Stride of 16,
            // offset is 1, and that byte is skipped after each row.
            int offset = imageData.Stride - bppOffset;
            byte* scan0 = (byte*)imageData.Scan0;
            for (int y = 0; y < hei; y++)
            {
                for (int x = 0; x < wid; x++)
                {
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                    *scan0 = (byte)(255 - *scan0);
                    ++scan0;
                }
                scan0 += offset;
            }
            bImage.UnlockBits(imageData);
        }
        public static BitmapSource Invert(BitmapSource image)
        {
            WriteableBitmap bitmap = new WriteableBitmap(image);

            int width = image.PixelWidth;
            int height = image.PixelHeight;
            // This stride is the whole bytes per pixel times the width, with no row padding.
            // CopyPixels and WritePixels both use the same value, so the array holds exactly
            // height rows of width pixels.
            int stride = width * ((image.Format.BitsPerPixel + 7) / 8);

            byte[] newPixels = new byte[height * stride];

            // Copy existing pixel data
            bitmap.CopyPixels(newPixels, stride, 0);

            // Steps one pixel at a time and inverts up to its first three bytes, so a 4-byte pixel
            // such as Bgra32 or Bgr32 keeps its alpha.
            int bytesPerPixel = (image.Format.BitsPerPixel + 7) / 8;
            for (int i = 0; i < newPixels.Length; i += bytesPerPixel)
            {
                for (int c = 0; c < bytesPerPixel && c < 3; c++)
                    newPixels[i + c] = (byte)(255 - newPixels[i + c]);
            }

            // copy adjusted pixel data to bitmap
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), newPixels, stride, 0);
            // Only the new WriteableBitmap receives the inverted pixels; image is only read from.
            return bitmap;
        }

    }
}
