/*
 * Reads the image file named first on the command line and prints the block-level text the native
 * engine finds in it, then the confidence to one decimal. The language and data path are optional
 * and fall back to defaults. It returns 1 on missing arguments or any exception, otherwise 0.
 */
using System;
using System.Drawing;
using NativeEngineBinding;
using NativeWrappers;

/// <summary>
/// Scans an image file and prints the text recognised in it and its confidence.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: ScanImage IMAGE [LANGUAGE] [DATAPATH]");
            return 1;
        }

        string language = args.Length > 1 ? args[1] : "eng";
        string dataPath = args.Length > 2 ? args[2] : "/usr/share/tesseract-ocr/5/tessdata";
        try
        {
            // The usings dispose in reverse order, so the results wrapper is freed before the scan
            // result clears the engine, and the engine before the bitmap.
            using (Bitmap bitmap = new Bitmap(args[0]))
            using (NativeEngine engine = new NativeEngine(dataPath, language))
            using (ScanResult result = engine.ScanBitmap(bitmap))
            using (NativeHandleWrapper found = result.GetResults())
            {
                Console.Write(found.GetText(Query.Block));
                Console.WriteLine("confidence: {0:F1}", found.GetConfidence(Query.Block));
            }

            return 0;
        }
        catch (Exception error)
        {
            Console.Error.WriteLine(error.Message);
            return 1;
        }
    }
}
