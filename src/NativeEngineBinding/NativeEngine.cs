#pragma warning disable 1591, 3021
using System;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace NativeEngineBinding {
    
    /// <summary>
    /// This class provides access to the native recognition engine from .NET.
    /// While this class in NOT thread safe, separate instances can safely be created and run in parallel on different threads.
    /// </summary>
    /// <remarks>
    /// <p>This class can be used to recognize images and process the results.</p>
    /// <p>Note that since instances are using underlying native resources,
    /// they must be disposed once they become unused.</p>
    /// </remarks>
    internal class NativeEngine : global::Disposables.DisposableBase {
        
        /// <summary>
        /// HandleRef keeps this object reachable while a native call is running. A zero pointer
        /// means there is no native engine: either disposal has happened or initialization failed.
        /// </summary>
        private global::System.Runtime.InteropServices.HandleRef handle;
        
        /// <summary>
        /// Counts results that have not been disposed yet. ScanImageCore lets only one be
        /// outstanding, and OnResultDisposed is the only place that decrements it.
        /// </summary>
        private int activeScans;
        
        /// <summary>
        /// Only the value set at construction reaches InitEngine, because Initialize runs only from
        /// the constructor. Later calls to SetScanMode change only what GetScanMode returns.
        /// </summary>
        private global::ScanMode scanMode;
        
        /// <summary>
        /// Sent to the engine at the start of every scan, so a change takes effect on the next
        /// scan.
        /// </summary>
        private global::PriorityLevel priority;
        
        private bool autoPrepare;
        
        /// <summary>
        /// Creates a new engine.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal NativeEngine(string dataPath, string language) {
            // Defaults must be assigned before Initialize runs, because scanMode is passed to
            // InitEngine.
            scanMode = global::ScanMode.Default;
            priority = global::PriorityLevel.Normal;
            autoPrepare = true;
            // The native engine has to exist before Initialize, which uses the handle. If
            // Initialize throws, the constructor throws with it.
            handle = new global::System.Runtime.InteropServices.HandleRef(this, global::NativeApi.CreateEngine());
            Initialize(dataPath, language, scanMode);
        }
        
        /// <summary>
        /// Gets the native engine handle.
        /// </summary>
        /// <returns>The native engine handle.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::System.Runtime.InteropServices.HandleRef GetNativeHandle() {
            // After disposal or a failed initialization, this returns a zero pointer.
            return handle;
        }
        
        /// <summary>
        /// Gets the version reported by the native engine.
        /// </summary>
        /// <returns>The version reported by the native engine.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetVersion() {
            // No engine handle is passed here, so the version does not depend on this instance's
            // state.
            return global::NativeApi.GetVersion();
        }
        
        /// <summary>
        /// Gets the mode passed to the native engine on initialization.
        /// </summary>
        /// <returns>The mode passed to the native engine on initialization.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanMode GetScanMode() {
            return scanMode;
        }
        
        /// <summary>
        /// Sets the mode passed to the native engine on initialization.
        /// </summary>
        /// <param name="value">The mode passed to the native engine on initialization.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetScanMode(global::ScanMode value) {
            scanMode = value;
        }
        
        /// <summary>
        /// Gets the priority level passed to the native engine on each scan.
        /// </summary>
        /// <returns>The priority level passed to the native engine on each scan.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::PriorityLevel GetPriority() {
            return priority;
        }
        
        /// <summary>
        /// Sets the priority level passed to the native engine on each scan.
        /// </summary>
        /// <param name="value">The priority level passed to the native engine on each scan.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPriority(global::PriorityLevel value) {
            priority = value;
        }
        
        /// <summary>
        /// Gets a value indicating whether images are prepared before they are scanned.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if images are prepared before scanning; otherwise, <c>false</c>. Default: <c>true</c>.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetAutoPrepare() {
            return autoPrepare;
        }
        
        /// <summary>
        /// Sets whether images are prepared before they are scanned.
        /// </summary>
        /// <param name="value">`true` if images are prepared before scanning; otherwise, `false`. Default: `true`.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetAutoPrepare(bool value) {
            autoPrepare = value;
        }
        
        /// <summary>
        /// Sets a configuration variable for this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>`true` if the engine accepted the value; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetVariable(string key, string value) {
            // The native call returns nonzero when it accepts the value.
            return global::NativeApi.SetVariable(handle, key, value) != 0;
        }
        
        /// <summary>
        /// Sets a configuration variable for this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>`true` if the engine accepted the value; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetBoolVariable(string key, bool value) {
            // The native side only takes text, so the bool is mapped to one of two fixed resource
            // strings.
            string text = value ? global::ResourceStrings.GetString(3674) : global::ResourceStrings.GetString(3660);
            return global::NativeApi.SetVariable(handle, key, text) != 0;
        }
        
        /// <summary>
        /// Sets a configuration variable for this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>`true` if the engine accepted the value; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetIntVariable(string key, int value) {
            // The number is formatted with InvariantCulture, so the text the engine parses does
            // not depend on the thread's current culture.
            string text = value.ToString(global::ResourceStrings.GetString(3686), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            return global::NativeApi.SetVariable(handle, key, text) != 0;
        }
        
        /// <summary>
        /// Sets a configuration variable for this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>`true` if the engine accepted the value; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetDoubleVariable(string key, double value) {
            // InvariantCulture keeps '.' as the decimal separator. For example, 0.5 is sent as
            // "0.5" and never as "0,5" under a culture that uses commas.
            string text = value.ToString(global::ResourceStrings.GetString(3692), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            return global::NativeApi.SetVariable(handle, key, text) != 0;
        }
        
        /// <summary>
        /// Sets a configuration variable for this engine through the wide-character entry point.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>`true` if the engine accepted the value; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetVariableWide(string key, string value) {
            // Same contract as SetVariable, but the key and value go through the native
            // wide-character entry point.
            return global::NativeApi.SetVariableWide(handle, key, value) != 0;
        }
        
        /// <summary>
        /// Gets a configuration variable from this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">The value read.</param>
        /// <returns>`true` if the property is known to the engine; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryGetBool(string key, out bool value) {
            int raw;
            // A nonzero return means the key is known, and any nonzero raw value maps to true.
            if ((global::NativeApi.GetBoolVariable(handle, key, out raw) != 0)) {
                value = raw != 0;
                return true;
            }
            // An unknown key gives false, which looks the same as a stored false unless the return
            // value is checked.
            value = false;
            return false;
        }
        
        /// <summary>
        /// Gets a configuration variable from this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">The value read.</param>
        /// <returns>`true` if the property is known to the engine; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryGetInt(string key, out int value) {
            // Rely on value only when this returns true.
            return global::NativeApi.GetIntVariable(handle, key, out value) != 0;
        }
        
        /// <summary>
        /// Gets a configuration variable from this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">The value read.</param>
        /// <returns>`true` if the property is known to the engine; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryGetDouble(string key, out double value) {
            // Rely on value only when this returns true.
            return global::NativeApi.GetDoubleVariable(handle, key, out value) != 0;
        }
        
        /// <summary>
        /// Gets a configuration variable from this engine.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">The value read.</param>
        /// <returns>`true` if the property is known to the engine; otherwise, `false`.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryGetString(string key, out string value) {
            // The native side returns null for an unknown key. An empty string still counts as
            // found.
            value = global::NativeApi.GetStringVariable(handle, key);
            return value != null;
        }
        
        /// <summary>
        /// A null or empty path skips trimming and is passed as is. If the path ends with either
        /// resource suffix, exactly one last character is dropped, so a doubled suffix leaves one
        /// behind.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize(string dataPath, string language, global::ScanMode mode) {
            if (!global::System.String.IsNullOrEmpty(dataPath)) {
                if ((dataPath.EndsWith(global::ResourceStrings.GetString(3698), global::System.StringComparison.Ordinal) || dataPath.EndsWith(global::ResourceStrings.GetString(3704), global::System.StringComparison.Ordinal))) {
                    dataPath = dataPath.Substring(0, (dataPath.Length - 1));
                }
            }
            // Here a nonzero return means failure, which is the opposite of the SetVariable
            // convention. The handle is zeroed so Dispose skips DeleteEngine. Finalization is
            // suppressed because the constructor is about to throw.
            if (global::NativeApi.InitEngine(handle, dataPath, language, (int)mode, global::System.IntPtr.Zero, 0, global::System.IntPtr.Zero, global::System.IntPtr.Zero, global::System.UIntPtr.Zero, 0) != 0) {
                handle = new global::System.Runtime.InteropServices.HandleRef(this, global::System.IntPtr.Zero);
                global::System.GC.SuppressFinalize(this);
                throw new global::NativeEngineExceptions.NativeEngineException(global::Messages.MessageFormatter.FormatMessage(1, global::ResourceStrings.GetString(3710), new object[0]));
            }
        }
        
        /// <summary>
        /// Recognizes the entire dimensions of the specified image.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult Scan(global::ImageData image) {
            // Covers the whole image, starting at the origin with the full width and height.
            return ScanImageCore(image, null, new global::Geometry.IntRectangle(0, 0, image.GetWidth(), image.GetHeight()));
        }
        
        /// <summary>
        /// Recognizes the specified rectangle of the image.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="rectangle">The rectangle of the image to recognize.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanWithRegion(global::ImageData image, global::Geometry.IntRectangle rectangle) {
            return ScanImageCore(image, null, rectangle);
        }
        
        /// <summary>
        /// Recognizes the entire dimensions of the specified image; using the specified
        /// options.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="options">The options passed to the engine.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanWithOptions(global::ImageData image, string options) {
            return ScanImageCore(image, options, new global::Geometry.IntRectangle(0, 0, image.GetWidth(), image.GetHeight()));
        }
        
        /// <summary>
        /// Recognizes the specified rectangle of the image; using the specified options.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="options">The options passed to the engine.</param>
        /// <param name="rectangle">The rectangle of the image to recognize.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the image is `null`.
        /// </exception>
        /// <exception cref="System.ArgumentException">Thrown when the rectangle lies outside the image.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">Thrown when a previous result has not been disposed.
        /// </exception>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanImageCore(global::ImageData image, string options, global::Geometry.IntRectangle rectangle) {
            // Checked first, because both Prepare and the bounds test dereference the image.
            if ((image == null)) {
                throw new global::System.ArgumentNullException(global::ResourceStrings.GetString(3790));
            }
            // Preparation runs before the bounds test, so the test uses the image's width and
            // height as they are after Prepare.
            if (autoPrepare) {
                image.Prepare();
            }
            // The rectangle must lie completely inside the image. For example, on an image 100
            // wide, a Right of 100 passes and a Right of 101 is rejected.
            if (((((rectangle.X >= 0) 
                        && (rectangle.Y >= 0)) 
                        && ((rectangle.Right <= image.GetWidth()) 
                        && (rectangle.Bottom <= image.GetHeight()))) == false)) {
                throw new global::System.ArgumentException(global::ResourceStrings.GetString(3804), global::ResourceStrings.GetString(3938));
            }
            // Only one result per engine may be open at a time. The previous result must be
            // disposed before scanning again.
            if ((activeScans > 0)) {
                throw new global::System.InvalidOperationException(global::ResourceStrings.GetString(3972));
            }
            // The slot is taken before the native setup calls. It is released only when the
            // returned result is disposed.
            activeScans++;
            // The priority goes through the log-level entry point and is sent again on every scan.
            global::NativeApi.SetLogLevel(handle, priority);
            global::NativeApi.SetImage(handle, image.GetHandle());
            global::NativeApi.SetRectangle(handle, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            // Null or empty options skip the native options call entirely.
            if (!global::System.String.IsNullOrEmpty(options)) {
                global::NativeApi.SetOptions(handle, options);
            }
            global::ScanResult result = new global::ScanResult(this);
            // Disposing the result releases the single scan slot through OnResultDisposed.
            result.Disposed += OnResultDisposed;
            return result;
        }
        
        /// <summary>
        /// Recognizes the entire dimensions of the specified image.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanBitmap(global::System.Drawing.Bitmap image) {
            // Scans the full bitmap with no options.
            return ScanBitmapWithRegion(image, new global::Geometry.IntRectangle(0, 0, image.Width, image.Height));
        }
        
        /// <summary>
        /// Recognizes the entire dimensions of the specified image; using the specified options.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="options">The options passed to the engine.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanBitmapWithOptions(global::System.Drawing.Bitmap image, string options) {
            // Scans the full bitmap area.
            return ScanBitmapCore(image, options, new global::Geometry.IntRectangle(0, 0, image.Width, image.Height));
        }
        
        /// <summary>
        /// Recognizes the specified rectangle of the image.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="rectangle">The rectangle of the image to recognize.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanBitmapWithRegion(global::System.Drawing.Bitmap image, global::Geometry.IntRectangle rectangle) {
            return ScanBitmapCore(image, null, rectangle);
        }
        
        /// <summary>
        /// Recognizes the specified rectangle of the image; using the specified options.
        /// </summary>
        /// <param name="image">The image to use as input.</param>
        /// <param name="options">The options passed to the engine.</param>
        /// <param name="rectangle">The rectangle of the image to recognize.</param>
        /// <returns>
        /// The scan result.
        /// </returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public global::ScanResult ScanBitmapCore(global::System.Drawing.Bitmap image, string options, global::Geometry.IntRectangle rectangle) {
            // The converted image exists only for this call. The using block disposes it as soon
            // as ScanImageCore returns the result.
            using (global::ImageData data = global::BitmapAdapter.FromBitmap(image)) {
                return ScanImageCore(data, options, rectangle);
            }
        }
        
        /// <summary>
        /// Releases the native engine at most once, and the disposing flag is not consulted. The
        /// zero check turns repeat calls, and instances whose initialization failed, into no-ops.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            if ((handle.Handle != global::System.IntPtr.Zero)) {
                global::NativeApi.DeleteEngine(handle);
                handle = new global::System.Runtime.InteropServices.HandleRef(this, global::System.IntPtr.Zero);
            }
        }
        
        /// <summary>
        /// Releases the scan slot taken in ScanImageCore, which allows the next scan.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnResultDisposed(object sender, global::System.EventArgs e) {
            activeScans--;
        }
    }
}
#pragma warning restore 1591
