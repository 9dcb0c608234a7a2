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

        public float Measure(
          Query query)
        {
            return NativeApi.MeasureQuery(this.Handle, query);
        }

        public string Describe(
          Query query)
        {
            return NativeApi.DescribeQuery(this.Handle, query);
        }
    }
}
