/*
 * Models one template section for the editor: it holds display, tooltip, enabled and order state,
 * raises change notifications, and finds where the section sits in the open Word document.
 * GetRange calls GetRangeTuple, which calls GetBorders; GetBorders asks ControlStore for the start
 * and end content controls matching the section's Type and Name in the current document. The
 * owning SectionsViewModel is shared state: it supplies the document and the sibling list that the
 * reorder rules check. Only Repeatable sections take part in reordering.
 */
using System;
using System.Linq;
using System.Security;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;
using System.Windows;
using Microsoft.Office.Interop.Word;
using Valvobex.Reporting.Common.Interfaces;

namespace Valvobex.Template.Editor.Models
{
	public class SectionModel : Observable, ICanReorder, ICanSetIndex, INotifyReordered
	{
		#region Fields

		/// <summary>
		/// Owning view model, read by GetBorders, GetRange and every reorder member; the
		/// constructor stores it as given.
		/// </summary>
		private SectionsViewModel sectionsVm;
		private string name;
		private string displayName;
		private string resourceImage;
		private string textContent;
		private string tooltipTitle;
		private string tooltipDescription;
		private int order;
		/// <summary>
		/// When this is false, the IsEnabled setter ignores writes, so the section keeps whatever
		/// isEnabled held at that moment.
		/// </summary>
		private bool canBeDisabled = true;
		private bool isEnabled = true;

		#endregion

		#region Constructors

		public SectionModel(SectionsViewModel sectionsVm)
		{
			this.sectionsVm = sectionsVm;
		}

		#endregion

		#region Properties

        public Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections Type { get; set; }

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (string.Equals(name, value))
				{
					return;
				}

				name = value;
				// The display form is the percent-decoded name, so "My%20Part" shows as "My Part".
				DisplayName = UnescapeName(value);
				OnPropertyChanged(() => Name);
			}
		}

		static string UnescapeName(string escapedName)
		{
			return System.Uri.UnescapeDataString(escapedName);
		}

		public string DisplayName
		{
			get
			{
				// Filled lazily so a read still yields the decoded name if displayName was never
				// set.
				if (displayName == null && name != null)
				{
					displayName = UnescapeName(Name);
				}
				return displayName;
			}
			private set
			{
				if (string.Equals(displayName, value))
				{
					return;
				}

				displayName = value;
				OnPropertyChanged(() => DisplayName);
			}
		}

		public string ResourceImage
		{
			get
			{
				return resourceImage;
			}
			set
			{
				if (resourceImage == value)
				{
					return;
				}

				resourceImage = value;
				OnPropertyChanged(() => ResourceImage);
			}
		}

		public string TextContent 
		{ 
			get
			{
				return textContent;
			}
			set
			{
				if (string.Equals(textContent, value))
				{
					return;
				}

				textContent = value;
				OnPropertyChanged(() => TextContent);
			}
	  	}

		public string TooltipTitle
		{
			get
			{
				return tooltipTitle;
			}
			set
			{
				if (string.Equals(tooltipTitle, value))
				{
					return;
				}

				tooltipTitle = value;
				OnPropertyChanged(() => TooltipTitle);
			}
		}

		public string TooltipDescription
		{
			get
			{
				return tooltipDescription;
			}
			set
			{
				if (string.Equals(tooltipDescription, value))
				{
					return;
				}

				tooltipDescription = value;
				OnPropertyChanged(() => TooltipDescription);
			}
		}

		public bool CanBeDisabled
		{
			get
			{
				return canBeDisabled;
			}
			set
			{
				if (canBeDisabled == value)
				{
					return;
				}

				canBeDisabled = value;
				OnPropertyChanged(() => CanBeDisabled);
			}
		}

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				// Writes are dropped while CanBeDisabled is false, not only when the value is
				// unchanged.
				if (!CanBeDisabled || isEnabled == value)
				{
					return;
				}

				isEnabled = value;
				OnPropertyChanged(() => IsEnabled);
			}
		}

		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				if (order == value)
				{
					return;
				}

				order = value;
				OnPropertyChanged(() => Order);
			}
		}

		#endregion

		#region Methods

        /// <summary>
        /// Looks up with the raw Name first. If either border is missing and Name is not blank, it
        /// retries once with the decoded name. The retry passes true, so recursion stops after one
        /// level. It returns null when either border is still missing, and only the first entry of
        /// each lookup is used.
        /// </summary>
        public Tuple<ContentControl, ContentControl> GetBorders(bool isEscapingName = false)
        {
            DocumentViewModel docVm = this.sectionsVm.DocumentViewModel;

            var name = isEscapingName
                ? UnescapeName(Name)
                : Name;

            var names = Valvobex.Atlas.DocXEngine.TemplateAnalysis.FindSectionBorders(Type, name);

            var startCC = ControlStore.GetMany(docVm.DocId, names.Item1).Entries.FirstOrDefault();
            var endCC = ControlStore.GetMany(docVm.DocId, names.Item2).Entries.FirstOrDefault();

            if (startCC == null || endCC == null)
            {
                if ((!isEscapingName) && (!string.IsNullOrWhiteSpace(Name)))
                {
                    return GetBorders(isEscapingName: true);
                }
                return null;
            }

            return Tuple.Create(startCC, endCC);
        }

		public RangeTuple GetRangeTuple()
		{
			var borders = GetBorders();
			if (borders == null)
			{
				return null;
			}

			try
			{
				// In order to provide a more usable edit area for the user, the range is
				// moved one character inwards from the borders when there is room for it.

				var start = borders.Item1.Range.End;
				var end = borders.Item2.Range.Start;
				// The range is narrowed only when more than two positions separate the borders.
				// For example, start 10 and end 15 become 11 and 14, while start 10 and end 12
				// stay as they are.
				if (end - start > 2)
				{
					++start;
					--end;
				}
				
				return RangeTuple.Create(start, end);
			}
			catch (Exception e)
			{
			    // One specific HResult is swallowed without logging; any other exception is
			    // logged. Both paths return null.
			    if (e.HResult != -2146822463)
			    {
			        Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(e);
			    }     
			}

			return null;
		}

		public Range GetRange()
		{
			RangeTuple range = GetRangeTuple();
			if (range == null)
			{
				return null;
			}

			try
			{
				Microsoft.Office.Tools.Word.Document doc = sectionsVm.DocumentViewModel.Document;
				// Document.Range takes its positions as ref object, so they are boxed into locals
				// first.
				object start = range.Start;
				object end = range.End;
				return doc.Range(ref start, ref end);
			}
			catch (System.Runtime.InteropServices.COMException exception)
			{				
				// This COM error code yields null silently; other COM errors are logged and then
				// fall through to null.
				if (exception.ErrorCode == -2146822091)
				{
					return null;
				}
				Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(exception);
			}
			catch (Exception e)
			{
			    Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(e);			
			}	

			return null;
		}

		#endregion

		#region Command Properties
		public Valvobex.Template.Editor.ControlFlow.Main Main 
		{ 
			get 
			{
				// Read from the add-in's global on every access rather than stored per section.
				return Globals.ThisAddIn.Main;
			}
		}

		#endregion

		#region ICanReorder

		public bool CanReorder
		{
			get
			{
				// Reordering is offered only to a Repeatable section, and only when the list holds
				// more than one Repeatable section. The setter discards writes.
				if (Type != Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections.Repeatable)
					return false;

				return sectionsVm.Sections.Where(x => x.Type == Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections.Repeatable).Count() > 1;
			}
			set { }
		}

		public bool CanSetIndex(int index)
		{
			// An out-of-range index gives null here and so false; only a Repeatable section can be
			// a drop target.
			var section = sectionsVm.Sections.ElementAtOrDefault(index);

			if (section == null)
				return false;

			if (section.Type != Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections.Repeatable)
				return false;

			return true;
		}

		public void Reordered(object oldItem)
		{
			var oldIr = oldItem as SectionModel;

			if (oldIr == null)
				return;

			// Both the moved item and this section must be Repeatable before the view model is
			// told of the swap.
			if (oldIr.Type != Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections.Repeatable || this.Type != Valvobex.Atlas.DocXEngine.TemplateParts.DefinedSections.Repeatable)
				return;

			sectionsVm.SectionsReordered(oldIr, this);
		}

		#endregion
	}
}
