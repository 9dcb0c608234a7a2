/*
 * Argument checks that throw ArgumentException when a condition fails and return silently
 * otherwise. DebuggerHidden keeps the debugger from stepping into them, so a break shows up in the
 * calling method.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System;


namespace Validation
{
    internal static class ArgumentGuard
    {
        #region Methods

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void RequireNotNull(string parameterName, object value)
        {
            if (value == null)
            {
                throw new ArgumentException(string.Format(ResourceStrings.GetString(514), value));
            }
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void RequireNullOrEmpty(string parameterName, string value)
        {
            // Passes only for null or empty strings and rejects any string with content.
            if (!string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format(ResourceStrings.GetString(514), value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void RequireTrue(string parameterName, Boolean condition)
        {
            if (!condition)
            {
                // No message text is supplied, so the exception identifies the failure only by
                // parameter name.
                throw new ArgumentException(String.Empty, parameterName);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void RequireTrueWithMessage(string parameterName, Boolean condition, string message)
        {
            if (!condition)
            {
                throw new ArgumentException(message, parameterName);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void RequireTrueWithFormat(String parameterName, Boolean condition, String format, params Object[] args)
        {
            if (!condition)
            {
                // string.Format runs only when the check fails, so a passing check never builds
                // the message.
                throw new ArgumentException(string.Format(format, args), parameterName);
            }
        }

        #endregion
    }
}
