/*
 * Declares one combined contract for a tools file model. It merges the file, IR, domain, image
 * processing, provider, trigger, playback and layout interfaces, plus disposal, into a single type
 * and adds Free.
 */
namespace Valvobex.Model.Entities
{
    public interface IToolsFileModel : Valvobex.Cronos.Model.IVisualFileModel, Valvobex.Cronos.Model.IIRFileModel, Valvobex.Cronos.Model.IFileModel, System.IDisposable, Valvobex.Cronos.Model.IIRModel, Valvobex.Cronos.Model.IDomainModel, Valvobex.Cronos.Model.IIRImageProcessorControl, Valvobex.Cronos.Model.IImageProcessorControl, Valvobex.Cronos.Model.IProcessorControl, Valvobex.Cronos.Model.IImageProviderControl, Valvobex.Cronos.Model.IProviderControl, Valvobex.Cronos.Model.ITriggerControl, Valvobex.Cronos.Model.IPlaybackControl, Valvobex.Cronos.Model.ILayout
    {
        void Free();
    }
}
