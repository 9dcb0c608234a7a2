/*
 * Keeps the library's fixed message and label texts in one read-only dictionary keyed by number,
 * and returns a text by its key; several texts hold {0} or {1} placeholders that are left unfilled
 * here.
 */
using System.Collections.Generic;

/// <summary>
/// The fixed texts of the library, each under its number.
/// </summary>
internal static class ResourceStrings
{
    private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
    {
        { 0, "The pixel format {0} is not supported." },
        { 108, "bitmap" },
        { 124, "Palette entry {0} could not be added." },
        { 194, "The pixel format {0} of the source bitmap is not supported." },
        { 298, "{0} was not disposed." },
        { 352, "{0} {1}" },
        { 406, "(error code {0})" },
        { 514, "The argument value '{0}' is not valid." },
        { 3660, "FALSE" },
        { 3674, "TRUE" },
        { 3686, "D" },
        { 3692, "R" },
        { 3698, "/" },
        { 3704, "\\" },
        { 3710, "The engine could not be started." },
        { 3790, "image" },
        { 3804, "The region must lie within the image." },
        { 3938, "rectangle" },
        { 3972, "A previous result is still open: dispose of it first." },
    };

    public static string GetString(int key)
    {
        // The dictionary indexer is used, so a key missing from the table throws
        // KeyNotFoundException rather than returning null or a default text.
        return texts[key];
    }
}
