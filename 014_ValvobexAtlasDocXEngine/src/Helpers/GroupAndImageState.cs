/*
 * Pairs a report group state with an image state and returns the Specific object of the image's
 * proxy, or null when the holder, its ImageState or that proxy is missing.
 */
using Valvobex.Atlas.DocXEngine.ReportStates;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    public class GroupAndImageState
    {
        public GroupState GroupState { get; set; }

        public ImageState ImageState { get; set; }

        public object GetProxy()
        {
            if (ImageState?.Proxy != null)
            {
                return ImageState.Proxy.Specific;
            }

            return null;
        }

        public static object FindProxy(GroupAndImageState imageData)
        {
            if (imageData == null)
            {
                return null;
            }

            return (imageData.GetProxy());
        }
    }
}
