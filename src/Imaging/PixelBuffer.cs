using System;

/// <summary>
/// The pixels of an image in the native engine's layout: rows of 32-bit words,
/// each word holding its bytes most significant first.
/// </summary>
internal class PixelBuffer
{
    /// <summary>
    /// Points into the native image's memory, so it is valid only while that image lives.
    /// </summary>
    private IntPtr data;
    private int wordsPerLine;

    internal PixelBuffer(IntPtr data, int wordsPerLine)
    {
        this.data = data;
        this.wordsPerLine = wordsPerLine;
    }

    public IntPtr GetData()
    {
        return this.data;
    }

    public int GetWordsPerLine()
    {
        return this.wordsPerLine;
    }

    public static unsafe void SetPixel(uint* row, int x, uint value)
    {
        row[x] = value;
    }

    /// <summary>
    /// Sets one byte of the row: an 8-bit pixel, or eight 1-bit pixels.
    /// </summary>
    public static unsafe void SetDataByte(uint* row, int x, byte value)
    {
        ((byte*)row)[x ^ 3] = value;
    }

    /// <summary>
    /// On a little-endian machine, x ^ 3 reverses the bytes within each word: byte 0 is read from
    /// offset 3, and byte 5 from offset 6.
    /// </summary>
    public static unsafe int GetDataByte(uint* row, int x)
    {
        return ((byte*)row)[x ^ 3];
    }

    /// <summary>
    /// x ^ 1 does the same for 16-bit halves: half 0 comes from the upper half of word 0.
    /// </summary>
    public static unsafe int GetDataTwoBytes(uint* row, int x)
    {
        return ((ushort*)row)[x ^ 1];
    }
}
