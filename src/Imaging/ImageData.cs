using System;

/// <summary>
/// An image of the native engine: a Leptonica <c>Pix</c>.
/// </summary>
internal class ImageData : Disposables.DisposableBase
{
    private const int RemoveColormapBasedOnSource = 4;

    /// <summary>
    /// Zero once destroyed, because pixDestroy clears it through the ref.
    /// </summary>
    private IntPtr pix;

    private ImageData(IntPtr pix)
    {
        this.pix = pix;
    }

    public static ImageData Create(int width, int height, int depth)
    {
        return new ImageData(NativeApi.pixCreate(width, height, depth));
    }

    public int GetWidth()
    {
        return NativeApi.pixGetWidth(this.pix);
    }

    public int GetHeight()
    {
        return NativeApi.pixGetHeight(this.pix);
    }

    public int GetDepth()
    {
        return NativeApi.pixGetDepth(this.pix);
    }

    public IntPtr GetHandle()
    {
        return this.pix;
    }

    public PixelBuffer GetPixelBuffer()
    {
        return new PixelBuffer(NativeApi.pixGetData(this.pix), NativeApi.pixGetWpl(this.pix));
    }

    /// <summary>
    /// Sets the palette of this image, which takes it over.
    /// </summary>
    public void SetPalette(Palette palette)
    {
        // After this the palette no longer holds the colormap. The native image frees it along
        // with itself.
        NativeApi.pixSetColormap(this.pix, palette.TakeOver());
    }

    public Palette GetPalette()
    {
        IntPtr colormap = NativeApi.pixGetColormap(this.pix);
        // Null means the image has no palette.
        return colormap == IntPtr.Zero ? null : new Palette(colormap, false);
    }

    /// <summary>
    /// Gives an image with a palette plain pixels in its place; any other is left as it is.
    /// </summary>
    public void Prepare()
    {
        // The plain copy is made before the old image is freed, and the field then points at the
        // copy. An 8-bit image with a colour palette comes out 32-bit.
        if (NativeApi.pixGetColormap(this.pix) != IntPtr.Zero)
        {
            IntPtr plain = NativeApi.pixRemoveColormap(this.pix, RemoveColormapBasedOnSource);
            NativeApi.pixDestroy(ref this.pix);
            this.pix = plain;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (this.pix != IntPtr.Zero)
        {
            NativeApi.pixDestroy(ref this.pix);
        }
    }
}
