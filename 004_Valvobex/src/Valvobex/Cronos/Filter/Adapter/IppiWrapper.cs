/*
 * Forwards raster and flat-buffer operations to routines on Module1, typed as byte, ushort or
 * float pointers. Most image methods take IPixels arguments and pass each one's PixelData (turned
 * into a raw pointer), its Stride, and one Width and Height taken from a single chosen argument.
 * Several methods chain calls on shared scratch images or buffers, and the order of those calls
 * decides what each later step reads. MovingAverage also relies on src32f carrying the previous
 * sample from one call to the next. The allocation helpers hand back Module1 pointers as IntPtr,
 * which are later passed to FreeSignal or Free, and the class keeps no state of its own.
 */
using Valvobex.Cronos.IR.Formats;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
  /// <summary>
  /// Every operation is static and the class has no fields, so an instance is only useful for its
  /// empty Dispose pattern.
  /// </summary>
  public class IppiWrapper : IDisposable
  {
    public IppiWrapper()
    {
    }

    public unsafe static void Copy8u4C(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
    {
      // The IntPtr is turned into a raw pointer with no pinning or checks, so the caller must keep
      // the memory valid for the length of the call. The same applies to every pointer this class
      // forwards.
      Module1.agl((byte*)src.ToPointer(), srcStride, (byte*)dst.ToPointer(), dstStride, width, height);
    }

    public unsafe static void Copy16uC1(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
    {
      Module1.agk((ushort*)src.ToPointer(), srcStride, (ushort*)dst.ToPointer(), dstStride, width, height);
    }

    public unsafe static void Copy8u_C3(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
    {
      Module1.agj((byte*)src.ToPointer(), srcStride, (byte*)dst.ToPointer(), dstStride, width, height);
    }

    public unsafe static void Copy32f_C1(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
    {
      // Strides and sizes are passed through unchanged, and no conversion between element counts
      // and byte counts happens on this side.
      Module1.agi((float*)src.ToPointer(), srcStride, (float*)dst.ToPointer(), dstStride, width, height);
    }

    public unsafe static void Copy32f_C3(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
    {
      Module1.agh((float*)src.ToPointer(), srcStride, (float*)dst.ToPointer(), dstStride, width, height);
    }

    public unsafe static IntPtr Malloc8uSignal(int length)
    {
      // The pointer from Module1.afz is only wrapped, not checked, so whatever it returns, zero
      // included, reaches the caller as an IntPtr.
      byte* single = Module1.afz(length);
      IntPtr intPtr = new IntPtr((void*)single);
      return intPtr;
    }

    public unsafe static IntPtr Malloc32fSignal(int length)
    {
      float* single = Module1.afy(length);
      IntPtr intPtr = new IntPtr((void*)single);
      return intPtr;
    }

    public unsafe static IntPtr Malloc32sSignal(int length)
    {
      // Same wrapping as the two allocators above, with the int pointer from Module1.afx.
      int* numPointer = Module1.afx(length);
      IntPtr intPtr = new IntPtr((void*)numPointer);
      return intPtr;
    }

    public unsafe static void FreeSignal(IntPtr pixels)
    {
      // No zero check is made here, so a zero IntPtr goes to Module1.afw unchanged.
      Module1.afw(pixels.ToPointer());
    }

    public unsafe static void Free(IntPtr pixels)
    {
      // A zero pointer is skipped without any call, so Free(IntPtr.Zero) does nothing, unlike
      // FreeSignal.
      if (pixels.ToPointer() != IntPtr.Zero.ToPointer())
      {
        Module1.aga(pixels.ToPointer());
      }
    }

    public unsafe static void LaplaceFilterBorder(IPixels src, IPixels dst, int kernelSize, IntPtr buffer)
    {
      IntPtr pixelData;
      IntPtr pixelData1;
      // Only a kernelSize of exactly 3 selects Module1.aff, and any other value, such as 5, 0 or
      // -1, goes to Module1.afe. Both paths take the region size from dst, and src's size is never
      // passed.
      if (kernelSize == 3)
      {
        IntPtr intPtr = dst.PixelData;
        pixelData = src.PixelData;
        Module1.aff((float*)pixelData.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, dst.Width, dst.Height, (byte*)buffer.ToPointer());
        return;
      }
      pixelData1 = dst.PixelData;
      IntPtr intPtr1 = src.PixelData;
      Module1.afe((float*)intPtr1.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height, (byte*)buffer.ToPointer());
    }

    public unsafe static void GaussFilterBorder(IPixels src, IPixels dst, int kernelSize, float sigma, IntPtr buffer)
    {
      IntPtr intPtr = dst.PixelData;
      IntPtr pixelData = src.PixelData;
      // Unlike the Laplace and low-pass methods, kernelSize and sigma reach Module1.afi directly,
      // with no branch on this side.
      Module1.afi((float*)pixelData.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, dst.Width, dst.Height, kernelSize, sigma, (byte*)buffer.ToPointer());
    }

    public unsafe static void SobelHorizontal(IPixels src, IPixels dst, IntPtr buffer, int kernelSize)
    {
      IntPtr pixelData;
      IntPtr pixelData1;
      // The split on kernelSize matches the one in LaplaceFilterBorder, but here the region size
      // comes from src rather than dst.
      if (kernelSize == 3)
      {
        IntPtr intPtr = dst.PixelData;
        pixelData = src.PixelData;
        // Module1.abu is also the routine CannyFilter uses to fill dy.
        Module1.abu((float*)pixelData.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, src.Width, src.Height, (byte*)buffer.ToPointer());
        return;
      }
      pixelData1 = dst.PixelData;
      IntPtr intPtr1 = src.PixelData;
      Module1.abo((float*)intPtr1.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, (byte*)buffer.ToPointer());
    }

    public unsafe static void SobelVertical(IPixels src, IPixels dst, IntPtr buffer, int kernelSize)
    {
      IntPtr pixelData;
      IntPtr pixelData1;
      // A kernelSize of 3 selects Module1.abn, and every other value selects Module1.abm, with the
      // region size taken from src.
      if (kernelSize == 3)
      {
        IntPtr intPtr = dst.PixelData;
        pixelData = src.PixelData;
        Module1.abn((float*)pixelData.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, src.Width, src.Height, (byte*)buffer.ToPointer());
        return;
      }
      pixelData1 = dst.PixelData;
      IntPtr intPtr1 = src.PixelData;
      Module1.abm((float*)intPtr1.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, (byte*)buffer.ToPointer());
    }

    public unsafe static void LowPassFilterBorder(IPixels src, IPixels dst, int kernelSize, IntPtr buffer)
    {
      IntPtr pixelData;
      IntPtr pixelData1;
      // The same split on kernelSize as LaplaceFilterBorder: 3 goes to Module1.afb and anything
      // else to Module1.afa, sized from dst.
      if (kernelSize == 3)
      {
        IntPtr intPtr = dst.PixelData;
        pixelData = src.PixelData;
        Module1.afb((float*)pixelData.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, dst.Width, dst.Height, (byte*)buffer.ToPointer());
        return;
      }
      pixelData1 = dst.PixelData;
      IntPtr intPtr1 = src.PixelData;
      Module1.afa((float*)intPtr1.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height, (byte*)buffer.ToPointer());
    }

    public unsafe static void Flip(IntPtr srcDst, int srcDstStride, Size dstRoiSize, uint dwFlipMode)
    {
      // A mode of 0 returns without touching the buffer. Any other value is cast to int, so a mode
      // above int.MaxValue arrives negative, for example 0x80000000 becomes int.MinValue.
      if (dwFlipMode != 0)
      {
        // The buffer is handed on as ushort pointers, and the same pointer and stride serve as
        // both source and destination.
        Module1.aej((ushort*)srcDst.ToPointer(), srcDstStride, dstRoiSize.Width, dstRoiSize.Height, (int)dwFlipMode);
      }
    }

    public unsafe static void AddC(IPixels src, IPixels dst, float value)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // The region size comes from src, and dst's size is not passed.
      Module1.ado((float*)intPtr.ToPointer(), src.Stride, value, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    /// <summary>
    /// Negative values take a separate native path that receives the magnitude, so -5 is passed
    /// as 5 and the native call treats it as a subtraction amount.
    /// </summary>
    public unsafe static void AddC(IPixels src, IPixels dst, int value)
    {
      IntPtr pixelData;
      IntPtr pixelData1;
      if (value >= 0)
      {
        IntPtr intPtr = dst.PixelData;
        pixelData = src.PixelData;
        // The cast runs in the default unchecked context, so values above 65535 wrap: 70000
        // becomes 4464.
        Module1.adq((ushort*)pixelData.ToPointer(), src.Stride, (ushort)value, (ushort*)intPtr.ToPointer(), dst.Stride, src.Width, src.Height, 1);
        return;
      }
      pixelData1 = dst.PixelData;
      IntPtr intPtr1 = src.PixelData;
      // Negating int.MinValue in unchecked arithmetic gives int.MinValue again, and its cast to
      // ushort is 0.
      Module1.adp((ushort*)intPtr1.ToPointer(), src.Stride, (ushort)(-value), (ushort*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, 1);
    }

    public unsafe static void AddC(IPixels srcDst, float value)
    {
      IntPtr pixelData = srcDst.PixelData;
      // Module1.aef is the same routine that the five-argument Sub uses to apply its offset.
      Module1.aef(value, (float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    /// <summary>
    /// In-place counterpart of the overload above, with the same split on sign and the same
    /// magnitude passed for negative values.
    /// </summary>
    public unsafe static void AddC(IPixels srcDst, int value)
    {
      IntPtr pixelData;
      if (value >= 0)
      {
        IntPtr intPtr = srcDst.PixelData;
        Module1.ads((ushort)value, (ushort*)intPtr.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height, 1);
        return;
      }
      pixelData = srcDst.PixelData;
      Module1.adr((ushort)(-value), (ushort*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height, 1);
    }

    public unsafe static void AddC(IntPtr srcDst, float value, int length)
    {
      // The buffer is flat: length counts elements, and no stride or height is involved.
      Module1.afv((float*)srcDst.ToPointer(), value, length);
    }

    public unsafe static void MulC(IPixels src, IPixels dst, float value)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Module1.adu is also the first step of AddWeight, where buffer takes the place of dst.
      Module1.adu((float*)intPtr.ToPointer(), src.Stride, value, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void MulC(IntPtr srcDst, float value, int length)
    {
      // Works on a flat run of length floats in place, like the flat AddC and SubC overloads.
      Module1.afu((float*)srcDst.ToPointer(), value, length);
    }

    public unsafe static void SubC(IPixels srcDst, float value)
    {
      IntPtr pixelData = srcDst.PixelData;
      Module1.aec(value, (float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void SubC(IPixels src, IPixels dst, float value)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // The region size comes from src, and dst's size is not passed.
      Module1.aed((float*)intPtr.ToPointer(), src.Stride, value, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void SubC(IntPtr srcDst, float value, int length)
    {
      Module1.aft((float*)srcDst.ToPointer(), value, length);
    }

    public unsafe static void AddProduct(IPixels src1, IPixels src2, IPixels dst)
    {
      IntPtr pixelData2 = dst.PixelData;
      IntPtr intPtr = src2.PixelData;
      IntPtr intPtr1 = src1.PixelData;
      // Both sources are read as ushort and the destination is written as float, with the region
      // size taken from dst only.
      Module1.adx((ushort*)intPtr1.ToPointer(), src1.Stride, (ushort*)intPtr.ToPointer(), src2.Stride, (float*)pixelData2.ToPointer(), dst.Stride, dst.Width, dst.Height);
    }

    public unsafe static void Add(IPixels src, IPixels srcDst)
    {
      IntPtr pixelData1 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // srcDst is both the second input and the output. The same Module1.adw call closes AddWeight
      // and MovingAverage.
      Module1.adw((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void Mult(IPixels src, IPixels srcDst)
    {
      IntPtr pixelData1 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.adv((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void Sub(IPixels src, IPixels srcDst)
    {
      IntPtr pixelData1 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Unlike Add and Mult, the region size here comes from src rather than srcDst. MovingAverage
      // reuses this same Module1.aee call.
      Module1.aee((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), srcDst.Stride, src.Width, src.Height);
    }

    public unsafe static void Sub(IPixels src1, IPixels src2, IPixels dst, [MarshalAs(UnmanagedType.U1)] bool bAbsValue, float fOffsetValue)
    {
      IntPtr pixelData4 = dst.PixelData;
      IntPtr intPtr = src2.PixelData;
      IntPtr intPtr1 = src1.PixelData;
      // The three steps run in a fixed order: Module1.aeh fills dst, then the Abs routine (aeg)
      // runs on dst only if bAbsValue is true, then the in-place float AddC routine (aef) runs
      // only if fOffsetValue is non-zero. The aef step therefore sees the result of the aeg step.
      // With bAbsValue false and an offset of 0f, dst holds only the aeh result.
      Module1.aeh((float*)intPtr1.ToPointer(), src1.Stride, (float*)intPtr.ToPointer(), src2.Stride, (float*)pixelData4.ToPointer(), dst.Stride, src1.Width, src1.Height);
      if (bAbsValue)
      {
        IntPtr intPtr2 = dst.PixelData;
        Module1.aeg((float*)intPtr2.ToPointer(), dst.Stride, src1.Width, src1.Height);
      }
      if (fOffsetValue != 0f)
      {
        IntPtr pixelData5 = dst.PixelData;
        Module1.aef(fOffsetValue, (float*)pixelData5.ToPointer(), dst.Stride, src1.Width, src1.Height);
      }
    }

    public unsafe static void MaxEvery(IPixels src, IPixels srcDst)
    {
      IntPtr pixelData1 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // The region size comes from src, and srcDst receives the result.
      Module1.aeb((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), srcDst.Stride, src.Width, src.Height);
    }

    public unsafe static void MinEvery(IPixels src, IPixels srcDst)
    {
      IntPtr pixelData1 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.aea((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), srcDst.Stride, src.Width, src.Height);
    }

    public unsafe static void MultC(IPixels srcDst, float value)
    {
      IntPtr pixelData = srcDst.PixelData;
      // In place, with the region size taken from srcDst.
      Module1.adt(value, (float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void AddWeight(IPixels src, IPixels srcDst, IPixels buffer, float weight)
    {
      IntPtr pixelData3 = buffer.PixelData;
      IntPtr intPtr = src.PixelData;
      // buffer is passed where MulC passes its destination, so its prior contents are replaced.
      // The size for both steps comes from srcDst, so buffer and src must cover at least that
      // region.
      Module1.adu((float*)intPtr.ToPointer(), src.Stride, weight, (float*)pixelData3.ToPointer(), buffer.Stride, srcDst.Width, srcDst.Height);
      IntPtr intPtr1 = srcDst.PixelData;
      IntPtr pixelData4 = buffer.PixelData;
      // The second step reads buffer back and combines it into srcDst through the same Module1.adw
      // call that Add uses. buffer holds only intermediate data when the method returns.
      Module1.adw((float*)pixelData4.ToPointer(), buffer.Stride, (float*)intPtr1.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void DivC(IPixels srcDst, float value)
    {
      IntPtr pixelData = srcDst.PixelData;
      // Module1.adn also opens MovingAverage, where n takes the place of value.
      Module1.adn(value, (float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void Convert32fTo16u(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // The region size comes from dst.
      Module1.afl((float*)intPtr.ToPointer(), src.Stride, (ushort*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height);
    }

    public unsafe static void Convert16uTo32f(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.afn((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height);
    }

    public unsafe static void Convert8uTo16u(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.adm((byte*)intPtr.ToPointer(), src.Stride, (ushort*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height);
    }

    public unsafe static void Convert8u_C3To8u_C4(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Unlike the other conversions, the region size here comes from src.
      Module1.adl((byte*)intPtr.ToPointer(), src.Stride, (byte*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void Set32f(IPixels srcDst, float value)
    {
      IntPtr pixelData = srcDst.PixelData;
      Module1.adk(value, (float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void AddFromLUT(IPixels src, IntPtr lut, IPixels srcDst, float n)
    {
      IntPtr pixelData2 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // The scale is computed in double as 1/n and then narrowed to float: n = 4 gives 0.25f. n =
      // 0 gives positive infinity, which is passed on unchanged.
      Module1.adc((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData2.ToPointer(), srcDst.Stride, (float*)lut.ToPointer(), (float)(1d / n), src.Width, src.Height);
    }

    public unsafe static void AddFromLUT(IPixels src, IntPtr lut, IPixels srcDst)
    {
      IntPtr pixelData2 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // A separate Module1.adc overload with no scale argument.
      Module1.adc((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData2.ToPointer(), srcDst.Stride, (float*)lut.ToPointer(), src.Width, src.Height);
    }

    public unsafe static void SubFromLUT(IPixels src, IntPtr lut, IPixels srcDst, float n)
    {
      IntPtr pixelData2 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Uses the same 1/n scaling as the four-argument AddFromLUT, so n = 0 gives positive
      // infinity here as well.
      Module1.adb((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData2.ToPointer(), srcDst.Stride, (float*)lut.ToPointer(), (float)(1d / n), src.Width, src.Height);
    }

    public unsafe static void AddFromLUTWithWeight(IPixels src, IntPtr lut, IPixels srcDst, float n)
    {
      IntPtr pixelData2 = srcDst.PixelData;
      IntPtr intPtr = src.PixelData;
      // n is passed as-is, so AddFromLUTWithWeight(s, l, d, 0.25f) makes the same Module1.adc call
      // as AddFromLUT(s, l, d, 4f).
      Module1.adc((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData2.ToPointer(), srcDst.Stride, (float*)lut.ToPointer(), n, src.Width, src.Height);
    }

    public unsafe static void MovingAverage(IPixels src32f, IPixels srcDst32f, IPixels buffer32f, IPixels newSrc16, float n)
    {
      IntPtr pixelData6 = src32f.PixelData;
      // The order matters. src32f must hold the previous sample on entry, because Module1.adn
      // first rescales it in place using n, and the next step, Module1.aee (as in Sub), applies
      // that result to srcDst32f. Every step takes its size from srcDst32f.
      Module1.adn(n, (float*)pixelData6.ToPointer(), src32f.Stride, srcDst32f.Width, srcDst32f.Height);
      IntPtr pixelData7 = srcDst32f.PixelData;
      IntPtr intPtr = src32f.PixelData;
      Module1.aee((float*)intPtr.ToPointer(), src32f.Stride, (float*)pixelData7.ToPointer(), srcDst32f.Stride, srcDst32f.Width, srcDst32f.Height);
      // The new 16-bit frame overwrites src32f here. Its converted contents are what the next call
      // will treat as the previous sample, so callers must pass the same src32f each time.
      Valvobex.Cronos.Filter.Adapter.IppiWrapper.Convert16uTo32f(newSrc16, src32f);
      IntPtr intPtr1 = buffer32f.PixelData;
      IntPtr pixelData8 = src32f.PixelData;
      // buffer32f receives the Module1.ada result from the new sample and n. Module1.adw then
      // folds it into srcDst32f, the same way Add does.
      Module1.ada((float*)pixelData8.ToPointer(), src32f.Stride, n, (float*)intPtr1.ToPointer(), buffer32f.Stride, srcDst32f.Width, srcDst32f.Height);
      IntPtr intPtr2 = srcDst32f.PixelData;
      IntPtr pixelData9 = buffer32f.PixelData;
      Module1.adw((float*)pixelData9.ToPointer(), buffer32f.Stride, (float*)intPtr2.ToPointer(), srcDst32f.Stride, srcDst32f.Width, srcDst32f.Height);
    }

    public unsafe static void FillValuesFromLut(IPixels src, IPixels dst, IntPtr lut)
    {
      IntPtr pixelData2 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Reads ushort source values and writes float output through the table at lut, with the
      // region size taken from src.
      Module1.acz((ushort*)intPtr.ToPointer(), src.Stride, (float*)pixelData2.ToPointer(), dst.Stride, (float*)lut.ToPointer(), src.Width, src.Height);
    }

    public unsafe static void Abs(IPixels srcDst)
    {
      IntPtr pixelData = srcDst.PixelData;
      // This is the same Module1.aeg call that the five-argument Sub makes when bAbsValue is set.
      Module1.aeg((float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void Abs32f(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.acx((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void Threshold_LTValGTVal(IPixels src, IPixels dst, float lVal, float hVal)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Each bound is passed twice in a row to Module1.acu, so no separate second value can be
      // given through this wrapper.
      Module1.acu((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, lVal, lVal, hVal, hVal);
    }

    public unsafe static void Threshold_LTValGTVal(IPixels srcDst, float lVal, float hVal)
    {
      IntPtr pixelData = srcDst.PixelData;
      // In-place version, passing the same doubled bounds to Module1.acv.
      Module1.acv((float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height, lVal, lVal, hVal, hVal);
    }

    public unsafe static void Threshold_GTVal(IPixels src, IPixels dst, float hVal)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // hVal is passed twice, as in the two-bound overloads.
      Module1.acs((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, hVal, hVal);
    }

    public unsafe static void Threshold_GTVal(IPixels srcDst, float hVal)
    {
      IntPtr pixelData = srcDst.PixelData;
      // In place, with hVal doubled for Module1.act.
      Module1.act((float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height, hVal, hVal);
    }

    public unsafe static void Threshold_LTVal(IPixels src, IPixels dst, float lVal)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // lVal is passed twice to Module1.acq.
      Module1.acq((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height, lVal, lVal);
    }

    public unsafe static void Threshold_LTVal(IPixels srcDst, float lVal)
    {
      IntPtr pixelData = srcDst.PixelData;
      // In place, with lVal doubled for Module1.acr.
      Module1.acr((float*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height, lVal, lVal);
    }

    public unsafe static void LogFilter(IPixels src, IPixels dst)
    {
      IntPtr intPtr = dst.PixelData;
      IntPtr pixelData2 = src.PixelData;
      // The first step, Module1.acn with 0f, copies from src into dst. The second step then works
      // on dst in place, so dst must cover src's Width and Height. SqrtFilter shares this same
      // first step.
      Module1.acn((float*)pixelData2.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, src.Width, src.Height, 0f);
      IntPtr intPtr1 = dst.PixelData;
      Module1.acm((float*)intPtr1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void ExpFilter(IPixels src, IPixels dst)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.acc((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void PixelBinningFilter(IPixels src, IPixels dst, int binningSize)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Only dst's stride is passed, and the width and height come from src. How src rows are laid
      // out is left entirely to Module1.acb.
      Module1.acb((float*)intPtr.ToPointer(), (float*)pixelData1.ToPointer(), binningSize, dst.Stride, src.Width, src.Height);
    }

    public unsafe static void SqrtFilter(IPixels src, IPixels dst)
    {
      IntPtr intPtr = dst.PixelData;
      IntPtr pixelData2 = src.PixelData;
      // Identical first step to LogFilter. Only the in-place step that follows differs,
      // Module1.acj instead of Module1.acm.
      Module1.acn((float*)pixelData2.ToPointer(), src.Stride, (float*)intPtr.ToPointer(), dst.Stride, src.Width, src.Height, 0f);
      IntPtr intPtr1 = dst.PixelData;
      Module1.acj((float*)intPtr1.ToPointer(), dst.Stride, src.Width, src.Height);
    }

    public unsafe static void CannyFilter(IPixels src, IPixels dst, IPixels dstTemp8u, IPixels dx, IPixels dy, IPixels buffer, float lowThreshold, float highThreshold)
    {
      IntPtr pixelData13 = buffer.PixelData;
      IntPtr pixelData14 = dx.PixelData;
      IntPtr intPtr = src.PixelData;
      // dx and dy must both be filled before Module1.abt reads them, so these steps cannot be
      // reordered. buffer is reused as scratch by the first three calls, and every step takes its
      // size from dst.
      Module1.abv((float*)intPtr.ToPointer(), src.Stride, (float*)pixelData14.ToPointer(), dx.Stride, dst.Width, dst.Height, (byte*)pixelData13.ToPointer());
      IntPtr pixelData15 = buffer.PixelData;
      float* singlePointer = (float*)dy.PixelData.ToPointer();
      IntPtr pixelData16 = src.PixelData;
      // dy is filled by Module1.abu, the same routine SobelHorizontal calls when kernelSize is 3.
      Module1.abu((float*)pixelData16.ToPointer(), src.Stride, singlePointer, dy.Stride, dst.Width, dst.Height, (byte*)pixelData15.ToPointer());
      IntPtr intPtr1 = buffer.PixelData;
      IntPtr pixelData17 = dstTemp8u.PixelData;
      IntPtr pixelData18 = dy.PixelData;
      IntPtr intPtr2 = dx.PixelData;
      // Both thresholds go to Module1.abt, which writes the 8-bit intermediate dstTemp8u. The
      // final step reads that image and writes the float result into dst.
      Module1.abt((float*)intPtr2.ToPointer(), dx.Stride, (float*)pixelData18.ToPointer(), dy.Stride, (byte*)pixelData17.ToPointer(), dstTemp8u.Stride, dst.Width, dst.Height, lowThreshold, highThreshold, (byte*)intPtr1.ToPointer());
      IntPtr intPtr3 = dst.PixelData;
      IntPtr pixelData19 = dstTemp8u.PixelData;
      Module1.abs((byte*)pixelData19.ToPointer(), dstTemp8u.Stride, (float*)intPtr3.ToPointer(), dst.Stride, dst.Width, dst.Height);
    }

    public unsafe static void AlphaComposition(IPixels src1, IPixels src2, IPixels dst)
    {
      IntPtr pixelData2 = dst.PixelData;
      IntPtr intPtr = src2.PixelData;
      IntPtr intPtr1 = src1.PixelData;
      // All three images are byte buffers, and the size comes from src1 alone.
      Module1.abk((byte*)intPtr1.ToPointer(), src1.Stride, (byte*)intPtr.ToPointer(), src2.Stride, (byte*)pixelData2.ToPointer(), dst.Stride, src1.Width, src1.Height);
    }

    public unsafe static void SetValue16u_C1(IPixels srcDst, ushort val)
    {
      IntPtr pixelData = srcDst.PixelData;
      Module1.abi(val, (ushort*)pixelData.ToPointer(), srcDst.Stride, srcDst.Width, srcDst.Height);
    }

    public unsafe static void SensitivityMode(IPixels src1, IPixels src2, IPixels Dst, [MarshalAs(UnmanagedType.U1)] bool edgedetection, float edgeGain, float edgeDiv, [MarshalAs(UnmanagedType.U1)] bool stabilisation, [MarshalAs(UnmanagedType.U1)] bool gaussianBlur, float diffGain, float diffOffset, float LPDiffthreshold, [MarshalAs(UnmanagedType.U1)] bool LutMinMax, int LutMax, int LutMin, float orignalImageFactor, int edgeMapGain)
    {
      IntPtr pixelData2 = Dst.PixelData;
      IntPtr intPtr = src2.PixelData;
      IntPtr intPtr1 = src1.PixelData;
      // Only src1's Width and Height are passed, so src2 and Dst are assumed to cover the same
      // region. The remaining flags and gains go through in declaration order.
      Module1.abh((ushort*)intPtr1.ToPointer(), src1.Stride, src1.Width, src1.Height, (ushort*)intPtr.ToPointer(), src2.Stride, (float*)pixelData2.ToPointer(), Dst.Stride, edgedetection, edgeGain, edgeDiv, stabilisation, gaussianBlur, diffGain, diffOffset, LPDiffthreshold, LutMinMax, LutMax, LutMin, orignalImageFactor, edgeMapGain);
    }

    public unsafe static void Zoom_8u_C4(IPixels src, IPixels dst, float zoomFactor, int panX, int panY, [MarshalAs(UnmanagedType.U1)] bool useInterpolation)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      // Both source and destination sizes are passed, so the two images may differ in size. The
      // zoom, pan and interpolation settings pass through unchanged.
      Module1.abg((byte*)intPtr.ToPointer(), src.Stride, src.Width, src.Height, (byte*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height, zoomFactor, panX, panY, useInterpolation);
    }

    public unsafe static void Zoom_16u_C1(IPixels src, IPixels dst, float zoomFactor, int panX, int panY, [MarshalAs(UnmanagedType.U1)] bool useInterpolation)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.abf((ushort*)intPtr.ToPointer(), src.Stride, src.Width, src.Height, (ushort*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height, zoomFactor, panX, panY, useInterpolation);
    }

    public unsafe static void Zoom_32f_C1(IPixels src, IPixels dst, float zoomFactor, int panX, int panY, [MarshalAs(UnmanagedType.U1)] bool useInterpolation)
    {
      IntPtr pixelData1 = dst.PixelData;
      IntPtr intPtr = src.PixelData;
      Module1.abe((float*)intPtr.ToPointer(), src.Stride, src.Width, src.Height, (float*)pixelData1.ToPointer(), dst.Stride, dst.Width, dst.Height, zoomFactor, panX, panY, useInterpolation);
    }

    public unsafe static void RotateCenter_8u_C4(IPixels pSrc, IPixels pDst, float angle)
    {
      IntPtr pixelData1 = pDst.PixelData;
      IntPtr intPtr = pSrc.PixelData;
      // Only the destination size is passed, and the source size never reaches Module1.abd.
      Module1.abd((byte*)intPtr.ToPointer(), pSrc.Stride, (byte*)pixelData1.ToPointer(), pDst.Stride, pDst.Width, pDst.Height, angle);
    }

    public unsafe static void Resize16u_C1(IPixels pSrc, IPixels pDst, float factor)
    {
      double d;
      IntPtr pixelData1 = pDst.PixelData;
      IntPtr intPtr = pSrc.PixelData;
      // The float factor is widened to double and given for both axes, so scaling is always
      // uniform. 0.5f widens to exactly 0.5, but 0.1f becomes 0.10000000149011612.
      d = factor;
      // Unlike the other wrappers, the source arguments here are ordered width, height, then
      // stride.
      Module1.abb((ushort*)intPtr.ToPointer(), pSrc.Width, pSrc.Height, pSrc.Stride, (ushort*)pixelData1.ToPointer(), pDst.Stride, pDst.Width, pDst.Height, d, d);
    }

    public unsafe static void Resize8u_C3(IPixels pSrc, IPixels pDst, float factor)
    {
      double d;
      IntPtr pixelData1 = pDst.PixelData;
      IntPtr intPtr = pSrc.PixelData;
      d = factor;
      // Same widening and single factor for both axes as Resize16u_C1, here with byte pointers.
      Module1.aba((byte*)intPtr.ToPointer(), pSrc.Width, pSrc.Height, pSrc.Stride, (byte*)pixelData1.ToPointer(), pDst.Stride, pDst.Width, pDst.Height, d, d);
    }

    public unsafe static void Resize8u_C4(IPixels pSrc, IPixels pDst, float factor)
    {
      double d;
      IntPtr pixelData1 = pDst.PixelData;
      IntPtr intPtr = pSrc.PixelData;
      d = factor;
      // Same pattern for four-channel byte images, through Module1.aaz.
      Module1.aaz((byte*)intPtr.ToPointer(), pSrc.Width, pSrc.Height, pSrc.Stride, (byte*)pixelData1.ToPointer(), pDst.Stride, pDst.Width, pDst.Height, d, d);
    }

    public static void MathlabFilter()
    {
      // Takes no input and passes two fixed values to Module1.aay, so every call makes the
      // identical request.
      double num = 7;
      double num1 = 5;
      Module1.aay(num, num1);
    }

    /// <summary>
    /// The method does nothing here, and derived classes can override it. No pointer allocated
    /// through the static helpers is tied to an instance or released here.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
      this.Dispose(true);
      // The class itself declares no finalizer, so this call only matters for derived types that
      // add one.
      GC.SuppressFinalize(this);
    }
  }
}
