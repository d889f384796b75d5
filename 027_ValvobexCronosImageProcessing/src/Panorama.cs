/*
 * Groups overlapping source images into panoramas, positions each image of a group relative to one
 * reference image, and defines a fixed-size native 32-bit pixel buffer type. CalculateGroups tries
 * to register every pair of images, merges images that register into numbered groups, and stores
 * each successful pairwise Transformation in a matrix. BuildGroups then picks a reference member
 * per group, and PropagateTransformations chains the pairwise results outward from it through
 * ComposeForward and ComposeInverse. The registration setting decides whether shifts come from
 * camera tag positions scaled by spotSize (set by CheckImageSizes) or from the multiResolution
 * overlap search. GetImageGroup and ImageGroupCount read the groups left by the last
 * CalculateGroups call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Valvobex.Cronos.IR.Formats;
using System.Drawing;

namespace Valvobex.Cronos.ImageProcessing
{
    public partial class Panorama : IDisposable
    {

        private unsafe NativeContext* nativeContext;

        private unsafe NativeCanvas* canvas;

        private unsafe BufferDescriptor* bufferDescriptor;

        /// <summary>
        /// Used only for RegistrationMethod.Normal; when null, Register passes a zero shift to
        /// EstimateTransformation.
        /// </summary>
        private MultiResolution multiResolution;

        private Blending blending;

        /// <summary>
        /// Chooses both the pair filter in CalculateGroups and the shift source in Register.
        /// </summary>
        private RegistrationMethod registration;

        /// <summary>
        /// Square spot whose side is a third of the image height, written by CheckImageSizes and
        /// read by Register to turn tag steps into pixel shifts.
        /// </summary>
        private Size spotSize;

        /// <summary>
        /// Boxed copy of multiResolution.Roi1, refreshed only when an overlap extraction succeeds.
        /// </summary>
        private ValueType roi1;

        /// <summary>
        /// Boxed copy of multiResolution.Roi2, refreshed together with roi1.
        /// </summary>
        private ValueType roi2;

        private List<Rectangle> roi;

        /// <summary>
        /// Result of CalculateGroups: keyed by group number, each group holding members keyed by
        /// image index with their placement in RegInfo.
        /// </summary>
        private Dictionary<int, Group> groups;

        private bool isReady;

        private void Destroy()
        {
            // Explicit disposal ends in the same ReleaseResources call as finalization.
            ReleaseResources();
        }

        /// <summary>
        /// Get or set the blending algorithm used.
        /// </summary>
        public Blending BlendingAlgorithm
        {
            get { return this.blending; }
            set { this.blending = value; }
        }

        /// <summary>
        /// Get or set the registration algorithm used.
        /// </summary>
        public RegistrationMethod RegistrationAlgorithm
        {
            get { return this.registration; }
            set { this.registration = value; }
        }

        /// <summary>
        /// Get the ROI's of images of partial panorama. 
        /// </summary>
        public List<Rectangle> Roi
        {
            // Returns the list instance itself, so changes made by a caller are seen here.
            get { return this.roi; }
        }

        /// <summary>
        /// Get the number of panoramas.
        /// </summary>
        public int ImageGroupCount
        {
            // Counts the groups built by the last CalculateGroups; images that never registered
            // with another image belong to no group.
            get { return this.groups.Count; }
        }

        /// <summary>
        /// Get list of images that are part of given panorama. 
        /// </summary>
        /// <param name="group"> An index of image group. </param> 
        public List<ImageData> GetImageGroup(int group)
        {
            // Selects the group by its position in dictionary enumeration, not by key; an index
            // past the end yields an empty list.
            List<ImageData> return_value = new List<ImageData>();
            int i = 0;
            foreach (KeyValuePair<int, Group> groupEntry in this.groups)
            {
                if (i == group)
                {
                    foreach (KeyValuePair<int, Member> member in groupEntry.Value.Members)
                    {
                        // Each entry is a new ImageData built from the member's format and
                        // carrying the member's RegInfo as its Transformation.
                        return_value.Add(new ImageData(member.Value.ImageData.Format));
                        return_value[return_value.Count - 1].Transformation = member.Value.RegInfo;
                    }
                }
                i++;
            }
            return return_value;
        }


        /// <summary>
        /// Runs the composition steps in order on one output format; the fusion and sketch passes
        /// depend only on the first input's frame, so the list must not be empty.
        /// </summary>
        private void ComposePanorama(List<ImageData> imageDatas, IFormat format)
        {
            ClearMeasurements(format);
            format.Frame.SetMetaData(0f, 0f, 1f);
            // One size is computed here and shared by every compose step that follows.
            Size size = this.CalculatePanoramaSize(imageDatas);
            ComposeImages(imageDatas, format, size);
            IFusion iFusion = imageDatas[0].Format.Frame as IFusion;
            // Fusion composition needs a frame that both implements IFusion and reports IsValid.
            if (iFusion != null && iFusion.IsValid)
            {
                ComposeFusion(imageDatas, format, size);
            }
            if (imageDatas[0].Format.Frame is ISketch)
            {
                ComposeSketch(imageDatas, format, size);
            }
            // Runs last, after whichever optional passes applied.
            CompleteFormat(format);
        }


        /// <summary>
        /// Check is the size of the roi's are the same. If so suggest spot size for multiple resolution algorithm. 
        /// </summary>
        /// <param name="imageDatas"> List of images for which to check the roi's. </param>
        private bool CheckImageSizes(List<ImageData> imageDatas)
        {
            // Requires at least one image, since the first one sets the reference width and
            // height.
            ImageData imageData = imageDatas[0];
            IPixels pixels = imageData.Pixels;
            int width = pixels.Width;
            int height = pixels.Height;
            for (int index = 1; index < imageDatas.Count; index++)
            {
                imageData = imageDatas[index];
                pixels = imageData.Pixels;
                if (pixels.Width != width || pixels.Height != height)
                {
                    // On a size mismatch spotSize is left as it was.
                    return false;
                }
            }
            // Integer division, e.g. a height of 480 gives a 160 by 160 spot; heights under 3 give
            // a zero spot.
            int side = height / 3;
            spotSize.Width = side;
            spotSize.Height = side;
            return true;
        }


        /// <summary>
        /// Calculate pararameters for panorama. 
        /// </summary>
        /// <param name="imageDatas"> Source images. </param> 
        private void CalculateGroups(List<ImageData> imageDatas)
        {
            // Rebuilt from scratch on each call, so groups from earlier calls are discarded.
            Dictionary<int, Group> newGroups = new Dictionary<int, Group>();
            // Only cells with first < second are ever written; PropagateTransformations reads both
            // orders to walk pairs in either direction.
            Transformation[,] transformations = new Transformation[imageDatas.Count, imageDatas.Count];
            int nextGroup = 0;
            // Visits each unordered pair once; with fewer than two images no pair runs and no
            // group is formed.
            for (int first = 0; first < imageDatas.Count - 1; first++)
            {
                for (int second = first + 1; second < imageDatas.Count; second++)
                {
                    int firstGroup = -1;
                    int secondGroup = -1;
                    // Looks groups up as newGroups[index] for index 0..Count-1, so group keys
                    // must stay contiguous from 0. This is why a merge is followed by
                    // RenumberGroups.
                    for (int index = 0; index < newGroups.Count; index++)
                    {
                        if (newGroups[index].Members != null)
                        {
                            foreach (KeyValuePair<int, Member> current in newGroups[index].Members)
                            {
                                if (current.Value.Id == first)
                                {
                                    firstGroup = index;
                                    break;
                                }
                            }
                        }
                        if (newGroups[index].Members != null)
                        {
                            foreach (KeyValuePair<int, Member> current in newGroups[index].Members)
                            {
                                if (current.Value.Id == second)
                                {
                                    secondGroup = index;
                                    break;
                                }
                            }
                        }
                    }
                    // A pair already joined through other images is not registered again, and its
                    // matrix cell stays null.
                    bool sameGroup = firstGroup >= 0 && firstGroup == secondGroup;
                    bool closeEnough = true;
                    if (this.registration == RegistrationMethod.CameraTag)
                    {
                        float deltaX = imageDatas[first].X - imageDatas[second].X;
                        float deltaY = imageDatas[first].Y - imageDatas[second].Y;
                        float distance = deltaY * deltaY + deltaX * deltaX;
                        // Compares squared tag distance, so direct neighbours such as (0,0) and
                        // (1,0) qualify (1), while diagonal ones such as (0,0) and (1,1) do not
                        // (2).
                        closeEnough = distance <= 1f;
                    }
                    if (sameGroup || !closeEnough)
                    {
                        continue;
                    }
                    Transformation transformation = new Transformation();
                    if (this.Register(imageDatas[first], imageDatas[second], transformation))
                    {
                        transformations[first, second] = transformation;
                        // On success, four cases: both images grouped (merge), only one grouped
                        // (add the other), or neither (open a new group).
                        if (firstGroup >= 0)
                        {
                            if (secondGroup >= 0)
                            {
                                if (!newGroups.ContainsKey(firstGroup))
                                {
                                    newGroups.Add(firstGroup, new Group());
                                }
                                // Copies the second group's ids into the first, sorts, drops the
                                // second and renumbers, e.g. {0:{0,1},1:{2,3}} with pair (1,2)
                                // becomes {0:{0,1,2,3}}.
                                if (newGroups.ContainsKey(secondGroup))
                                {
                                    foreach (KeyValuePair<int, Member> current in newGroups[secondGroup].Members)
                                    {
                                        newGroups[firstGroup].Members.Add(current.Value.Id, new Member(current.Value.Id));
                                    }
                                    SortMembers(newGroups, firstGroup);
                                    newGroups.Remove(secondGroup);
                                    RenumberGroups(newGroups);
                                }
                                // After renumbering the keys run 0..Count-1, so the next new group
                                // takes key Count.
                                nextGroup = newGroups.Count;
                            }
                            else
                            {
                                if (!newGroups.ContainsKey(firstGroup))
                                {
                                    newGroups.Add(firstGroup, new Group());
                                }
                                newGroups[firstGroup].Members.Add(second, new Member(second));
                            }
                        }
                        else if (secondGroup >= 0)
                        {
                            if (!newGroups.ContainsKey(secondGroup))
                            {
                                newGroups.Add(secondGroup, new Group());
                            }
                            newGroups[secondGroup].Members.Add(first, new Member(first));
                        }
                        else
                        {
                            // Neither image is grouped yet, so both start the group numbered
                            // nextGroup.
                            if (!newGroups.ContainsKey(nextGroup))
                            {
                                newGroups.Add(nextGroup, new Group());
                            }
                            newGroups[nextGroup].Members.Add(first, new Member(first));
                            newGroups[nextGroup].Members.Add(second, new Member(second));
                            nextGroup++;
                        }
                    }
                    else
                    {
                        // A failed registration leaves the pair unlinked; the images may still
                        // join through other pairs.
                        transformations[first, second] = null;
                    }
                }
            }
            // Turns the membership map and the pairwise matrix into groups whose members carry
            // placements and image data.
            groups = BuildGroups(newGroups, transformations, imageDatas);
        }

        /// <summary>
        /// Calculate transformation between images. If registration method was CameraTag, can be used to adjust homography. 
        /// </summary>
        /// <param name="imageData1"> Image. </param>
        /// <param name="imageData2"> Image. </param>
        /// <param name="transformation"> Transformation between image 1 and 2. In CameraTag case contains only angle of rotation. </param>
        private bool Register(ImageData imageData1, ImageData imageData2, Transformation transformation)
        {
            // Stays (0,0) when the overlap search fails or the registration method is neither
            // CameraTag nor Normal.
            Point shift = default(Point);
            if (this.registration == RegistrationMethod.CameraTag)
            {
                shift.X = imageData2.X - imageData1.X;
                shift.Y = imageData2.Y - imageData1.Y;
                IPixels pixels = imageData1.Pixels;
                // Adjusts the spot for this shift and image size before the spot is read for the
                // pixel steps below.
                this.FitSpotSize(shift, this.spotSize, pixels.Width, pixels.Height);
                // One tag step spans the image width minus the spot width, e.g. 640 - 160 = 480
                // pixels, so a tag difference of 1 becomes a 480 pixel shift.
                int stepX = pixels.Width - this.spotSize.Width;
                shift.X *= stepX;
                int stepY = pixels.Height - this.spotSize.Height;
                shift.Y *= stepY;
            }
            else if (this.registration == RegistrationMethod.Normal)
            {
                MultiResolution resolution = this.multiResolution;
                // Shift and both roi fields change only when the overlap extraction succeeds.
                if (resolution != null && resolution.ExtractOverlap(imageData1, imageData2))
                {
                    this.roi1 = this.multiResolution.Roi1;
                    this.roi2 = this.multiResolution.Roi2;
                    shift = this.multiResolution.Shift;
                }
            }
            // Both modes finish here with only the starting shift differing; the result of this
            // call is the registration outcome.
            return this.EstimateTransformation(imageData1, imageData2, shift, transformation);
        }

        /// <summary>
        /// Rebuilds the group's member map by re-adding ids in ascending order; every member is
        /// recreated from its id alone, so any RegInfo or ImageData on the old members is dropped.
        /// </summary>
        private static void SortMembers(Dictionary<int, Group> groups, int index)
        {
            int[] ids = new int[groups[index].Members.Count];
            int count = 0;
            foreach (KeyValuePair<int, Member> current in groups[index].Members)
            {
                ids[count] = current.Value.Id;
                count++;
            }
            Array.Sort(ids);
            groups[index].Members.Clear();
            for (int i = 0; i < ids.Length; i++)
            {
                groups[index].Members.Add(ids[i], new Member(ids[i]));
            }
        }

        /// <summary>
        /// Builds a new map with the same group keys; within each group the first enumerated member
        /// is the reference and is marked valid, and the rest start invalid until propagation
        /// places them.
        /// </summary>
        private Dictionary<int, Group> BuildGroups(Dictionary<int, Group> groups, Transformation[,] transformations, List<ImageData> imageDatas)
        {
            Dictionary<int, Group> placed = new Dictionary<int, Group>();
            foreach (KeyValuePair<int, Group> current in groups)
            {
                int key = current.Key;
                if (!placed.ContainsKey(key))
                {
                    placed.Add(key, new Group());
                }
                Dictionary<int, Member> members = current.Value.Members;
                int reference = 0;
                bool isFirst = true;
                foreach (KeyValuePair<int, Member> member in members)
                {
                    if (!isFirst)
                    {
                        // Members after the first get a fresh Transformation marked not valid,
                        // which PropagateTransformations treats as still unplaced.
                        if (!placed[key].Members.ContainsKey(member.Key))
                        {
                            placed[key].Members.Add(member.Key, new Member(member.Key, new Transformation()));
                        }
                        placed[key].Members[member.Key].RegInfo = new Transformation();
                        placed[key].Members[member.Key].RegInfo.Valid = false;
                        continue;
                    }
                    reference = member.Key;
                    if (!placed[key].Members.ContainsKey(reference))
                    {
                        placed[key].Members.Add(reference, new Member(reference, new Transformation()));
                    }
                    placed[key].Members[reference].RegInfo = new Transformation();
                    placed[key].Members[reference].RegInfo.Valid = true;
                    isFirst = false;
                }
                // Fills in placements for members reachable from the reference through registered
                // pairs.
                placed[key] = PropagateTransformations(placed[key], transformations, members, reference);
                if (members.Count > 0)
                {
                    int[] ids = new int[members.Count];
                    members.Keys.CopyTo(ids, 0);
                    Array.Sort(ids);
                    for (int i = 0; i < ids.Length; i++)
                    {
                        // Member ids are indices into imageDatas, so each member is linked to its
                        // source image here.
                        placed[key].Members[ids[i]].ImageData = imageDatas[ids[i]];
                    }
                }
            }
            return placed;
        }

        /// <summary>
        /// Walks depth first from referenceId: each still-invalid member with a stored pair to the
        /// current reference is placed by composing that pair with the reference's placement, then
        /// becomes the reference for a recursive call.
        /// </summary>
        private Group PropagateTransformations(Group group, Transformation[,] transformations, Dictionary<int, Member> members, int referenceId)
        {
            Transformation transformation = group.Members[referenceId].RegInfo;
            foreach (KeyValuePair<int, Member> member in members)
            {
                if (!group.Members[member.Key].RegInfo.Valid)
                {
                    // A cell with the reference first holds reference-to-member, so the pair is
                    // applied forwards.
                    if (transformations[referenceId, member.Key] != null)
                    {
                        Transformation regInfo = transformations[referenceId, member.Key];
                        // The image size comes from the pairwise registration rather than from the
                        // composition.
                        group.Members[member.Key].RegInfo = ComposeForward(transformation.Dx, transformation.Dy, transformation.Rotation, regInfo.Dx, regInfo.Dy, regInfo.Rotation);
                        Size imageSize = regInfo.ImageSize;
                        group.Members[member.Key].RegInfo.ImageSize = imageSize;
                        group = PropagateTransformations(group, transformations, members, member.Key);
                    }
                    else if (transformations[member.Key, referenceId] != null)
                    {
                        Transformation regInfo2 = transformations[member.Key, referenceId];
                        group.Members[member.Key].RegInfo = ComposeInverse(transformation.Dx, transformation.Dy, transformation.Rotation, regInfo2.Dx, regInfo2.Dy, regInfo2.Rotation);
                        Size imageSize2 = regInfo2.ImageSize;
                        group.Members[member.Key].RegInfo.ImageSize = imageSize2;
                        group = PropagateTransformations(group, transformations, members, member.Key);
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Rotates the pair offset (dx, dy) by the base rotation and adds the base offset;
        /// rotations add. E.g. base (100, 0, 90) with pair (10, 0, 5) gives Dx 100, Dy 10, Rotation
        /// 95.
        /// </summary>
        private static Transformation ComposeForward(int baseDx, int baseDy, float baseRotation, int dx, int dy, float rotation)
        {
            Transformation transformation = new Transformation();
            // Converts degrees to radians.
            double radians = baseRotation * 0.017453292519943295;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double xCos = dx * cos;
            // Each product is rounded half away from zero on its own, e.g. 2.5 to 3 and -2.5 to
            // -3, so a sum may be off by one from rounding the exact value.
            int roundedXCos = xCos >= 0d ? (int)(xCos + 0.5) : (int)(xCos - 0.5);
            double ySin = dy * sin;
            int roundedYSin = ySin >= 0d ? (int)(ySin + 0.5) : (int)(ySin - 0.5);
            transformation.Dx = roundedXCos - roundedYSin + baseDx;
            double xSin = dx * sin;
            int roundedXSin = xSin >= 0d ? (int)(xSin + 0.5) : (int)(xSin - 0.5);
            double yCos = dy * cos;
            int roundedYCos = yCos >= 0d ? (int)(yCos + 0.5) : (int)(yCos - 0.5);
            transformation.Dy = roundedYCos + roundedXSin + baseDy;
            transformation.Rotation = baseRotation + rotation;
            return transformation;
        }

        /// <summary>
        /// Steps back along a pair stored in the other direction: the angle is base minus pair
        /// rotation, and the rotated pair offset is subtracted from the base. E.g. base (100, 50,
        /// 0) with pair (10, 20, 0) gives Dx 90, Dy 30, Rotation 0.
        /// </summary>
        private static Transformation ComposeInverse(int baseDx, int baseDy, float baseRotation, int dx, int dy, float rotation)
        {
            Transformation transformation = new Transformation();
            float angle = baseRotation - rotation;
            transformation.Rotation = angle;
            double radians = angle * 0.017453292519943295;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double xCos = dx * cos;
            int roundedXCos = xCos >= 0d ? (int)(xCos + 0.5) : (int)(xCos - 0.5);
            double ySin = dy * sin;
            int roundedYSin = ySin >= 0d ? (int)(ySin + 0.5) : (int)(ySin - 0.5);
            transformation.Dx = roundedYSin - roundedXCos + baseDx;
            double xSin = dx * sin;
            int roundedXSin = xSin >= 0d ? (int)(xSin + 0.5) : (int)(xSin - 0.5);
            double yCos = dy * cos;
            int roundedYCos = yCos >= 0d ? (int)(yCos + 0.5) : (int)(yCos - 0.5);
            transformation.Dy = baseDy - roundedYCos - roundedXSin;
            return transformation;
        }

        /// <summary>
        /// Clear deltas and measurement tools
        /// </summary>
        /// <param name="format"> Image format. </param>
        private static void ClearMeasurements(IFormat format)
        {
            // The measurement and delta checks are independent, so a frame implementing both
            // interfaces has both cleared.
            IMeasurements measurements = format.Frame as IMeasurements;
            if (measurements != null)
            {
                measurements.Spots.Clear();
                measurements.Areas.Clear();
                measurements.Ellipses.Clear();
                measurements.Lines.Clear();
            }
            IDeltas deltas = format.Frame as IDeltas;
            if (deltas != null)
            {
                deltas.Deltas.Clear();
            }
        }

        /// <summary>
        /// Shift rectangles values to positive. 
        /// </summary>
        /// <param name="rectangles"> List of rectangles to modify. </param>
        private static void ShiftToPositive(List<Rectangle> rectangles)
        {
            // Holds the most negative Left and Top seen; starting at 0 means rectangles that are
            // all non-negative are left unmoved.
            Size s = new Size(0, 0);

            foreach (Rectangle rectangle in rectangles)
            {
                if (rectangle.Left < 0)
                {
                    // Keeps the smaller of the two values, e.g. lefts -30, 10 and -5 leave -30.
                    if (s.Width < rectangle.Left)
                    {
                        s.Width = s.Width;
                    }
                    else
                    {
                        s.Width = rectangle.Left;
                    }
                }
                if (rectangle.Top < 0)
                {
                    if (s.Height < rectangle.Top)
                    {
                        s.Height = s.Height;
                    }
                    else
                    {
                        s.Height = rectangle.Top;
                    }
                }
            }

            // Rectangle is a struct, so each shifted copy must be written back through the
            // indexer; the example lefts become 0, 40 and 25.
            for (int i = 0; i < rectangles.Count; i++)
            {
                Rectangle rectangle = rectangles[i];
                rectangles[i] = new Rectangle(rectangle.X - s.Width, rectangle.Y - s.Height, rectangle.Width, rectangle.Height);
            }
        }

        private unsafe static void RotateAndBlend
        (
            byte* source,
            int sourceStride,
            int width,
            int height,
            byte* target,
            int targetStride,
            int targetX,
            int targetY,
            byte* buffer,
            int bufferStride,
            float angle,
            int blending,
            int imageIndex,
            float weight
        )
        {
            // An exact zero angle skips the rotation and blends the source directly, so buffer is
            // read only when the angle is non-zero and must then hold a width by height image at
            // bufferStride.
            if (angle != 0f)
            {
                NativeMethods.RotateImage(source, sourceStride, buffer, bufferStride, width, height, angle);
                NativeMethods.BlendImage(buffer, bufferStride, width, height, target, targetStride, targetX, targetY, weight, blending, imageIndex, true);
            }
            else
            {
                NativeMethods.BlendImage(source, sourceStride, width, height, target, targetStride, targetX, targetY, weight, blending, imageIndex, true);
            }
        }

        /// <summary>
        /// Returns false only when the lens attribute equals the one value compared; missing
        /// metadata, a missing attribute or any exception reading them all give true.
        /// </summary>
        private static bool IsLensSupported(ImageData imageData)
        {
            bool result = true;
            XAttribute xAttribute = null;
            string lens = null;
            try
            {
                XElement xElement = imageData.Frame.MetaData();
                if (xElement != null)
                {
                    xAttribute = xElement.Attribute(XNames.LensAttributeXName);
                    if (xAttribute != null)
                    {
                        lens = (string)xAttribute;
                        if (lens != null)
                        {
                            result = (lens != "FOL19");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Both branches end in ReleaseResources; the disposing path goes through Destroy.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Skips the finalizer once resources are released explicitly.
            GC.SuppressFinalize(this);
        }

        ~Panorama()
        {
            this.Dispose(false);
        }


    }

    /// <summary>
    /// Pixel buffer of four bytes per pixel, matching the Format32bppArgb it reports, allocated
    /// natively and freed on disposal.
    /// </summary>
    public class ImageDummy : IPixels, IDisposable
    {
        private int width;

        private int height;

        private int stride;

        private unsafe byte* pixels;


        public unsafe ImageDummy(int width, int height)
        {
            // The byte count is multiplied in int before widening to ulong, so width * height * 4
            // must fit in an int; e.g. 100 by 50 gives 20000 bytes and a stride of 400.
            this.pixels = (byte*)NativeMethods.Allocate((ulong)(width * height * 4));
            this.width = width;
            this.height = height;
            this.stride = width * 4;
        }

        public unsafe ImageDummy()
        {
            // Leaves width, height and stride at zero, and PixelData then returns a zero pointer.
            this.pixels = null;
        }

        private void Destroy()
        {
            ReleaseBuffer();
        }

        private unsafe void ReleaseBuffer()
        {
            byte* ptr = this.pixels;
            // Freeing clears the pointer, so later calls from Dispose or the finalizer do nothing.
            if (ptr != null)
            {
                NativeMethods.Free(ptr);
                this.pixels = null;
            }
        }

        public virtual int Width
        {
            get { return this.width; }
        }

        public virtual int Height
        {
            get { return this.height; }
        }

        public virtual PixelFormat PixelFormat
        {
            get { return PixelFormat.Format32bppArgb; }
        }

        public virtual uint PixelMask
        {
            get { return uint.MaxValue; }
        }

        public virtual int Stride
        {
            get { return this.stride; }
        }

        public virtual unsafe IntPtr PixelData
        {
            get
            {
                return new IntPtr((void*)this.pixels);
            }
        }

        public virtual void LockPixelData() { }

        public virtual void UnlockPixelData() { }


        /// <summary>
        /// Does nothing, so the size stays as set at construction.
        /// </summary>
        public virtual void SetSize(int width, int height) { }

        public virtual void Attach(IPixels pix) { }

        public virtual void Detach() { }


        /// <summary>
        /// Both branches end in ReleaseBuffer; the disposing path goes through Destroy.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleaseBuffer();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ImageDummy()
        {
            this.Dispose(false);
        }
    }

}
