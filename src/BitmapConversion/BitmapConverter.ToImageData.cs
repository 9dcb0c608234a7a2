/*
 * Converts a GDI+ Bitmap into a new ImageData whose depth depends on the source pixel format. The
 * 1 and 8 bpp indexed formats keep their depth and palette, while 24 and 32 bpp RGB both become 32
 * bits per pixel. Convert sizes the image, copies any palette, locks the bitmap read-only and
 * hands the locked rows to one per-format routine that walks source and target line by line. If a
 * step throws, the partly built image is disposed and the error rethrown. The bitmap is unlocked
 * whenever the lock succeeded.
 */
using System.Runtime.CompilerServices;
using System;

using System.Drawing.Imaging;
using System.Drawing;


namespace BitmapConversion
{
    internal partial class BitmapConverter
    {
        #region Methods
        
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	public ImageData Convert(Bitmap bitmap) {
        		// Runs before anything is allocated, so an unsupported format throws here without
        		// creating an image.
        		int bitsPerPixel = GetTargetBitsPerPixel(bitmap.PixelFormat);
        		ImageData image = ImageData.Create(bitmap.Width, bitmap.Height, bitsPerPixel);
        
        		// Stays null until LockBits succeeds, so the finally block only unlocks a bitmap
        		// that was actually locked.
        		BitmapData data = null;
        
        		try {
        			// The palette is copied first because the indexed routines below copy raw
        			// palette indices rather than colors.
        			if ((bitmap.PixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed) {
            			CopyPalette(bitmap, image);
        			}
        
        			// Locking with the bitmap's own format makes data.PixelFormat match it, so
        			// exactly one branch below applies for each format GetTargetBitsPerPixel
        			// accepted.
        			data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
        
        			PixelBuffer buffer = image.GetPixelBuffer();
        
        			if (data.PixelFormat == PixelFormat.Format32bppArgb) {
            			Convert32bppArgb(data, buffer);
        			} else if (data.PixelFormat == PixelFormat.Format24bppRgb) {
            			Convert24bppRgb(data, buffer);
        			} else if (data.PixelFormat == PixelFormat.Format8bppIndexed) {
            			Convert8bppIndexed(data, buffer);
        			} else if (data.PixelFormat == PixelFormat.Format1bppIndexed) {
            			Convert1bppIndexed(data, buffer);
        			}
        
        			return image;
        
        		} catch (Exception) {
        		  	// The caller never receives the image on failure, so it is released here; the
        		  	// finally block still runs afterwards and unlocks the bitmap.
        		  	image.Dispose();
        		  	throw;
        		}
        		finally {
        			if (data != null) {
        			   		bitmap.UnlockBits(data);                                            
        			}
        
        		}
        
        	}
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyPalette(Bitmap bitmap, ImageData image) {
        		// Adds each GDI+ palette entry in order to a palette of the image's depth. If an
        		// entry is refused, the exception message carries its index and the partly filled
        		// palette is disposed before rethrowing, so SetPalette only ever receives a fully
        		// filled palette.
        		ColorPalette colorPalette = bitmap.Palette;
        
        		Color[] entries = colorPalette.Entries;
        		Palette palette = Palette.Create(image.GetDepth());
        		try {
            		for (int i = 0; i < entries.Length; ++i) {
                		if (!palette.TryAddColor((PixelColor)entries[i])) {
                    		throw new InvalidOperationException(string.Format(ResourceStrings.GetString(124), i));
                		}
            		}
        
            		image.SetPalette(palette);
        		} catch (Exception) {
         		   palette.Dispose();
         		   throw;
        		}
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetTargetBitsPerPixel(PixelFormat pixelFormat) {
        	switch (pixelFormat) {
            	case PixelFormat.Format1bppIndexed: {
                    	return 1;
                	}
        
            	case PixelFormat.Format8bppIndexed: {
                    	return 8;
                	}
        
            	case PixelFormat.Format24bppRgb:
            	case PixelFormat.Format32bppArgb: {
                    	// Both RGB sources map to 32 bits because the 24 bpp path fills in an
                    	// opaque alpha of 255.
                    	return 32;
                	}
        
            	default: {
                		string message = string.Format(ResourceStrings.GetString(194), pixelFormat);
                    	throw new InvalidOperationException(message);
                	}
        
        	}
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void Convert32bppArgb(BitmapData source, PixelBuffer target) {
            int height = source.Height;
            int width = source.Width;
            for (int row = 0; row < height; ++row) {
                // Rows are addressed by Stride rather than width times four, so any padding GDI+
                // adds after each scan line is skipped; the target likewise advances by its own
                // words per line.
                byte* sourceRow = (byte*)source.Scan0.ToPointer() + row * source.Stride;
                uint* targetRow = (uint*)target.GetData().ToPointer() + row * target.GetWordsPerLine();
                for (int x = 0; x < width; ++x) {
                    byte* pixel = sourceRow + (x << 2);
                    // GDI+ stores 32 bpp ARGB pixels in memory as blue, green, red, alpha;
                    // PackRgba reorders them so red lands in the top byte, e.g. red 255, green
                    // 128, blue 0, alpha 255 packs to 0xFF8000FF.
                    byte blue = *pixel++;
                    byte green = *pixel++;
                    byte red = *pixel++;
                    byte alpha = *pixel++;
                    PixelBuffer.SetPixel(
                        targetRow, x,
                        PixelFormats.PixelOperations.PackRgba(red, green, blue, alpha)
                    );
                }
            }
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void Convert24bppRgb(BitmapData source, PixelBuffer target) {
           	int height = source.Height;
           	int width = source.Width;
           	for (int row = 0; row < height; ++row) {
                byte* sourceRow = (byte*)source.Scan0.ToPointer() + row * source.Stride;
                uint* targetRow = (uint*)target.GetData().ToPointer() + row * target.GetWordsPerLine();
                for (int x = 0; x < width; ++x) {
                    // Three bytes per pixel, so pixel x = 2 starts at byte 6 of the row, again in
                    // blue, green, red order.
                    byte* pixel = sourceRow + x * 3;
                    byte blue = *pixel++;
                    byte green = *pixel++;
                    byte red = *pixel++;
                    PixelBuffer.SetPixel(
                        targetRow, x,
                        PixelFormats.PixelOperations.PackRgba(red, green, blue, 255)
                    );
                }
            }
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void Convert8bppIndexed(BitmapData source, PixelBuffer target) {
            int height = source.Height;
            int width = source.Width;
            for (int row = 0; row < height; ++row) {
                byte* sourceRow = (byte*)source.Scan0.ToPointer() + row * source.Stride;
                uint* targetRow = (uint*)target.GetData().ToPointer() + row * target.GetWordsPerLine();
                for (int x = 0; x < width; ++x) {
                    // Each source byte is a palette index and is stored unchanged into the
                    // target's bytes.
                    byte index = *sourceRow++;
                    PixelBuffer.SetDataByte(targetRow, x, index);
                }
            }
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void Convert1bppIndexed(BitmapData source, PixelBuffer target) {
           	int height = source.Height;
           	// Eight pixels share one byte, so a width of 10 needs (10 + 7) / 8 = 2 bytes per row;
           	// the packed bytes are copied as they are, keeping the source bit order.
           	int byteCount = (source.Width + 7) / 8;
           	for (int row = 0; row < height; ++row) {
                byte* sourceRow = (byte*)source.Scan0.ToPointer() + row * source.Stride;
                uint* targetRow = (uint*)target.GetData().ToPointer() + row * target.GetWordsPerLine();
                for (int x = 0; x < byteCount; ++x) {
                    byte value = PixelFormats.PixelOperations.GetByte(sourceRow, x);
                    PixelBuffer.SetDataByte(targetRow, x, value);
                }
            }
        }
        #endregion
    }
}
