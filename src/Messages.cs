/*
 * Builds message text by filling a caller's format string with arguments and combining the result
 * with a separately formatted numeric code, both through resource-string templates.
 */
using System;

using System.Text;
using System.Runtime.CompilerServices;


namespace Messages
{
    internal static class MessageFormatter
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatMessage(Int32 code, string format, params object[] messageArgs) {
            // The caller's placeholders are filled first, so the finished text is what gets
            // embedded in the outer template.
            String message = string.Format(format, messageArgs);
            String codeText = FormatCode(code);
            return String.Format(
    		ResourceStrings.GetString(352), 
                                    message,
                                    codeText);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatCode(Int32 code) {
            return String.Format(
		    ResourceStrings.GetString(406), 
				                    code);
        }
        #endregion
    }
}
