using System;

namespace NativeWrappers
{
    /// <summary>
    /// Holds a result iterator of the native engine and frees it when disposed.
    /// </summary>
    internal abstract class NativeHandleBase : Disposables.DisposableBase
    {
        private IntPtr handle;

        protected NativeHandleBase(IntPtr handle)
        {
            this.handle = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this.handle;
            }
        }

        /// <summary>
        /// Zeroing the handle after the delete makes a second dispose do nothing, so the iterator
        /// is never deleted twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.handle != IntPtr.Zero)
            {
                NativeApi.DeleteIterator(this.handle);
                this.handle = IntPtr.Zero;
            }
        }
    }
}
