/*
 * Tests conversion between System.Drawing bitmaps and ImageData in both directions. It covers
 * colour and indexed bitmaps, 1-bit packing, refusal of an unsupported format, the alpha option,
 * grey output for palette-less 8-bit images, and palette removal by Prepare. The helpers reach raw
 * rows directly: Row steps the native buffer by words per line, and SetByte writes into a locked
 * bitmap row.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PixelFormats;
using Xunit;

public class ConversionTests
{
    /// <summary>
    /// Arithmetic on a uint pointer counts in 32-bit words, so row r starts r × wordsPerLine words
    /// from the start of the data.
    /// </summary>
    private static unsafe uint* Row(PixelBuffer buffer, int row)
    {
        return (uint*)buffer.GetData() + row * buffer.GetWordsPerLine();
    }

    private static unsafe void SetByte(Bitmap bitmap, int row, int index, byte value)
    {
        // Locks the whole bitmap in its own format and offsets by Stride, because rows can carry
        // padding beyond the pixel bytes.
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        ((byte*)data.Scan0 + row * data.Stride)[index] = value;
        bitmap.UnlockBits(data);
    }

    /// <summary>
    /// A 24-bit bitmap stores no alpha, so the packed pixel reads alpha 255, while 32-bit ARGB
    /// keeps the 40 that was set.
    /// </summary>
    [Theory]
    [InlineData(PixelFormat.Format32bppArgb, 40)]
    [InlineData(PixelFormat.Format24bppRgb, 255)]
    public unsafe void ConvertsColorBitmap(PixelFormat format, int alpha)
    {
        using (Bitmap bitmap = new Bitmap(3, 2, format))
        {
            bitmap.SetPixel(2, 1, Color.FromArgb(40, 10, 20, 30));
            using (ImageData image = BitmapAdapter.FromBitmap(bitmap))
            {
                Assert.Equal(32, image.GetDepth());
                // At depth 32 each pixel is one word, so pixel (2,1) is word 2 of row 1.
                uint pixel = Row(image.GetPixelBuffer(), 1)[2];
                Assert.Equal(PixelOperations.PackRgba(10, 20, 30, (byte)alpha), pixel);
            }
        }
    }

    [Fact]
    public unsafe void ConvertsIndexedBitmapsAndBack()
    {
        using (Bitmap bitmap = new Bitmap(5, 2, PixelFormat.Format8bppIndexed))
        {
            // The Palette getter returns a copy, so the edited palette has to be assigned back
            // before it takes effect.
            ColorPalette palette = bitmap.Palette;
            palette.Entries[5] = Color.FromArgb(255, 1, 2, 3);
            bitmap.Palette = palette;
            SetByte(bitmap, 1, 4, 5);
            using (ImageData image = BitmapAdapter.FromBitmap(bitmap))
            {
                // GetDataByte swaps the byte order within each word (x ^ 3), so index 4 reads the
                // palette index 5 written at (4,1).
                Assert.Equal(5, PixelBuffer.GetDataByte(Row(image.GetPixelBuffer(), 1), 4));
                Assert.Equal(Color.FromArgb(255, 1, 2, 3), (Color)image.GetPalette().GetColor(5));
                using (Bitmap back = new BitmapConversion.BitmapConverter().ToBitmap(image))
                {
                    Assert.Equal(PixelFormat.Format8bppIndexed, back.PixelFormat);
                    Assert.Equal(Color.FromArgb(255, 1, 2, 3), back.GetPixel(4, 1));
                }

                // Prepare swaps the palette image for plain pixels; this 8-bit indexed image comes
                // back as 32-bit with no palette.
                image.Prepare();
                Assert.Null(image.GetPalette());
                Assert.Equal(32, image.GetDepth());
            }
        }

        // Ten 1-bit pixels fit in two bytes: 0x80 sets pixel 0, and 0x40 in byte 1 sets pixel 9.
        using (Bitmap bitmap = new Bitmap(10, 1, PixelFormat.Format1bppIndexed))
        {
            SetByte(bitmap, 0, 0, 0x80);
            SetByte(bitmap, 0, 1, 0x40);
            using (ImageData image = BitmapAdapter.FromBitmap(bitmap))
            {
                Assert.Equal(0x40, PixelBuffer.GetDataByte(Row(image.GetPixelBuffer(), 0), 1));
                using (Bitmap back = new BitmapConversion.BitmapConverter().ToBitmap(image))
                {
                    for (int x = 0; x < 10; x++)
                    {
                        Assert.Equal(bitmap.GetPixel(x, 0), back.GetPixel(x, 0));
                    }
                }
            }
        }
    }

    [Fact]
    public void RefusesUnsupportedFormat()
    {
        using (Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format16bppRgb565))
        {
            Assert.Throws<InvalidOperationException>(() => BitmapAdapter.FromBitmap(bitmap));
        }
    }

    /// <summary>
    /// With IncludeAlpha false the bitmap reads alpha 255; with it true the stored alpha 7 comes
    /// through.
    /// </summary>
    [Theory]
    [InlineData(false, 255)]
    [InlineData(true, 7)]
    public unsafe void ConvertsImageDataToBitmap(bool includeAlpha, int alpha)
    {
        using (ImageData image = ImageData.Create(3, 2, 32))
        {
            PixelBuffer.SetPixel(Row(image.GetPixelBuffer(), 1), 2, PixelOperations.PackRgba(10, 20, 30, 7));
            BitmapConversion.BitmapConverter converter = new BitmapConversion.BitmapConverter();
            converter.IncludeAlpha = includeAlpha;
            using (Bitmap bitmap = converter.ToBitmap(image))
            {
                Assert.Equal(Color.FromArgb(alpha, 10, 20, 30), bitmap.GetPixel(2, 1));
            }
        }
    }

    [Fact]
    public unsafe void ConvertsImageDataWithoutPaletteToGreyRamp()
    {
        using (ImageData image = ImageData.Create(3, 1, 8))
        {
            // With no palette, an 8-bit value maps to equal red, green and blue, so 51 gives grey
            // 51 and the untouched pixel 0 gives black.
            PixelBuffer.SetDataByte(Row(image.GetPixelBuffer(), 0), 1, 51);
            using (Bitmap bitmap = new BitmapConversion.BitmapConverter().ToBitmap(image))
            {
                Assert.Equal(Color.FromArgb(255, 51, 51, 51), bitmap.GetPixel(1, 0));
                Assert.Equal(Color.FromArgb(255, 0, 0, 0), bitmap.GetPixel(0, 0));
            }
        }
    }
}
