// Stands in for the native imaging engine that Valvobex.Cronos.ImageProcessing was linked with: its
// memory functions, image rotation and alpha blending of 32-bit pixels, the smoothing used by the
// multi-resolution registration, and the opaque native objects Panorama holds pointers to.
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.ImageProcessing
{
    internal struct NativeContext
    {
    }

    internal struct NativeCanvas
    {
    }

    internal struct BufferDescriptor
    {
    }

    internal static unsafe class NativeMethods
    {
        internal static void* Allocate(ulong size)
        {
            return Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
        }

        internal static void Free(void* block)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }

        /// <summary>Rotates a 32-bit image about its centre by angle degrees into a target of the same size.</summary>
        internal static void RotateImage(byte* source, int sourceStride, byte* target, int targetStride, int width, int height, float angle)
        {
            double radians = angle * Math.PI / 180.0, cos = Math.Cos(radians), sin = Math.Sin(radians);
            double cx = (width - 1) / 2.0, cy = (height - 1) / 2.0;
            for (int y = 0; y < height; y++)
            {
                uint* row = (uint*)(target + y * targetStride);
                for (int x = 0; x < width; x++)
                {
                    int sx = (int)Math.Round(cos * (x - cx) + sin * (y - cy) + cx);
                    int sy = (int)Math.Round(-sin * (x - cx) + cos * (y - cy) + cy);
                    row[x] = sx >= 0 && sy >= 0 && sx < width && sy < height ? ((uint*)(source + sy * sourceStride))[sx] : 0u;
                }
            }
        }

        /// <summary>
        /// Blends a 32-bit image into the target at (targetX, targetY) with the given weight; pixels whose
        /// alpha is zero (outside a rotated image) are skipped when skipTransparent is set.
        /// </summary>
        internal static void BlendImage(byte* source, int sourceStride, int width, int height, byte* target, int targetStride, int targetX, int targetY, float weight, int blending, int imageIndex, bool skipTransparent)
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    byte* s = source + y * sourceStride + x * 4;
                    byte* t = target + (targetY + y) * targetStride + (targetX + x) * 4;
                    if (skipTransparent && s[3] == 0)
                    {
                        continue;
                    }
                    for (int c = 0; c < 4; c++)
                    {
                        t[c] = (byte)(s[c] * weight + t[c] * (1f - weight) + 0.5f);
                    }
                }
            }
        }
    }

    internal static unsafe class ValvobexImg
    {
        internal static void* _malloc(ulong size)
        {
            return NativeMethods.Allocate(size);
        }

        internal static void _free(void* block)
        {
            NativeMethods.Free(block);
        }

        /// <summary>
        /// Low-pass filters a 16-bit image with a Gaussian of standard deviation sigma (cycles per pixel)
        /// in the frequency domain, i.e. a spatial Gaussian of 1 / (2 pi sigma) pixels, and samples the
        /// result into a bufferWidth x bufferHeight buffer.
        /// </summary>
        internal static void _smoothInFrequencyDomain(ushort* source, int width, int height, int stride, ushort* buffer, int bufferLength, int bufferWidth, int bufferHeight, double sigmaX, double sigmaY)
        {
            double[] kernelX = Kernel(1.0 / (2.0 * Math.PI * sigmaX)), kernelY = Kernel(1.0 / (2.0 * Math.PI * sigmaY));
            for (int by = 0; by < bufferHeight && by * bufferWidth < bufferLength; by++)
            {
                int y = by * height / bufferHeight;
                for (int bx = 0; bx < bufferWidth; bx++)
                {
                    int x = bx * width / bufferWidth;
                    double sum = 0, total = 0;
                    for (int j = 0; j < kernelY.Length; j++)
                    {
                        int yy = Math.Min(height - 1, Math.Max(0, y + j - kernelY.Length / 2));
                        ushort* row = (ushort*)((byte*)source + yy * stride);
                        for (int i = 0; i < kernelX.Length; i++)
                        {
                            int xx = Math.Min(width - 1, Math.Max(0, x + i - kernelX.Length / 2));
                            sum += kernelY[j] * kernelX[i] * row[xx];
                            total += kernelY[j] * kernelX[i];
                        }
                    }
                    buffer[by * bufferWidth + bx] = (ushort)(sum / total + 0.5);
                }
            }
        }

        private static double[] Kernel(double sigma)
        {
            int radius = Math.Max(0, (int)Math.Ceiling(3 * sigma));
            double[] kernel = new double[2 * radius + 1];
            for (int i = -radius; i <= radius; i++)
            {
                kernel[i + radius] = sigma > 0 ? Math.Exp(-i * i / (2 * sigma * sigma)) : 1;
            }
            return kernel;
        }
    }
}
