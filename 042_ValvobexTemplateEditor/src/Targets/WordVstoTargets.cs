/*
 * Registers the VSTO-based implementations with TargetsFactory under the format "Vsto" and then
 * makes that format current, guarded by a static flag so it runs only once. Several
 * implementations map to IDocElement. The flag is set only after every mapping has been added, so
 * an exception part way through leaves registration open to a retry.
 */
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.Targets;
using System;
using VSTWord = Microsoft.Office.Tools.Word;
using MSWord = Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Targets
{
	public static class WordVstoTargets
	{
		private static Boolean isRegistered;

		public static void Register()
		{
			if (isRegistered)
			{
				return;
			}
			AddVsto(typeof(IDocAnalysis), typeof(Valvobex.Template.Editor.Targets.WordApi.VstoAnalysis));
			AddVsto(typeof(IDocBuilder), typeof(Valvobex.Template.Editor.Targets.WordApi.VstoBuilder));
			AddVsto(typeof(IDocElement), typeof(Valvobex.Template.Editor.Targets.WordApi.VstoContentControl));
			AddVsto(typeof(IDocContext), typeof(Valvobex.Template.Editor.Targets.WordApi.VstoDocContext));
			AddVsto(typeof(IDocElement), typeof(Valvobex.Template.Editor.Targets.WordApi.WordBookmarkDocElement));
			AddVsto(typeof(IDocElement), typeof(Valvobex.Template.Editor.Targets.WordApi.WordDocElement));
			AddVsto(typeof(IDocElement), typeof(Valvobex.Template.Editor.Targets.WordApi.WordFieldDocElement));
			// This string must match the Format that AddVsto gives each mapping.
			TargetsFactory.SetFormat("Vsto");
			isRegistered = true;
		}


		#region methods

		private static void AddVsto(Type baseType, Type implementationType)
		{
			TargetsFactory.AddMapping(new FactoryMapping()
			{
				BaseType = baseType,
				ImplementationType = implementationType,
				Format = "Vsto"
			});
		}

		#endregion methods
	}
}
