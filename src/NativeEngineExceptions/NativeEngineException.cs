#pragma warning restore 1591
#pragma warning disable 1591, 3021
using System;
using System.Security;
using System.Drawing.Imaging;

namespace NativeEngineExceptions {
#line default
#line hidden
    
    /// <summary>
    /// Represents the error that occurs when the native engine cannot be initialized.
    /// </summary>
    internal class NativeEngineException : global::System.Exception, global::System.Runtime.Serialization.ISerializable {
        
#line 14 "EvreVik.OCR.Trial"
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException() {
        }
        
#line 25 "EvreVik.OCR.Trial"
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException(string message) : 
                base(message) {
        }
        
#line 33 "EvreVik.OCR.Trial"
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException(string message, global::System.Exception innerException) : 
                base(message, innerException) {
        }
        
#line 44 "EvreVik.OCR.Trial"
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected NativeEngineException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context) {
        }
    }
}
#pragma warning restore 1591
