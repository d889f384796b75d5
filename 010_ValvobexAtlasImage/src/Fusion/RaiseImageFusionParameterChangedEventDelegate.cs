/*
 * Callback type that takes the FusionMode whose fusion parameter changed.
 */
namespace Valvobex.Atlas.Image.Fusion
{
	internal delegate void RaiseImageFusionParameterChangedEventDelegate(FusionMode mode);
}
