/*
 * Copies shared numbering from one object to another. ImageNumber and PageNumber each move over
 * only when both objects implement the matching interface.
 */
using System.Reflection.Emit;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    public static class InterfaceUtils
    {
        public static void CopyTo(this object source, object target)
        {
            var sourceIwin = source as IWithImageNumber;
            var targetIwin = target as IWithImageNumber;

            // If either object is null or lacks the interface, the cast yields null and this copy
            // is skipped without an error. The page-number check below runs on its own either way.
            if (sourceIwin != null && targetIwin != null)
            {
                targetIwin.ImageNumber = sourceIwin.ImageNumber;
            }

            var sourceIwpn = source as IWithPageNumber;
            var targetIwpn = target as IWithPageNumber;
            if (sourceIwpn != null && targetIwpn != null)
            {
                targetIwpn.PageNumber = sourceIwpn.PageNumber;
            }
        }
    }
}
