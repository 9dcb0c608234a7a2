using System;

/// <summary>
/// The palette of an image: a Leptonica <c>PixColormap</c>.
/// </summary>
internal class Palette : IDisposable
{
    private IntPtr colormap;
    private bool owned;

    internal Palette(IntPtr colormap, bool owned)
    {
        this.colormap = colormap;
        this.owned = owned;
    }

    /// <summary>
    /// Creates an empty palette for an image of the given depth.
    /// </summary>
    public static Palette Create(int depth)
    {
        return new Palette(NativeApi.pixcmapCreate(depth), true);
    }

    public bool TryAddColor(PixelColor color)
    {
        return NativeApi.pixcmapAddRGBA(this.colormap, color.GetRed(), color.GetGreen(), color.GetBlue(), color.GetAlpha()) == 0;
    }

    public int GetCount()
    {
        return NativeApi.pixcmapGetCount(this.colormap);
    }

    public PixelColor GetColor(int index)
    {
        uint value;
        NativeApi.pixcmapGetRGBA32(this.colormap, index, out value);
        return PixelColor.FromRgba(value);
    }

    /// <summary>
    /// Hands the palette over to an image, which frees it from then on.
    /// </summary>
    internal IntPtr TakeOver()
    {
        this.owned = false;
        return this.colormap;
    }

    public void Dispose()
    {
        if (this.owned)
        {
            NativeApi.pixcmapDestroy(ref this.colormap);
            this.owned = false;
        }
    }
}
