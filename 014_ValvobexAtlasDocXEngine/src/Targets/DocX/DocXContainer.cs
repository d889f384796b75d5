/*
 * Creates DocXContext instances for the container: CreateContext opens the path given as a
 * non-null parameter, and otherwise opens the container's own PackagePath.
 */
using Valvobex.Atlas.DocXEngine.Containers;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXContainer : DocContextAltPackageContainer<DocXContext>
    {
        public DocXContainer(string docxPath) : base(docxPath, false)
        {
            
        }

        public override DocXContext CreateContext(object parameter = null)
        {
            if(parameter != null)
            {
                return new DocXContext(parameter as string);
            }

            return new DocXContext(PackagePath);
        }
    }
}
