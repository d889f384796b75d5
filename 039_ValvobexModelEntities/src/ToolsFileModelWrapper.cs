/*
 * Presents one object that exposes the whole tools file model surface while putting off creation
 * of the real model until it is first used. Every interface member is implemented explicitly and
 * forwards to the object held by a private, lazily resolved property, casting it to the interface
 * that owns the member. Events are attached to and detached from that inner object directly. The
 * inner model comes from the injected factory, keyed by the stored identifier. Resolution and
 * release share one lock, and Free drops and disposes the inner model so the next member call
 * resolves a model again. Setting the unit also pushes a scale metadata element after the unit
 * change.
 */
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.Model;
using Valvobex.CrossCutting.Common;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Beyond the factory, the identifier and the cached inner model, the class holds no state of
    /// its own. Every result and event a caller sees therefore comes from whichever inner instance
    /// is current at the time of the call.
    /// </summary>
    public class ToolsFileModelWrapper : IToolsFileModel
    {
        /// <summary>
        /// The factory receives this key on every resolution. It never changes, so a model resolved
        /// again after Free is requested with the same identifier.
        /// </summary>
        private readonly ModelIdentifier _modelIdentifier;
        /// <summary>
        /// Source of the inner model. Only the FileModel getter calls it, and only while the cached
        /// field is null.
        /// </summary>
        private readonly IModelFactory _modelFactory;
        /// <summary>
        /// Cached inner model, typed as object so that each forwarding member picks its interface
        /// with an as cast. It is null both before first use and after Free.
        /// </summary>
        private object _fileModel;
        /// <summary>
        /// Guards reads and writes of the cached model so that the getter and Free never
        /// interleave. Without it, two threads could each see null and resolve two inner models,
        /// and only the one stored last would be kept.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// Lazy accessor used by every forwarding member. For example, the first call, such as
        /// ArmTrigger(true), finds the field null, asks the factory for an IFileModel with the
        /// stored identifier, caches it and forwards to it. A later IsTriggerArmed then reuses that
        /// same instance without another factory call.
        /// </summary>
        private object FileModel
        {
            get
            {
                lock (lockobj)
                {
                    // The factory is called only when nothing is cached. If it returns null, the
                    // field stays null and the next access asks the factory again.
                    if (_fileModel == null)
                    {
                        _fileModel = _modelFactory.ResolveFileModel<IFileModel>(_modelIdentifier);
                    }
                }
                // The field is read after the lock is released, so the caller receives whatever
                // instance was cached at that moment.
                return _fileModel;
            }
        }

        /// <summary>
        /// Only stores the dependencies; no model is resolved here, so constructing a wrapper does
        /// not touch the factory. Neither argument is checked for null, so a null factory only
        /// shows up at the first member call.
        /// </summary>
        public ToolsFileModelWrapper(IModelFactory modelFactory, ModelIdentifier modelIdentifier)
        {
            _modelFactory = modelFactory;
            _modelIdentifier = modelIdentifier;
        }

        #region IFileModel

        /// <summary>
        /// Returns the inner model's result unchanged; the wrapper adds no handling around
        /// deletion.
        /// </summary>
        XElement IFileModel.Delete(XElement identities)
        {
            return (FileModel as IFileModel).Delete(identities);
        }

        void IFileModel.Save(XElement identity, Bitmap image)
        {
            (FileModel as IFileModel).Save(identity, image);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes the current inner model, resolving one first if none is cached yet. Unlike
        /// Free, it leaves the reference in the cached field. If the inner object does not
        /// implement IDisposable, the as cast yields null and the call throws
        /// NullReferenceException.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            (FileModel as System.IDisposable).Dispose();
        }

        #endregion

        #region ITriggerControl

        /// <summary>
        /// This shows the pattern every member below follows: an as cast to the owning interface,
        /// then the call. If the resolved object does not implement that interface, the cast yields
        /// null and the call throws NullReferenceException rather than InvalidCastException.
        /// </summary>
        void ITriggerControl.ArmTrigger(bool arm)
        {
            (FileModel as Valvobex.Cronos.Model.ITriggerControl).ArmTrigger(arm);
        }

        bool ITriggerControl.IsTriggerArmed()
        {
            return (FileModel as Valvobex.Cronos.Model.ITriggerControl).IsTriggerArmed();
        }

        #endregion

        #region IImageProviderControl

        /// <summary>
        /// Handlers are added to and removed from the inner model itself, so the wrapper keeps no
        /// subscriber list of its own. Adding a handler is enough to make the wrapper resolve the
        /// inner model. The wrapper does not move handlers to a model resolved after Free, so they
        /// stay on the released instance.
        /// </summary>
        event System.EventHandler<XmlEventArgs> IProviderControl.Calibrating
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).Calibrating += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).Calibrating -= value; }
        }

        #endregion

        #region IDomainModel

        /// <summary>
        /// Connect, Disconnect and IsConnected all reach the currently cached instance, so
        /// connection state is held by the inner model and not by the wrapper.
        /// </summary>
        void IDomainModel.Connect(XElement identity)
        {
            (FileModel as Valvobex.Cronos.Model.IDomainModel).Connect(identity);
        }

        void IDomainModel.Disconnect()
        {
            (FileModel as Valvobex.Cronos.Model.IDomainModel).Disconnect();
        }

        /// <summary>
        /// Although it sits in this region, it satisfies IProviderControl; the explicit interface
        /// name, not the region, decides which contract a member implements.
        /// </summary>
        XElement IProviderControl.Drives()
        {
            return (FileModel as Valvobex.Cronos.Model.IProviderControl).Drives();
        }

        /// <summary>
        /// IDomainModel, IProcessorControl and IProviderControl each declare ExecuteCommand with
        /// the same signature. Explicit implementation gives each one its own body, and each casts
        /// to its own interface, so the inner model can answer them separately.
        /// </summary>
        XElement IDomainModel.ExecuteCommand(XElement element)
        {
            return (FileModel as Valvobex.Cronos.Model.IDomainModel).ExecuteCommand(element);
        }

        event System.EventHandler<XmlEventArgs> IProviderControl.FrameRateChanged
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).FrameRateChanged += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).FrameRateChanged -= value; }
        }

        event System.EventHandler<XmlEventArgs> IProviderControl.ImageFormatChanged
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).ImageFormatChanged += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).ImageFormatChanged -= value; }
        }

        event System.EventHandler<XmlEventArgs> IProviderControl.Initialized
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).Initialized += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).Initialized -= value; }
        }

        bool IDomainModel.IsConnected(XElement identity)
        {
            return (FileModel as Valvobex.Cronos.Model.IFileModel).IsConnected(identity);
        }

        /// <summary>
        /// Asks the inner model for its identifier instead of returning the stored field, so the
        /// result is whatever the resolved model reports.
        /// </summary>
        ModelIdentifier IDomainModel.ModelIdentifier()
        {
            return (FileModel as Valvobex.Cronos.Model.IDomainModel).ModelIdentifier();
        }

        event System.EventHandler<XmlEventArgs> IDomainModel.PreviewUpdated
        {
            add { (FileModel as Valvobex.Cronos.Model.IDomainModel).PreviewUpdated += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IDomainModel).PreviewUpdated -= value; }
        }

        /// <summary>
        /// The wrapper neither copies nor disposes the returned bitmap; the caller gets the inner
        /// model's object as it is.
        /// </summary>
        Bitmap IIRImageProcessorControl.ScaleBitmap()
        {
            return (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).ScaleBitmap();
        }

        void ITriggerControl.SetTriggerSettings(XElement settings)
        {
            (FileModel as Valvobex.Cronos.Model.ITriggerControl).SetTriggerSettings(settings);
        }

        event System.EventHandler<XmlEventArgs> IDomainModel.StatusChanged
        {
            add { (FileModel as Valvobex.Cronos.Model.IDomainModel).StatusChanged += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IDomainModel).StatusChanged -= value; }
        }

        XElement ITriggerControl.TriggerConfiguration()
        {
            return (FileModel as Valvobex.Cronos.Model.ITriggerControl).TriggerConfiguration();
        }

        event System.EventHandler<XmlEventArgs> ITriggerControl.TriggerSettingsUpdated
        {
            add { (FileModel as Valvobex.Cronos.Model.ITriggerControl).TriggerSettingsUpdated += value; }
            remove { (FileModel as Valvobex.Cronos.Model.ITriggerControl).TriggerSettingsUpdated -= value; }
        }

        event System.EventHandler<XmlEventArgs> IDomainModel.Updated
        {
            add { (FileModel as Valvobex.Cronos.Model.IDomainModel).Updated += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IDomainModel).Updated -= value; }
        }

        XElement IDomainModel.XmlData()
        {
            return (FileModel as Valvobex.Cronos.Model.IDomainModel).XmlData();
        }

        #endregion

        #region IIRImageProcessorControl

        /// <summary>
        /// All four values pass through unchanged, including a null emissivityMeasured. Any
        /// computation or range checking happens in the inner model.
        /// </summary>
        double IIRImageProcessorControl.CalculateEmissivity(double radiationMeasured, double? emissivityMeasured, double radiationKnown, double radiationReflected)
        {
            return (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).CalculateEmissivity(radiationMeasured, emissivityMeasured, radiationKnown, radiationReflected);
        }

        public void ConvertFromUltraMax()
        {
        }
        void IIRImageProcessorControl.ChangePalette(XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).ChangePalette(xml);
        }

        void IImageProcessorControl.Flip(XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).Flip(xml);
        }

        /// <summary>
        /// Both overloads forward separately; the parameterless one does not route through the list
        /// overload here.
        /// </summary>
        string IIRImageProcessorControl.GetCsvImageValues()
        {
            return (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).GetCsvImageValues();
        }

        string IIRImageProcessorControl.GetCsvImageValues(System.Collections.Generic.List<string> parameters)
        {
            return (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).GetCsvImageValues(parameters);
        }

        void IIRImageProcessorControl.GetTempValue(Point location)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).GetTempValue(location);
        }

        void IIRImageProcessorControl.SetAreaDistance(double value)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetAreaDistance(value);
        }

        void IIRImageProcessorControl.SetAreaValid(bool value)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetAreaValid(value);
        }

        void IIRImageProcessorControl.InvertPalette(bool invert)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).InvertPalette(invert);
        }

        void IIRImageProcessorControl.ResetScale()
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).ResetScale();
        }

        void IImageProcessorControl.Rotate(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).Rotate(element);
        }

        void IProcessorControl.SetMetaData(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IProcessorControl).SetMetaData(element);
        }

        void IIRImageProcessorControl.SetAGC(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetAGC(element);
        }

        void IIRImageProcessorControl.SetAlarm(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetAlarm(element);
        }

        void IImageProcessorControl.SetSketch(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).SetSketch(element);
        }

        Bitmap IImageProcessorControl.GetImage()
        {
            return (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).GetImage();
        }

        Bitmap IImageProcessorControl.GetFullVisualImage()
        {
            return (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).GetFullVisualImage();
        }

        /// <summary>
        /// The pixel buffer, width and height pass straight through; the wrapper does not check the
        /// sizes against anything.
        /// </summary>
        void IImageProcessorControl.GetImage(IImagePixels pixels, int width, int hight)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).GetImage(pixels, width, hight);
        }

        ColorDistribution IImageProcessorControl.GetColorDistributionMode()
        {
            return (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).GetColorDistributionMode();
        }

        /// <summary>
        /// Each read resolves the inner model if needed and returns its list object directly, not a
        /// copy made by the wrapper.
        /// </summary>
        System.Collections.Generic.List<ColorDistribution> IImageProcessorControl.GetSupportedColorDistributionModes
        {
            get
            {
                return (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).GetSupportedColorDistributionModes;
            }
        }

        void IImageProcessorControl.SetColorDistributionMode(ColorDistribution mode)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).SetColorDistributionMode(mode);
        }

        XElement IIRImageProcessorControl.GetUnit()
        {
            return (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).GetUnit();
        }

        void IIRImageProcessorControl.SetColorDistributionMethod(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetColorDistributionMethod(element);
        }

        void IIRImageProcessorControl.SetFusion(XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetFusion(xml);
        }

        void IIRImageProcessorControl.SetHistogram(System.Xml.Linq.XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetHistogram(xml);
        }

        void IIRImageProcessorControl.SetIsotherm(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetIsotherm(element);
        }

        void IIRImageProcessorControl.SetLoadParameters(LoadParameters loadParams)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetLoadParameters(loadParams);
        }
        /// <summary>
        /// Calls made through the IIRImageProcessorControl interface land here and reach the inner
        /// model. Calls made on the class type bind to the public method of the same name instead.
        /// </summary>
        void IIRImageProcessorControl.ConvertFromUltraMax()
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).ConvertFromUltraMax();
        }

        void IIRImageProcessorControl.SetScale(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetScale(element);
        }

        void IIRImageProcessorControl.SetSerializationParameters(SerializationParameters serializationParams)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetSerializationParameters(serializationParams);
        }

        /// <summary>
        /// Two calls run in a fixed order: the unit change goes to the inner model first, and only
        /// then is the scale metadata element sent.
        /// </summary>
        void IIRImageProcessorControl.SetUnit(XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetUnit(xml);

            // The element and its attribute share the same name. The attribute value is read from
            // GFScaleHelper.ShowGFFix at the moment of each call, so it follows that helper's
            // setting whenever the unit is set.
            var el = new XElement("GFScale");
            // If the value passed is null, SetAttributeValue removes the attribute instead of
            // writing it, so the element sent carries no attribute.
            el.SetAttributeValue("GFScale", GFScaleHelper.ShowGFFix);
            (FileModel as Valvobex.Cronos.Model.IProcessorControl).SetMetaData(el);
        }

        #endregion

        #region IImageProcessorControl

        /// <summary>
        /// Add, clear, remove, track and update calls for measurement shapes all reach the same
        /// cached instance; the wrapper keeps no copy of the shapes.
        /// </summary>
        void IIRImageProcessorControl.AddMeasurementShape(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).AddMeasurementShape(element);
        }

        void IImageProcessorControl.AddTextAnnotation(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).AddTextAnnotation(element);
        }

        void IIRImageProcessorControl.ClearMeasurementShapes()
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).ClearMeasurementShapes();
        }

        /// <summary>
        /// Uses its own IProcessorControl cast, separate from the IDomainModel and IProviderControl
        /// versions of ExecuteCommand.
        /// </summary>
        XElement IProcessorControl.ExecuteCommand(XElement element)
        {
            return (FileModel as Valvobex.Cronos.Model.IProcessorControl).ExecuteCommand(element);
        }

        /// <summary>
        /// The array is passed as it is, so the inner model sees the caller's array and not a copy.
        /// </summary>
        void IIRImageProcessorControl.RemoveMeasurementShapes(XElement[] elements)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).RemoveMeasurementShapes(elements);
        }

        void IIRImageProcessorControl.TrackMeasurementShapes(XElement[] elements)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).TrackMeasurementShapes(elements);
        }

        void IIRImageProcessorControl.UpdateMeasurementShapes(XElement[] elements)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).UpdateMeasurementShapes(elements);
        }

        void IIRImageProcessorControl.UpdateObjectParameters(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).UpdateObjectParameters(element);
        }

        void IIRImageProcessorControl.RemoveRectangleFromAGC()
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).RemoveRectangleFromAGC();
        }

        void IIRImageProcessorControl.SetAGCRectangle(XElement xml)
        {
            (FileModel as Valvobex.Cronos.Model.IIRImageProcessorControl).SetAGCRectangle(xml);
        }

        void IImageProcessorControl.UpdateTextAnnotation(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).UpdateTextAnnotation(element);
        }

        /// <summary>
        /// The returned stream comes straight from the inner model; the wrapper does not open, copy
        /// or close it.
        /// </summary>
        Stream IImageProcessorControl.VoiceAnnotation()
        {
            return (FileModel as Valvobex.Cronos.Model.IImageProcessorControl).VoiceAnnotation();
        }

        #endregion

        #region IProviderControl

        event System.EventHandler<XmlEventArgs> IProviderControl.DeviceError
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).DeviceError += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).DeviceError -= value; }
        }

        XElement IProviderControl.ExecuteCommand(XElement element)
        {
            return (FileModel as Valvobex.Cronos.Model.IProviderControl).ExecuteCommand(element);
        }

        /// <summary>
        /// Satisfies IProviderControl but calls through an IImageProviderControl cast. The resolved
        /// model must implement IImageProviderControl for this call to succeed.
        /// </summary>
        string IProviderControl.GetExtension()
        {
            return (FileModel as Valvobex.Cronos.Model.IImageProviderControl).GetExtension();
        }

        /// <summary>
        /// Forwards through IIRFileModel rather than IProviderControl. Because the region of
        /// interest is passed by reference, any change the inner model makes to it is visible to
        /// the caller after the call.
        /// </summary>
        void IProviderControl.GetMatlabImage(Stream stream, ref Rectangle roi)
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).GetMatlabImage(stream, ref roi);
        }

        void IProviderControl.GetMatlabImage(Stream stream)
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).GetMatlabImage(stream);
        }

        void IProviderControl.SaveAsMatlab(XElement identity)
        {
            (FileModel as Valvobex.Cronos.Model.IProviderControl).SaveAsMatlab(identity);
        }

        void IProviderControl.SaveSnapshot(XElement identity, Bitmap image)
        {
            (FileModel as Valvobex.Cronos.Model.IProviderControl).SaveSnapshot(identity, image);
        }

        void IProviderControl.SetFrameRate(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IProviderControl).SetFrameRate(element);
        }

        void IProviderControl.SetFormat(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IProviderControl).SetFormat(element);
        }

        event System.EventHandler<XmlEventArgs> IProviderControl.UnitChanged
        {
            add { (FileModel as Valvobex.Cronos.Model.IProviderControl).UnitChanged += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IProviderControl).UnitChanged -= value; }
        }

        #endregion

        #region IImageProviderControl

        void IImageProviderControl.SetImageFormat(System.Xml.Linq.XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IImageProviderControl).SetImageFormat(element);
        }

        #endregion

        #region IPlaybackControl

        /// <summary>
        /// MoveNext and MovePrevious return the inner model's flag unchanged. The wrapper keeps no
        /// frame position of its own, so the playback position lives entirely in the inner model.
        /// </summary>
        bool IPlaybackControl.MoveNext()
        {
            return (FileModel as Valvobex.Cronos.Model.IPlaybackControl).MoveNext();
        }

        bool IPlaybackControl.MovePrevious()
        {
            return (FileModel as Valvobex.Cronos.Model.IPlaybackControl).MovePrevious();
        }

        /// <summary>
        /// The ulong index is passed on without any range check in the wrapper.
        /// </summary>
        void IPlaybackControl.MoveTo(ulong index)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).MoveTo(index);
        }

        void IPlaybackControl.Play()
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).Play();
        }

        void IPlaybackControl.SelectChannel(int nIndex)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SelectChannel(nIndex);
        }

        void IPlaybackControl.SetFrameRate(XElement element)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetFrameRate(element);
        }

        void IPlaybackControl.SetLoopEnabled(bool enable)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetLoopEnabled(enable);
        }

        void IPlaybackControl.SetTimeLineMode(string timeLineMode)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetTimeLineMode(timeLineMode);
        }

        void IPlaybackControl.Stop()
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).Stop();
        }

        void IPlaybackControl.SetAutoRewindEnabled(bool enable)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetAutoRewindEnabled(enable);
        }

        /// <summary>
        /// The first and last frame numbers are forwarded by separate calls, and the wrapper does
        /// not check that first comes before last; any such rule is left to the inner model.
        /// </summary>
        void IPlaybackControl.SetCustomFirstFrameNumber(ulong firstFrame)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetCustomFirstFrameNumber(firstFrame);
        }

        void IPlaybackControl.SetCustomLastFrameNumber(ulong lastFrame)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).SetCustomLastFrameNumber(lastFrame);
        }

        void IPlaybackControl.UseIRIGB(bool bIrig)
        {
            (FileModel as Valvobex.Cronos.Model.IPlaybackControl).UseIRIGB(bIrig);
        }

        #endregion

        #region IIRFileModel

        /// <summary>
        /// Cancelling, the Saved event and progress updates all belong to the instance that is
        /// currently cached, so a cancel goes to that model only.
        /// </summary>
        void IIRFileModel.CancelSavingOperation()
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).CancelSavingOperation();
        }

        /// <summary>
        /// Subscribing resolves the inner model if needed. As with the other events, the handler
        /// stays on the instance it was added to, even after a Free.
        /// </summary>
        event System.EventHandler<SavedEventArgs> IIRFileModel.Saved
        {
            add { (FileModel as Valvobex.Cronos.Model.IIRFileModel).Saved += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IIRFileModel).Saved -= value; }
        }

        event System.EventHandler<ProgressEventArgs> IIRFileModel.SavingProgressUpdated
        {
            add { (FileModel as Valvobex.Cronos.Model.IIRFileModel).SavingProgressUpdated += value; }
            remove { (FileModel as Valvobex.Cronos.Model.IIRFileModel).SavingProgressUpdated -= value; }
        }

        #endregion

        #region ILayout

        /// <summary>
        /// The ILayout members route through IIRFileModel, so the inner model must implement that
        /// interface for footer and layout calls to succeed. The wrapper does not position, flush
        /// or close the streams it passes on.
        /// </summary>
        void ILayout.LoadFooter(Stream stream)
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).LoadFooter(stream);
        }

        void ILayout.SaveFooter(Stream stream)
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).SaveFooter(stream);
        }

        void ILayout.SetLayout(System.Xml.Linq.XElement layoutElement)
        {
            (FileModel as Valvobex.Cronos.Model.IIRFileModel).SetLayout(layoutElement);
        }

        #endregion


        /// <summary>
        /// Releases the inner model while holding the same lock as the getter, so no member can
        /// resolve a model partway through. The field is cleared before Dispose runs, so even if
        /// Dispose throws, the wrapper no longer holds the old instance and the next call asks the
        /// factory again. When nothing is cached, including on a second Free in a row, the call
        /// only takes and releases the lock.
        /// </summary>
        public void Free()
        {
            lock (lockobj)
            {
                // An inner model that does not implement IDisposable gives null here. It is still
                // dropped from the cache, but it is not disposed.
                var fileModel = _fileModel as System.IDisposable;
                _fileModel = null;
                if (fileModel != null)
                    fileModel.Dispose();
            }
        }
    }
}
