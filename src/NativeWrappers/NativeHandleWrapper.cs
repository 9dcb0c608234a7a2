/*
 * Forwards each query to the matching NativeApi call, passing the handle held by the base class,
 * and returns that call's result unchanged.
 */
using System;

namespace NativeWrappers
{
    internal sealed class NativeHandleWrapper : NativeHandleBase
    {
        internal NativeHandleWrapper(
          IntPtr handle)
          : base(handle)
        {
        }

        public float GetConfidence(
          Query query)
        {
            return NativeApi.GetConfidence(this.Handle, query);
        }

        public string GetText(
          Query query)
        {
            return NativeApi.GetText(this.Handle, query);
        }
    }
}
