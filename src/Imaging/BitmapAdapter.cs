using System.Drawing;

/// <summary>
/// Makes the native engine's images from bitmaps.
/// </summary>
internal static class BitmapAdapter
{
    /// <summary>
    /// Uses a fresh converter per call. The caller must dispose the returned image.
    /// </summary>
    public static ImageData FromBitmap(Bitmap bitmap)
    {
        return new BitmapConversion.BitmapConverter().Convert(bitmap);
    }
}
