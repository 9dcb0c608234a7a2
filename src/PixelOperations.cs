/*
 * Low-level helpers that read and write pixels in raw memory and convert packed color formats. The
 * bit and nibble accessors address sub-byte pixels with the most significant bits first, while the
 * byte, 16-bit and 32-bit accessors index whole elements. The color converters all produce the
 * layout PackRgba builds, with red in the top byte and alpha in the lowest.
 */
using System.Runtime.CompilerServices;
using System;

using System.Drawing.Imaging;
using System.Drawing;


namespace PixelFormats
{
    internal static class PixelOperations
    {
        #region Methods

        /// <summary>
        /// Returns the number of bits per pixel of the given bitmap.
        /// </summary>
        /// <param name="bitmap">The bitmap whose pixel format is examined.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int BitsPerPixel(Bitmap bitmap)
        {
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return 1;

                case PixelFormat.Format4bppIndexed:
                    return 4;

                case PixelFormat.Format8bppIndexed:
                    return 8;

                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                    return 16;

                case PixelFormat.Format24bppRgb:
                    return 24;

                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    return 32;

                case PixelFormat.Format48bppRgb:
                    return 48;

                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 64;
            }

            // Reached for any format not listed above, so callers get an ArgumentException for
            // every other layout.
            throw new ArgumentException(string.Format(ResourceStrings.GetString(0), bitmap.PixelFormat), ResourceStrings.GetString(108));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe Byte GetBit1(Byte* data, Int32 index)
        {
            // Pixel 0 is the high bit of byte 0; index 10 reads byte 1, shifts right by 7 - 2 = 5
            // and keeps one bit.
            return (Byte)((data[index >> 3] >> (7 - (index & 7))) & 1);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void SetBit1(Byte* data, Int32 index, Byte value)
        {
            // The bit is cleared first and then ORed in, so the previous value is replaced; only
            // the low bit of value is used.
            Byte* target = data + (index >> 3);
            *target = (Byte)(*target & ~(128 >> (index & 7)));
            *target = (Byte)(*target | ((value & 1) << 7 - (index & 7)));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe Byte GetNibble(Byte* data, Int32 index)
        {
            // Even indices read the high nibble, odd ones the low nibble: index 3 reads byte 1
            // with a shift of 0.
            return (Byte)((data[index >> 1] >> (4 - (4 * (index & 1)))) & 15);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void SetNibble(Byte* data, Int32 index, Byte value)
        {
            // The mask is 0xF0 for even indices and 0x0F for odd ones; since shift binds more
            // loosely than subtraction, value is shifted by 4 - 4 * (index & 1).
            Byte* target = data + (index >> 1);
            *target = (Byte)(*target & ~(240 >> (4 * (index & 1))));
            *target = (Byte)(*target | ((value & 15) << 4 - (4 * (index & 1))));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe Byte GetByte(Byte* data, Int32 index)
        {
            return data[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void SetByte(Byte* data, Int32 index, Byte value)
        {
            data[index] = value;
        }

        /// <summary>
        /// The index counts 16-bit elements, not bytes, because the pointer is typed UInt16*.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe UInt16 GetUInt16(UInt16* data, Int32 index)
        {
            return data[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void SetUInt16(UInt16* data, Int32 index, UInt16 value)
        {
            data[index] = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe UInt32 GetUInt32(UInt32* data, Int32 index)
        {
            return data[index];
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void SetUInt32(UInt32* data, Int32 index, UInt32 value)
        {
            data[index] = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UInt32 Rgb555ToRgba(UInt32 color) { 
  			// Each 5-bit channel is widened to eight bits by repeating its top bits in the low
  			// ones, so 31 becomes 248 | 7 = 255 and 16 becomes 128 | 4 = 132.
  			UInt32 red= ( color &    0x7c00 ) >> 10;
  			UInt32 green= ( color &     0x3e0 ) >>  5;
  			UInt32 blue= ( color &      0x1f );

        
   			// Alpha is a constant 255 because this format has no alpha bit.
   			return   
   			( ( ( red << 3 ) | ( red >> 2 ) ) << 24 ) |
    		( ( ( green << 3 ) | ( green >> 2 ) ) << 16 ) |
    		( ( ( blue << 3 ) | ( blue >> 2 ) ) <<  8 ) |
    		255;
      
      }


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UInt32 Rgb565ToRgba(UInt32 color) {
		  UInt32 red = ( color & 0xf800 ) >> 11;
  		  // Green has six bits here, so it is widened with << 2 | >> 4: 63 becomes 252 | 3 = 255.
  		  UInt32 green = ( color &  0x7e0 ) >>  5;
  		  UInt32 blue = ( color &   0x1f );
  
	   return   
		    ( ( red << 3 | red >> 2 ) << 24 ) |
		    ( ( green << 2 | green >> 4 ) << 16 ) |
    		( ( blue << 3 | blue >> 2 ) <<  8 ) |
    		255;
	}
 
 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UInt32 Argb1555ToRgba( UInt32 color) {
  			// The single alpha bit becomes 255 when set and 0 when clear, through (alpha << 8) -
  			// alpha.
  			UInt32 alpha = ( color & 0x8000 ) >> 15;
  			UInt32 red = ( color & 0x7c00 ) >> 10;
  			UInt32 green = ( color &  0x3e0 ) >>  5;
  			UInt32 blue = ( color &   0x1f );
      

  		return 
    		( ( red << 3 | red >> 2 ) << 24 ) | 
    		( ( green << 3 | green >> 2 ) << 16 ) | 
    		( ( blue << 3 | blue >> 2 ) <<  8 ) | 
    		( alpha << 8 ) - alpha;
      
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UInt32 PackRgba(Byte red, Byte green, Byte blue, Byte alpha) {
	  			// Red fills bits 24 to 31 and alpha bits 0 to 7, so 255, 0, 0, 255 gives
	  			// 0xFF0000FF.
	  			return 
      			( (UInt32)red << 24 ) |
      			( (UInt32)green << 16 ) |
      			( (UInt32)blue <<  8 ) |
      			alpha;
		}

        #endregion
    }
}
