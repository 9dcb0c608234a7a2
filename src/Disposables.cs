/*
 * Base class for objects that release resources through one protected Dispose(bool) override and
 * notify listeners when disposed. The public Dispose runs cleanup with disposing set to true,
 * marks the object, turns off finalization and raises Disposed. If only the finalizer reaches the
 * object, cleanup runs with false and a warning is traced.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Disposables
{
    internal abstract class DisposableBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set only by the public Dispose, after the override has returned; IsDisposed and
        /// ThrowIfDisposed read it.
        /// </summary>
        private bool m_isDisposed;
        private EventHandler<EventArgs> m_disposed;

        #endregion

        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DisposableBase()
        {
            m_isDisposed = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~DisposableBase()
        {
            // Runs only when Dispose was never called, since Dispose suppresses finalization; the
            // trace records that the object reached the finalizer undisposed.
            Dispose(false);
            Trace.TraceWarning(string.Format(ResourceStrings.GetString(298), this));
        }

        #endregion

        #region Methods

        protected abstract void Dispose(bool disposing);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The flag is set only after the override returns, so if the override throws, the
            // object is not marked disposed and the event is not raised.
            this.Dispose(true);
            m_isDisposed = true;
            GC.SuppressFinalize(this);
            if (m_disposed != null)
            {
                m_disposed(this, EventArgs.Empty);
            }
        }

        public bool IsDisposed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_isDisposed;
            }
        }

        public event EventHandler<EventArgs> Disposed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free update: build the combined delegate from a snapshot and publish it
                // only if no other thread changed the field meanwhile, otherwise retry with the
                // newer value.
                EventHandler<EventArgs> oldValue, newValue;
                do
                {
                    oldValue = m_disposed;
                    newValue = (EventHandler<EventArgs>)Delegate.Combine(oldValue, value);
                } while ((object)Interlocked.CompareExchange(ref m_disposed, newValue, oldValue) != (object)oldValue);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same compare-and-retry loop as add, using Delegate.Remove on the snapshot.
                EventHandler<EventArgs> oldValue, newValue;
                do
                {
                    oldValue = m_disposed;
                    newValue = (EventHandler<EventArgs>)Delegate.Remove(oldValue, value);
                } while ((object)Interlocked.CompareExchange(ref m_disposed, newValue, oldValue) != (object)oldValue);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ThrowIfDisposed()
        {
            if (m_isDisposed)
            {
                throw new ObjectDisposedException(this.ToString());
            }
        }
        #endregion
    }
}
