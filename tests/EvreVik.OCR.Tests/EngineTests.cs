/*
 * Exercises NativeEngine against the installed English data. It covers construction, failure on a
 * language with no data, round trips for each variable type, block- and word-level recognition of
 * rendered text, and scanning by region or with a config. Test images come from DrawText as black
 * text on white. The region test shows that a second scan throws while a ScanResult is still
 * undisposed, so each result is disposed before the next scan.
 */
using System;
using System.Drawing;
using Geometry;
using Messages;
using NativeEngineBinding;
using NativeEngineExceptions;
using NativeWrappers;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// The data path must point at an installed tessdata directory, or every engine constructed
    /// here fails.
    /// </summary>
    internal const string DataPath = "/usr/share/tesseract-ocr/5/tessdata";

    /// <summary>
    /// The caller owns and disposes the returned bitmap; text is drawn at (10,20) in 28-point
    /// DejaVu Sans, so that font must be installed.
    /// </summary>
    internal static Bitmap DrawText(string text, int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (Font font = new Font("DejaVu Sans", 28))
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, 10, 20);
        }

        return bitmap;
    }

    private static string Read(ScanResult result, Query query)
    {
        // The wrapper is disposed before the result, the order ScanResult requires.
        using (NativeHandleWrapper found = result.GetResults())
        {
            return found.GetText(query).Trim();
        }
    }

    [Fact]
    public void StartsOnDataPathAndRefusesLanguageWithoutData()
    {
        // A trailing slash on the data path is accepted.
        using (NativeEngine engine = new NativeEngine(DataPath + "/", "eng"))
        {
            Assert.NotEqual(IntPtr.Zero, engine.GetNativeHandle().Handle);
        }

        // A language with no data makes the constructor throw, with the formatted code 1 in the
        // message.
        NativeEngineException error = Assert.Throws<NativeEngineException>(() => new NativeEngine(DataPath, "xyz"));
        Assert.Contains(MessageFormatter.FormatCode(1), error.Message);
    }

    [Fact]
    public void SetsAndReadsVariables()
    {
        using (NativeEngine engine = new NativeEngine(DataPath, "eng"))
        {
            bool flag;
            int number;
            double real;
            string text;
            // Each setter reports whether the engine accepted the value, and the matching getter
            // reads it back.
            Assert.True(engine.SetBoolVariable("tessedit_do_invert", false));
            Assert.True(engine.TryGetBool("tessedit_do_invert", out flag));
            Assert.False(flag);
            Assert.True(engine.SetIntVariable("tessedit_pageseg_mode", 7));
            Assert.True(engine.TryGetInt("tessedit_pageseg_mode", out number));
            Assert.Equal(7, number);
            Assert.True(engine.SetDoubleVariable("textord_noise_area_ratio", 0.125));
            Assert.True(engine.TryGetDouble("textord_noise_area_ratio", out real));
            Assert.Equal(0.125, real);
            Assert.True(engine.SetVariable("tessedit_char_blacklist", "xyz"));
            Assert.True(engine.TryGetString("tessedit_char_blacklist", out text));
            Assert.Equal("xyz", text);
            // Characters outside ASCII are set through the UTF-8 binding and read back unchanged.
            Assert.True(engine.SetVariableWide("tessedit_char_whitelist", "äöü€"));
            Assert.True(engine.TryGetString("tessedit_char_whitelist", out text));
            Assert.Equal("äöü€", text);

            // Unknown variable names make every setter and getter return false rather than throw.
            Assert.False(engine.SetVariable("no_such_variable", "1"));
            Assert.False(engine.TryGetBool("no_such_variable", out flag));
            Assert.False(engine.TryGetInt("no_such_variable", out number));
            Assert.False(engine.TryGetDouble("no_such_variable", out real));
            Assert.False(engine.TryGetString("no_such_variable", out text));
        }
    }

    [Fact]
    public void ScansBitmap()
    {
        using (NativeEngine engine = new NativeEngine(DataPath, "eng"))
        using (Bitmap bitmap = DrawText("HELLO WORLD", 400, 100))
        using (ScanResult result = engine.ScanBitmap(bitmap))
        using (NativeHandleWrapper found = result.GetResults())
        {
            Assert.Equal("HELLO WORLD", found.GetText(Query.Block).Trim());
            Assert.Equal("HELLO", found.GetText(Query.Word));
            // Confidence is on a 0–100 scale, and a clean render is expected to score at least 50.
            Assert.InRange(found.GetConfidence(Query.Word), 50f, 100f);
            int level;
            // A scan sets log_level to the engine's priority, so the value read back matches it.
            Assert.True(engine.TryGetInt("log_level", out level));
            Assert.Equal((int)engine.GetPriority(), level);
            Assert.StartsWith("5.", engine.GetVersion());
        }
    }

    [Fact]
    public void ScansImageDataByRegionAndOptions()
    {
        using (NativeEngine engine = new NativeEngine(DataPath, "eng"))
        using (Bitmap bitmap = DrawText("CAT        42", 400, 100))
        using (ImageData image = BitmapAdapter.FromBitmap(bitmap))
        {
            Assert.Throws<ArgumentNullException>("image", () => engine.ScanWithRegion(null, new IntRectangle(0, 0, 1, 1)));
            // A rectangle 401 wide exceeds the 400-pixel image, and a negative left edge falls
            // outside it; both are rejected as bad "rectangle" arguments.
            Assert.Throws<ArgumentException>("rectangle", () => engine.ScanWithRegion(image, new IntRectangle(0, 0, 401, 100)));
            Assert.Throws<ArgumentException>("rectangle", () => engine.ScanWithRegion(image, new IntRectangle(-1, 0, 10, 10)));

            // FromEdges(0, 0, 150, 100) covers x 0–150 and the full height, which holds only
            // "CAT".
            ScanResult result = engine.ScanWithRegion(image, IntRectangle.FromEdges(0, 0, 150, 100));
            Assert.Equal("CAT", Read(result, Query.Block));
            // While that result is undisposed, a second scan throws.
            Assert.Throws<InvalidOperationException>(() => engine.Scan(image));
            result.Dispose();
            // After disposal the result refuses to recognise again.
            Assert.Throws<ObjectDisposedException>(() => result.GetResults());

            using (ScanResult all = engine.Scan(image))
            {
                // The wide gap in the drawn text comes back as a single space.
                Assert.Equal("CAT 42", Read(all, Query.Block));
            }

            using (ScanResult digits = engine.ScanWithOptions(image, "digits"))
            {
                Assert.Equal("42", Read(digits, Query.Block));
            }
        }
    }
}
