/*
 * Unit tests for helpers. They cover packed-pixel bit and nibble access, 16-bit colour
 * conversions, argument guards and message formatting, the Disposed event, and value equality of
 * IntRectangle and Vector2F.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Geometry;
using Messages;
using PixelFormats;
using Validation;
using Vectors;
using Xunit;

public class RulesTests
{
    [Fact]
    public unsafe void PixelOperationsReadAndWritePackedPixels()
    {
        using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
        {
            Assert.Equal(24, PixelOperations.BitsPerPixel(bitmap));
        }

        byte[] data = new byte[2];
        fixed (byte* bytes = data)
        {
            // Pixel 9 is bit 1 of byte 1 counting from the most significant bit, hence 0x40.
            PixelOperations.SetBit1(bytes, 9, 1);
            Assert.Equal(0x40, data[1]);
            Assert.Equal(1, PixelOperations.GetBit1(bytes, 9));
            PixelOperations.SetBit1(bytes, 9, 0);
            Assert.Equal(0, data[1]);
            // Nibble 1 is the low half of byte 0 and nibble 0 the high half, giving 0x5A.
            PixelOperations.SetNibble(bytes, 1, 0xA);
            PixelOperations.SetNibble(bytes, 0, 0x5);
            Assert.Equal(0x5A, data[0]);
            Assert.Equal(0xA, PixelOperations.GetNibble(bytes, 1));
        }

        // 0x7C00 sets all five red bits, which scale to red 255; with no alpha bit, RGB555 comes
        // out opaque as 0xFF0000FF.
        Assert.Equal(0xFF0000FFu, PixelOperations.Rgb555ToRgba(0x7C00));
        // 0x07E0 sets all six green bits of RGB565, giving 0x00FF00FF.
        Assert.Equal(0x00FF00FFu, PixelOperations.Rgb565ToRgba(0x07E0));
        // The top bit of ARGB1555 is alpha: set, blue comes with alpha 255; clear, as in 0x001F,
        // alpha is 0.
        Assert.Equal(0x0000FFFFu, PixelOperations.Argb1555ToRgba(0x801F));
        Assert.Equal(0x0000FF00u, PixelOperations.Argb1555ToRgba(0x001F));
    }

    [Fact]
    public void GuardsAndMessagesFormat()
    {
        Assert.Throws<ArgumentException>(() => ArgumentGuard.RequireNotNull("value", null));
        ArgumentGuard.RequireNotNull("value", 1);
        Assert.Throws<ArgumentException>(() => ArgumentGuard.RequireNullOrEmpty("value", "x"));
        ArgumentGuard.RequireNullOrEmpty("value", "");
        Assert.Equal("flag", Assert.Throws<ArgumentException>(() => ArgumentGuard.RequireTrue("flag", false)).ParamName);
        ArgumentException error = Assert.Throws<ArgumentException>(() => ArgumentGuard.RequireTrueWithFormat("flag", false, "bad {0}", 3));
        Assert.StartsWith("bad 3", error.Message);
        Assert.StartsWith("plain", Assert.Throws<ArgumentException>(() => ArgumentGuard.RequireTrueWithMessage("flag", false, "plain")).Message);

        // The formatted message starts with the filled-in text and ends with the formatted code.
        string message = MessageFormatter.FormatMessage(7, "a {0}", "b");
        Assert.StartsWith("a b", message);
        Assert.EndsWith(MessageFormatter.FormatCode(7), message);
        Assert.Contains("7", MessageFormatter.FormatCode(7));
    }

    [Fact]
    public void DisposableRaisesDisposed()
    {
        ImageData image = ImageData.Create(1, 1, 8);
        int raised = 0;
        // Dispose raises Disposed exactly once and sets IsDisposed.
        image.Disposed += (sender, e) => raised++;
        Assert.False(image.IsDisposed);
        image.Dispose();
        Assert.True(image.IsDisposed);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void ValueTypesCompareByValue()
    {
        // FromEdges takes left, top, right and bottom, so right 4 and bottom 7 give width 3 and
        // height 5.
        IntRectangle rectangle = IntRectangle.FromEdges(1, 2, 4, 7);
        Assert.Equal(new IntRectangle(1, 2, 3, 5), rectangle);
        Assert.True(rectangle == new IntRectangle(1, 2, 3, 5));
        // Swapping width and height makes the rectangles unequal.
        Assert.True(rectangle != new IntRectangle(1, 2, 5, 3));
        Assert.Equal(4, rectangle.Right);
        Assert.Equal(7, rectangle.Bottom);
        // Equals returns false for an object of another type rather than throwing.
        Assert.False(rectangle.Equals("rectangle"));

        Assert.True(new Vector2F(1, 2) == new Vector2F(1, 2));
        Assert.True(new Vector2F(1, 2) != new Vector2F(2, 1));
        Assert.False(new Vector2F(1, 2).Equals(new IntRectangle()));
    }
}
