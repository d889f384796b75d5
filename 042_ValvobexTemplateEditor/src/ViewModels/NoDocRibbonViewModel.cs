/*
 * Defines a ribbon view model adding nothing to RibbonViewModelBase.
 */
using Valvobex.Template.Editor.ViewModels;

namespace Valvobex.Template.Editor.ViewModels
{
    public class NoDocRibbonViewModel : RibbonViewModelBase
    {
        /// <summary>
        /// Runs only the base class's parameterless constructor.
        /// </summary>
        public NoDocRibbonViewModel()
        {

        }
    } 
}
