/*
 * Exercises the PTW format plugin without the ATS SDK. The factory still picks PTW by file
 * extension, recognises no content and leaves the stream where it was, and opening PTW content
 * ends in AtsSdkUnavailableException. Frame-level cases show that temperatures are refused until a
 * radiometric source is attached, that measurement shapes keep their vertices, that DeltaT refuses
 * a reference cycle, and that a delta that cannot be worked out is not kept. FakeRadiometric
 * supplies the values and corner-based statistics these cases read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.GALVEFEN.IR.Formats;
using Xunit;

public class PtwPluginTests
{
    [Fact]
    public void Factory_PicksPtwByFileExtension()
    {
        // Only the .ptw extension marks the file, since its 16 zero bytes carry no PTW content.
        // File.OpenRead gives a FileStream that exposes the path.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ptw");
        File.WriteAllBytes(path, new byte[16]);
        try
        {
            using (var stream = File.OpenRead(path))
                Assert.IsType<PTW_Format>(new AtsSdkFactory().Create(stream));
        }
        finally { File.Delete(path); }
    }

    [Theory]
    [InlineData(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0 })] // a plain JPEG: its PTW data needs the SDK
    [InlineData(new byte[] { 1, 2, 3 })]                      // too short for a PTW header
    public void Factory_RecognisesNoContentWithoutTheSdk_AndLeavesThePosition(byte[] data)
    {
        var stream = new MemoryStream(data);
        Assert.Null(new AtsSdkFactory().Create(stream));
        // Create must restore the position after probing, so a later reader starts at the first
        // byte.
        Assert.Equal(0, stream.Position);
    }

    [Fact]
    public void OpeningPtwContent_GoesThroughTheSdkErrorPath()
    {
        using (var format = new PTW_Format())
            Assert.Throws<AtsSdkUnavailableException>(() => format.Open(new MemoryStream(new byte[4000])));
    }

    private sealed class JpegPtwProbe : JPEGPTW_Format
    {
        /// <summary>
        /// Reads the protected native pointer _ptwio, which is expected to be set after
        /// construction and null after Dispose.
        /// </summary>
        public unsafe bool HoldsNativeIo => _ptwio != null;
    }

    [Fact]
    public void JpegPtwFormat_ReleasesItsNativeIoWhenDisposed()
    {
        var format = new JpegPtwProbe();
        Assert.True(format.HoldsNativeIo);
        format.Dispose();
        Assert.False(format.HoldsNativeIo);
    }

    private static unsafe Frame NewFrame()
    {
        return new Frame(new PTWio(), new Valvobex.GALVEFEN.IR.Formats.Measurement.Measurements(),
            new Valvobex.Cronos.SegmentationTools.SegmentationTools(), new Scale(), new ImageSync(), null,
            new Valvobex.Cronos.Palette(), new Valvobex.Cronos.Isotherms.Isotherms());
    }

    [Fact]
    public void FrameTemperatures_WithoutTheSdk_AreRefused_AndAnAttachedSourceIsRead()
    {
        Frame frame = NewFrame();
        Assert.Throws<AtsSdkUnavailableException>(() => frame.GetValue(new Point(1, 1)));
        ((IRadiometric)frame).Attach(new FakeRadiometric());
        // Once a source is attached, GetValue reads it: 1 + 10 x 2 = 21.
        Assert.Equal(21, frame.GetValue(new Point(1, 2)).Value);
    }

    [Fact]
    public void AreaOverFrame_GetsTheStatisticsOfItsRectangle()
    {
        Frame frame = NewFrame();
        ((IRadiometric)frame).Attach(new FakeRadiometric());
        // The rectangle covers x from 1 to 2 and y from 0 to 1.
        frame.AddArea("Bx1", new Rectangle(1, 0, 2, 2), frame);
        IArea area = frame.Areas[0];
        Assert.Equal(1, area.Min.Value);    // values are x + 10*y
        // The maximum is at (2, 1), so 2 + 10 = 12.
        Assert.Equal(12, area.Max.Value);
    }

    [Fact]
    public void PolygonOverFrame_KeepsItsVertices_WhenItsReadPointsAreMovedAndAssignedBack()
    {
        Frame frame = NewFrame();
        frame.AddPolygon();
        IPolygon polygon = frame.Polygons[0];
        polygon.Points = new List<Point> { new Point(0, 0), new Point(4, 0), new Point(4, 4) };
        List<Point> points = polygon.Points;
        for (int i = 0; i < points.Count; i++)
            points[i] = new Point(points[i].X + 1, points[i].Y);
        // Each vertex is shifted by one in x on the list that was read, then assigned back. The
        // expected points show the shift applied exactly once.
        polygon.Points = points;
        Assert.Equal(new[] { new Point(1, 0), new Point(5, 0), new Point(5, 4) }, polygon.Points);
    }

    [Fact]
    public void LineOverFrame_KeepsItsVertices_WhenItsReadPointsAreMovedAndAssignedBack()
    {
        Frame frame = NewFrame();
        frame.AddLine("Li1", new Point(0, 0), new Point(4, 0), frame);
        ILine line = frame.Lines[0];
        List<Point> points = line.Points;
        for (int i = 0; i < points.Count; i++)
            points[i] = new Point(points[i].X, points[i].Y + 1);
        // Both line ends move down by one through the list that was read and are assigned back.
        // The expected points show that move applied once.
        line.Points = points;
        Assert.Equal(new[] { new Point(0, 1), new Point(4, 1) }, line.Points);
    }

    [Fact]
    public void DeltaT_RefusesACycle_AndKeepsItsMeasurement()
    {
        var first = new DeltaT(new FakeRadiometric());
        var second = new DeltaT(new FakeRadiometric());
        second.Measurement1 = first;
        // second already refers to first, so making first refer to second would close a cycle. The
        // setter throws and leaves Measurement1 null.
        Assert.Throws<InvalidOperationException>(() => first.Measurement1 = second);
        Assert.Null(first.Measurement1);
    }

    [Fact]
    public void Delta_ThatCannotBeWorkedOut_IsNeitherReturnedNorKept()
    {
        Frame frame = NewFrame();   // no SDK: the area's temperatures cannot be read
        frame.AddArea("Bx1", new Rectangle(1, 0, 2, 2), frame);
        Assert.Empty(frame.Deltas);
        // Without the SDK the area's MaxTemp and MinTemp cannot be read, so Add returns null and
        // adds nothing to Deltas.
        Assert.Null(frame.Add(frame.Areas[0], ValueMember.MaxTemp, ValueMember.MinTemp));
        Assert.Empty(frame.Deltas);
    }
}

/// <summary>A radiometric source made by the test: the value at (x, y) is x + 10*y.</summary>
public class FakeRadiometric : IRadiometric
{
    public OutputUnit OutputUnit { get; set; }
    public bool IsDiff { get; set; }
    public int Overflow => 0;
    public int Underflow => 0;
    public int Min => 0;
    public int Max => 0;
    public int Precision => 1;
    public System.Xml.Linq.XElement AvailableUnits => null;
    /// <summary>
    /// The value grows with both x and y, so a rectangle's minimum is its top-left pixel and its
    /// maximum its bottom-right pixel.
    /// </summary>
    public IRValue GetValue(Point p) => new IRValue(p.X + 10 * p.Y, IRValueState.Ok);
    public StatisticsValues GetStatistics(Rectangle r)
    {
        var s = new StatisticsValues();
        s.Min = GetValue(r.Location);
        // Right and Bottom lie one past the rectangle, so 1 is subtracted to reach its last pixel.
        s.Max = GetValue(new Point(r.Right - 1, r.Bottom - 1));
        return s;
    }
    public StatisticsValues GetStatistics(Rectangle r, IRadiometricData d) => GetStatistics(r);
    /// <summary>
    /// Every member from here to GetValues throws NotImplementedException, so a test that reaches
    /// one of them fails.
    /// </summary>
    public IRValue SignalToOutput(int signal) => throw new NotImplementedException();
    public int OutputToSignal(IRValue value) => throw new NotImplementedException();
    public void SignalsToOutput(int min, int max, IRValue[] values) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(Point[] points) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(Point[] points, IRadiometricData o) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(ScanLine[] s) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(ScanLine[] s, IRadiometricData o) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(Rectangle roi, IntPtr m, Rectangle mr, int ms) => throw new NotImplementedException();
    public StatisticsValues GetStatistics(Rectangle roi, IntPtr m, Rectangle mr, int ms, IRadiometricData o) => throw new NotImplementedException();
    public double ExtrapOutputFromSignal(int signal) => throw new NotImplementedException();
    public double EmissCalc(double image, double known) => throw new NotImplementedException();
    public double CalcTempFromEmiss(double emiss, double knownTemp) => throw new NotImplementedException();
    public int ExtrapSignalFromOutput(double output) => throw new NotImplementedException();
    public void GetValues(Point[] points, IRValue[] values) => throw new NotImplementedException();
    public double[] GetValues(Point[] points) => throw new NotImplementedException();
    public double[] GetValues(Rectangle rectangle) => throw new NotImplementedException();
    public void GetValues(Rectangle rect, IRValue[] values) => throw new NotImplementedException();
    public void GetValues(ScanLine[] scanLines, IRValue[] values) => throw new NotImplementedException();
    public void Attach(IRadiometric rad) { }
    public void Detach() { }
    public void GetLUT(IntPtr lut) { }
}
