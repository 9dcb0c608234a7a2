/*
 * Converts an ImageData into a new GDI+ Bitmap. The image depth is mapped to a pixel format, and a
 * palette is set up for indexed formats. The bitmap memory is then locked, and one of four
 * row-by-row pointer copy loops writes the pixels. The only instance state is the IncludeAlpha
 * flag, which affects only the 32-bit path. The copy loops need unsafe code, and callers own the
 * returned bitmap and must dispose it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BitmapConversion
{
    /// <summary>
    /// Create a <see cref="System.Drawing.Bitmap"/> from a <see cref="ImageData"/>.
    /// </summary>
    internal partial class BitmapConverter
    {
        /// <summary>
        /// When false, which is the constructor's default, 32-bit output is forced fully opaque;
        /// when true, the source alpha is kept.
        /// </summary>
        private bool includeAlpha;

        internal BitmapConverter()
        {
            this.includeAlpha = false;
        }

        public bool IncludeAlpha
        {
            get
            {
                return this.includeAlpha;
            }
            set
            {
                this.includeAlpha = value;
            }
        }

        /// <summary>
        /// The returned bitmap matches the image's width, height and depth. If any step after the
        /// bitmap is created throws, the bitmap is disposed before the exception is rethrown, so
        /// the caller never receives a partly filled one.
        /// </summary>
        public Bitmap ToBitmap(ImageData image)
        {
            // This runs first so that an unsupported depth throws before any Bitmap exists,
            // leaving nothing to dispose.
            PixelFormat format = this.GetPixelFormat(image);
            int depth = image.GetDepth();
            Bitmap bitmap = new Bitmap(image.GetWidth(), image.GetHeight(), format);
            BitmapData bitmapData = null;
            try
            {
                // Only the 1 bpp and 8 bpp formats are indexed. Their palette is set before the
                // bits are locked, because the pixel bytes written below are palette indices.
                if ((format & PixelFormat.Indexed) == PixelFormat.Indexed)
                {
                    this.ApplyPalette(image, bitmap);
                }

                PixelBuffer pixels = image.GetPixelBuffer();
                bitmapData = bitmap.LockBits(
                    new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    ImageLockMode.WriteOnly,
                    format);

                // Every depth that GetPixelFormat accepts has a branch here, so the locked bits
                // are always filled.
                if (depth == 32)
                {
                    // The mask is ORed into each alpha byte. For example, with 255 a source alpha
                    // of 0x40 becomes 0xFF, while with 0 it stays 0x40.
                    this.Copy32BppPixels(pixels, bitmapData, (this.includeAlpha ? 0 : 255));
                }
                else if (depth == 16)
                {
                    this.Copy16BppPixels(pixels, bitmapData);
                }
                else if (depth == 8)
                {
                    this.Copy8BppPixels(pixels, bitmapData);
                }
                else if (depth == 1)
                {
                    this.Copy1BppPixels(pixels, bitmapData);
                }

                return bitmap;
            }
            catch (Exception)
            {
                bitmap.Dispose();
                throw;
            }
            finally
            {
                if (bitmapData != null)
                {
                    bitmap.UnlockBits(bitmapData);
                }
            }
        }

        /// <summary>
        /// Each source pixel is a packed 32-bit value. It is split through PixelColor and written
        /// in the blue, green, red, alpha byte order that 32bpp ARGB bitmaps use in memory.
        /// </summary>
        private unsafe void Copy32BppPixels(
            PixelBuffer source,
            BitmapData target,
            int alphaMask)
        {
            int height = target.Height;
            int width = target.Width;
            for (int row = 0; row < height; row++)
            {
                // Source and target rows can have different padding, so each row start is computed
                // separately: the target from Stride, and the source from its words per line times
                // 4 bytes.
                byte* targetLine = (byte*)target.Scan0 + row * target.Stride;
                uint* sourceLine = (uint*)((byte*)source.GetData() + (row * source.GetWordsPerLine()) * 4);
                for (int column = 0; column < width; column++)
                {
                    PixelColor color = PixelColor.FromRgba(*(sourceLine + column));
                    // Shifting by 2 multiplies by 4, the number of bytes per target pixel.
                    byte* pixel = targetLine + (column << 2);
                    *(pixel + 0) = color.GetBlue();
                    *(pixel + 1) = color.GetGreen();
                    *(pixel + 2) = color.GetRed();
                    *(pixel + 3) = (byte)(alphaMask | color.GetAlpha());
                }
            }
        }

        private unsafe void Copy16BppPixels(
            PixelBuffer source,
            BitmapData target)
        {
            int height = target.Height;
            int width = target.Width;
            for (int row = 0; row < height; row++)
            {
                // Pointer arithmetic on an int pointer advances 4 bytes per word, which gives the
                // same row offset as the byte-based multiply by 4 in the other copy loops.
                uint* sourceLine = (uint*)((int*)source.GetData() + row * source.GetWordsPerLine());
                ushort* targetLine = (ushort*)((byte*)target.Scan0 + row * target.Stride);
                for (int column = 0; column < width; column++)
                {
                    ushort value = (ushort)PixelBuffer.GetDataTwoBytes(sourceLine, column);
                    targetLine[column] = value;
                }
            }
        }

        private unsafe void Copy8BppPixels(
            PixelBuffer source,
            BitmapData target)
        {
            int height = target.Height;
            int width = target.Width;
            for (int row = 0; row < height; row++)
            {
                uint* sourceLine = (uint*)((byte*)source.GetData() + (row * source.GetWordsPerLine()) * 4);
                byte* targetLine = (byte*)target.Scan0 + row * target.Stride;
                for (int column = 0; column < width; column++)
                {
                    byte value = (byte)PixelBuffer.GetDataByte(sourceLine, column);
                    *(targetLine + column) = value;
                }
            }
        }

        private unsafe void Copy1BppPixels(
            PixelBuffer source,
            BitmapData target)
        {
            int height = target.Height;
            // Source bytes are copied unchanged, 8 packed pixels per byte, with rounding up for a
            // partial byte. For example, a width of 10 gives 2 bytes per row.
            int bytesPerLine = (target.Width + 7) / 8;
            for (int row = 0; row < height; row++)
            {
                uint* sourceLine = (uint*)((byte*)source.GetData() + (row * source.GetWordsPerLine()) * 4);
                byte* targetLine = (byte*)target.Scan0 + row * target.Stride;
                for (int column = 0; column < bytesPerLine; column++)
                {
                    byte value = (byte)PixelBuffer.GetDataByte(sourceLine, column);
                    *(targetLine + column) = value;
                }
            }
        }

        private void ApplyPalette(
            ImageData image,
            Bitmap bitmap)
        {
            // The Palette getter returns a copy, so the edits below take effect only through the
            // assignment at the end.
            ColorPalette palette = bitmap.Palette;
            int entryCount = palette.Entries.Length;
            int maxIndex = entryCount - 1;
            Palette colormap = image.GetPalette();
            // The image's own colors are used only when they fit. If there are fewer colors than
            // entries, the remaining entries keep their existing values.
            if (colormap != null && colormap.GetCount() <= entryCount)
            {
                for (int count = colormap.GetCount(), index = 0; index < count; index++)
                {
                    palette.Entries[index] = (Color)colormap.GetColor(index);
                }
            }
            else
            {
                for (int index = 0; index < entryCount; index++)
                {
                    // This spreads the entries evenly from black to white. With 256 entries, gray
                    // equals the index; with 2 entries, the colors are 0 and 255.
                    byte gray = (byte)(index * 255 / maxIndex);
                    palette.Entries[index] = Color.FromArgb(gray, gray, gray);
                }
            }

            bitmap.Palette = palette;
        }

        private PixelFormat GetPixelFormat(ImageData image)
        {
            switch (image.GetDepth())
            {
                case 1:
                    return PixelFormat.Format1bppIndexed;
                case 8:
                    return PixelFormat.Format8bppIndexed;
                case 16:
                    return PixelFormat.Format16bppGrayScale;
                case 32:
                    return PixelFormat.Format32bppArgb;
                default:
                    throw new InvalidOperationException(
                        string.Format(
                            "Unknown image depth, {0}).",
                            image.GetDepth()));
            }
        }
    }
}
