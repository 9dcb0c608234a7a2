using System;
using System.Runtime.InteropServices;

/// <summary>
/// The result of one scan of a <see cref="NativeEngineBinding.NativeEngine"/>.
/// </summary>
/// <remarks>
/// Dispose of the <see cref="NativeWrappers.NativeHandleWrapper"/> that <see cref="GetResults"/>
/// returns before this result: disposing the result clears the engine's image and results.
/// </remarks>
internal class ScanResult : Disposables.DisposableBase
{
    private NativeEngineBinding.NativeEngine engine;

    internal ScanResult(NativeEngineBinding.NativeEngine engine)
    {
        this.engine = engine;
    }

    /// <summary>
    /// Has the engine recognise the page once and returns what it recognised.
    /// </summary>
    public NativeWrappers.NativeHandleWrapper GetResults()
    {
        this.ThrowIfDisposed();
        HandleRef handle = this.engine.GetNativeHandle();
        int code = NativeApi.Recognize(handle, IntPtr.Zero);
        if (code != 0)
        {
            throw new NativeEngineExceptions.NativeEngineException(
                Messages.MessageFormatter.FormatMessage(code, "The engine could not recognise the image."));
        }

        return new NativeWrappers.NativeHandleWrapper(NativeApi.GetIterator(handle));
    }

    protected override void Dispose(bool disposing)
    {
        HandleRef handle = this.engine.GetNativeHandle();
        if (handle.Handle != IntPtr.Zero)
        {
            NativeApi.Clear(handle);
        }
    }
}
