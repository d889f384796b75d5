using System;
using System.IO;
using System.Reflection;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Wizard.ViewModels;
using Xunit;

namespace Valvobex.Reporting.Wizard.Tests
{
    public class ViewLookupTests
    {
        /// <summary>
        /// 012's template screen and its "showbusy" window find their views by UIAssemblies'
        /// own rule in the UI assembly that App registers. That assembly is read as metadata only:
        /// its views are WPF types, which do not load here.
        /// </summary>
        [Fact]
        public void TheTemplateScreenAndTheBusyWindowFindTheirViews()
        {
            var uiPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Valvobex.Reporting.Common.UI.dll");
            using (var context = new MetadataLoadContext(new PathAssemblyResolver(new[] { typeof(object).Assembly.Location, uiPath })))
            {
                UIAssemblies.LoadFromTypes(context.LoadFromAssemblyPath(uiPath).GetType("Valvobex.Reporting.Common.UI.Views.WizardWindowBase"));

                // 012's template screen has no view of its own: it is shown by its base's.
                Assert.Equal("Valvobex.Reporting.Common.UI.Views.SelectTemplateView", UIAssemblies.FindViewType(typeof(WizardSelectTemplateViewModel))?.FullName);
                Assert.Equal("Valvobex.Reporting.Common.UI.Views.WorkingView", UIAssemblies.FindViewType(typeof(WorkingViewModel))?.FullName);
            }
        }
    }
}
