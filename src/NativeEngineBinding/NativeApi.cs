/*
 * Declares the P/Invoke entry points into the Tesseract C API and the Leptonica image library. It
 * also wraps the few calls that return native C strings, so callers get managed strings. Engine
 * calls take a HandleRef, which keeps the owning managed object alive until the call returns.
 * Leptonica and iterator calls take raw IntPtrs. ReadText is the shared decoder for every native
 * string: it returns null for a null pointer and otherwise decodes UTF-8 bytes up to the
 * terminating zero.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using NativeWrappers;

/// <summary>
/// The calls into the native engine (Tesseract's C API) and its image library (Leptonica).
/// </summary>
internal static class NativeApi
{
    /// <summary>
    /// Library file names, resolved by the runtime's native loader when the first call into each is
    /// made.
    /// </summary>
    private const string Engine = "libtesseract.so.5";
    private const string Images = "liblept.so.5";

    [DllImport(Engine, EntryPoint = "TessBaseAPICreate")]
    public static extern IntPtr CreateEngine();

    [DllImport(Engine, EntryPoint = "TessBaseAPIDelete")]
    public static extern void DeleteEngine(HandleRef handle);

    /// <summary>
    /// Takes the data path, language and mode, plus optional config-file and variable arrays passed
    /// as raw pointers with their counts. A nonzero result means initialisation failed.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPIInit4")]
    public static extern int InitEngine(HandleRef handle, string dataPath, string language, int mode,
        IntPtr configs, int configsSize, IntPtr varNames, IntPtr varValues, UIntPtr varsSize, int setOnlyNonDebugParams);

    [DllImport(Engine, EntryPoint = "TessBaseAPISetVariable")]
    public static extern int SetVariable(HandleRef handle, string name, string value);

    /// <summary>
    /// Binds the same native function as SetVariable but marshals both strings explicitly as
    /// null-terminated UTF-8, which the tests rely on for characters such as ä or €.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPISetVariable")]
    public static extern int SetVariableWide(HandleRef handle,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

    /// <summary>
    /// The int result is the native found flag, and the value comes back through the out parameter.
    /// The two getters that follow work the same way.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPIGetBoolVariable")]
    public static extern int GetBoolVariable(HandleRef handle, string name, out int value);

    [DllImport(Engine, EntryPoint = "TessBaseAPIGetIntVariable")]
    public static extern int GetIntVariable(HandleRef handle, string name, out int value);

    [DllImport(Engine, EntryPoint = "TessBaseAPIGetDoubleVariable")]
    public static extern int GetDoubleVariable(HandleRef handle, string name, out double value);

    /// <summary>
    /// Private because it returns a raw char pointer; GetStringVariable turns that pointer into a
    /// managed string.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPIGetStringVariable")]
    private static extern IntPtr TessBaseAPIGetStringVariable(HandleRef handle, string name);

    [DllImport(Engine, EntryPoint = "TessBaseAPISetImage2")]
    public static extern void SetImage(HandleRef handle, IntPtr pix);

    [DllImport(Engine, EntryPoint = "TessBaseAPISetRectangle")]
    public static extern void SetRectangle(HandleRef handle, int left, int top, int width, int height);

    /// <summary>
    /// Passes its string to TessBaseAPIReadConfigFile, so the options string names a config file
    /// for the engine to read, such as "digits" in the tests.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPIReadConfigFile")]
    public static extern void SetOptions(HandleRef handle, string options);

    /// <summary>
    /// The second argument is an optional progress monitor, and a result of 0 means recognition
    /// succeeded.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessBaseAPIRecognize")]
    public static extern int Recognize(HandleRef handle, IntPtr monitor);

    [DllImport(Engine, EntryPoint = "TessBaseAPIGetIterator")]
    public static extern IntPtr GetIterator(HandleRef handle);

    [DllImport(Engine, EntryPoint = "TessBaseAPIClear")]
    public static extern void Clear(HandleRef handle);

    [DllImport(Engine, EntryPoint = "TessResultIteratorDelete")]
    public static extern void DeleteIterator(IntPtr iterator);

    /// <summary>
    /// Query is marshalled as its int value, so the enum's 0–4 must match the iterator levels the
    /// library expects.
    /// </summary>
    [DllImport(Engine, EntryPoint = "TessResultIteratorConfidence")]
    public static extern float GetConfidence(IntPtr iterator, Query level);

    /// <summary>
    /// Returns newly allocated text that must be released with TessDeleteText, which GetText does.
    /// </summary>
    [DllImport(Engine)]
    private static extern IntPtr TessResultIteratorGetUTF8Text(IntPtr iterator, Query level);

    [DllImport(Engine)]
    private static extern void TessDeleteText(IntPtr text);

    [DllImport(Engine)]
    private static extern IntPtr TessVersion();

    [DllImport(Images)]
    public static extern IntPtr pixCreate(int width, int height, int depth);

    /// <summary>
    /// Takes the pointer by ref so the library can clear the caller's copy after freeing it.
    /// </summary>
    [DllImport(Images)]
    public static extern void pixDestroy(ref IntPtr pix);

    [DllImport(Images)]
    public static extern int pixGetWidth(IntPtr pix);

    [DllImport(Images)]
    public static extern int pixGetHeight(IntPtr pix);

    [DllImport(Images)]
    public static extern int pixGetDepth(IntPtr pix);

    [DllImport(Images)]
    public static extern IntPtr pixGetData(IntPtr pix);

    [DllImport(Images)]
    public static extern int pixGetWpl(IntPtr pix);

    [DllImport(Images)]
    public static extern IntPtr pixGetColormap(IntPtr pix);

    [DllImport(Images)]
    public static extern int pixSetColormap(IntPtr pix, IntPtr colormap);

    [DllImport(Images)]
    public static extern IntPtr pixRemoveColormap(IntPtr pix, int type);

    [DllImport(Images)]
    public static extern IntPtr pixcmapCreate(int depth);

    [DllImport(Images)]
    public static extern void pixcmapDestroy(ref IntPtr colormap);

    [DllImport(Images)]
    public static extern int pixcmapAddRGBA(IntPtr colormap, int red, int green, int blue, int alpha);

    [DllImport(Images)]
    public static extern int pixcmapGetCount(IntPtr colormap);

    /// <summary>
    /// Writes the colour packed as red in the top byte, then green, blue and alpha, which is the
    /// layout PixelColor.FromRgba reads.
    /// </summary>
    [DllImport(Images)]
    public static extern int pixcmapGetRGBA32(IntPtr colormap, int index, out uint value);

    /// <summary>
    /// Gets the version of the native engine.
    /// </summary>
    public static string GetVersion()
    {
        return ReadText(TessVersion());
    }

    public static string GetStringVariable(HandleRef handle, string name)
    {
        return ReadText(TessBaseAPIGetStringVariable(handle, name));
    }

    public static string GetText(IntPtr iterator, Query level)
    {
        // The text is read inside try, and the finally releases the native buffer even if decoding
        // throws.
        IntPtr text = TessResultIteratorGetUTF8Text(iterator, level);
        try
        {
            return ReadText(text);
        }
        finally
        {
            TessDeleteText(text);
        }
    }

    /// <summary>
    /// Sets the engine's <c>log_level</c> variable to the number of the level.
    /// </summary>
    public static void SetLogLevel(HandleRef handle, PriorityLevel level)
    {
        // The level's int value is formatted with the invariant culture, so the string holds plain
        // digits; Normal, for example, gives "2147483647".
        SetVariable(handle, "log_level", ((int)level).ToString(CultureInfo.InvariantCulture));
    }

    private static string ReadText(IntPtr text)
    {
        if (text == IntPtr.Zero)
        {
            return null;
        }

        // Walks to the terminating zero byte to find the length; for example, the bytes 'H' 'i' 0
        // give a length of 2.
        int length = 0;
        while (Marshal.ReadByte(text, length) != 0)
        {
            length++;
        }

        byte[] bytes = new byte[length];
        Marshal.Copy(text, bytes, 0, length);
        // Decoding as UTF-8 keeps multibyte characters intact rather than splitting them into
        // single bytes.
        return Encoding.UTF8.GetString(bytes);
    }
}
