/*
 * Reports that the native engine failed to start; the engine's initialization throws it, with a
 * formatted message, when the native init call returns a nonzero status. Each constructor forwards
 * to the matching System.Exception constructor and adds no state.
 */
#pragma warning disable 1591, 3021
using System;
using System.Security;
using System.Drawing.Imaging;

namespace NativeEngineExceptions {
    
    /// <summary>
    /// Represents the error that occurs when the native engine cannot be initialized.
    /// </summary>
    internal class NativeEngineException : global::System.Exception, global::System.Runtime.Serialization.ISerializable {
        
        /// <summary>
        /// Leaves Message at the base class's default text.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException() {
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException(string message) : 
                base(message) {
        }
        
        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeEngineException(string message, global::System.Exception innerException) : 
                base(message, innerException) {
        }
        
        /// <summary>
        /// Used when deserializing; the base class restores every field, since this type adds none.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected NativeEngineException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context) {
        }
    }
}
#pragma warning restore 1591
