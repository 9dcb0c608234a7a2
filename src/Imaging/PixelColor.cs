using System.Drawing;

/// <summary>
/// A colour as the native engine packs it: red in the top byte, then green, blue and alpha.
/// </summary>
internal struct PixelColor
{
    private uint rgba;

    private PixelColor(uint rgba)
    {
        this.rgba = rgba;
    }

    public static PixelColor FromRgba(uint rgba)
    {
        return new PixelColor(rgba);
    }

    public static explicit operator PixelColor(Color color)
    {
        return new PixelColor(PixelFormats.PixelOperations.PackRgba(color.R, color.G, color.B, color.A));
    }

    /// <summary>
    /// Color.FromArgb takes alpha first, whereas this packing holds alpha in the lowest byte.
    /// </summary>
    public static explicit operator Color(PixelColor color)
    {
        return Color.FromArgb(color.GetAlpha(), color.GetRed(), color.GetGreen(), color.GetBlue());
    }

    public byte GetRed()
    {
        return (byte)(this.rgba >> 24);
    }

    public byte GetGreen()
    {
        return (byte)(this.rgba >> 16);
    }

    public byte GetBlue()
    {
        // Shifting and then truncating keeps one byte: 0x0A141E07 gives red 10, green 20, blue 30
        // and alpha 7.
        return (byte)(this.rgba >> 8);
    }

    public byte GetAlpha()
    {
        return (byte)this.rgba;
    }
}
