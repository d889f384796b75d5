/*
 * Builds the list of reference choices for a dialog from the active Word document, pairing content
 * controls with the document variables of the current ReferenceType. When a template is open and a
 * section is selected, it takes every matching control inside that section. Otherwise it takes up
 * to four controls closest to the cursor. Each choice gets a title and a preview image, taken in
 * turn from stored report state, a numbered placeholder or a render of the control. Options is
 * built on its first successful read and kept, and Selected falls back to its first entry, so
 * ReferenceType must be set before Options is first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.UI.Converters;
using Valvobex.Reporting.Common.UI.Controls;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.Models;
using Microsoft.Office.Interop.Word;
using Annotation = Microsoft.Office.Interop.Word.Annotation;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// View model behind the reference-choice dialog; all work happens lazily inside the Options
    /// and Selected getters.
    /// </summary>
    public class ChooseReferenceViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// The default "IR" is the same literal later passed to placeholder generation, so the two
        /// agree unless ReferenceType is changed.
        /// </summary>
        public ChooseReferenceViewModel()
        {
            ReferenceType = "IR";
        }

        /// <summary>
        /// Writes a trace line, prefixed with the class name, only while developer mode is on.
        /// </summary>
        private void L(string msg)
        {
            if (StartupFlow.IsDeveloperMode)
            {
                Log.Message("ChooseReferenceViewModel: " + msg, null);
            }
        }

        /// <summary>
        /// Selects which control variables are gathered; it is read only while Options is being
        /// built, so a change after that has no effect on the kept list.
        /// </summary>
        public string ReferenceType
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until a VSTO document is found and the list is built.
        /// </summary>
        private ObservableCollection<ReferenceSelectionModel> options;

        public ObservableCollection<ReferenceSelectionModel> Options
        {
            get
            {
                // If no VSTO document can be obtained, the field stays null, the getter returns
                // null, and the next read tries again.
                if (this.options == null)
                {
                    Microsoft.Office.Tools.Word.Document doc;
                    if (Current.TryGetVstoDocument(out doc))
                    {
                        var list = new List<ReferenceSelectionModel>();

                        var docVm = doc.GetVm();
                        bool isTemplate = doc.IsVALVOBEXTemplate();
                        // The report state may be null; the image lookup below checks for that and
                        // falls back when it is.
                        ReportState reportState = docVm.Container.GetReportState(false);


                        // Builds one choice from a control and its variable; docOrder is a 1-based
                        // position used only as the fallback placeholder number.
                        Func<ContentControl, DocumentVariable, int, ReferenceSelectionModel> refSelCreateFunc = (wordCC, docVar, docOrder) =>
                        {
                            var imageSourceToAssign = new ReferenceSelectionModel {Name = docVar.Name, Value = docVar.Value};

                            L("refSelCreateFund: Obtaining VSTO CC...");

                            // When no VSTO control is obtained, the choice keeps only Name and
                            // Value, with no title or image.
                            var ccc = wordCC.Get();

                            if (ccc != null)
                            {
                                try
                                {
                                    L("refSelCreateFunc: Entering, obtaining title ...");

                                    // A failure here is logged and swallowed, so Title and CcTitle
                                    // stay unset and the image steps still run.
                                    var ccTitle = ccc.GetTitle();

                                    imageSourceToAssign.Title = imageSourceToAssign.CcTitle = ccTitle;
                                }
                                catch (Exception e)
                                {
                                    Log.Exception(e, null);
                                }

                                bool imageDone = false;

                                // The identifier derived from the variable value is the key used
                                // to find this control's image in the report state.
                                var serial = IdHelpers.FindObjectUniqueId(docVar.Value);

                                if (reportState != null)
                                {
                                    var imageState = reportState.FindImage(serial);
                                    if (imageState != null)
                                    {
                                        using (var ms = new MemoryStream())
                                        {
                                            // An empty stream after the read counts as no stored
                                            // image, so imageDone stays false and the fallbacks
                                            // below run.
                                            docVm.Container.Read(imageState.ImageState.Extract.Id, ms);
                                            if (ms.Length > 0)
                                            {
                                                var source = MemoryStreamImageSourceConverter.Convert(ms);
                                                imageSourceToAssign.Image = source;
                                                imageDone = true;
                                            }
                                        }

                                        var imgProxy = imageState.GetProxy() as IImageFileInfo;
                                        if (imgProxy != null)
                                        {
                                            // The proxy title replaces Title only; CcTitle keeps
                                            // the control's own title, which the placeholder
                                            // numbering reads.
                                            imageSourceToAssign.Title = imgProxy.Title;
                                        }
                                    }
                                }

                                if (!imageDone)
                                {
                                    if (isTemplate)
                                    {
                                        // Keeps only the digits of the control title: "Image 12"
                                        // gives 12, while "Photo" gives "", which fails to parse,
                                        // so docOrder is used. "1a2" gives 12, and a run of digits
                                        // too long for an int also falls back to docOrder.
                                        var digits =
                                            new string(
                                                (imageSourceToAssign.CcTitle ?? string.Empty).Where(x => char.IsDigit(x)).ToArray());

                                        int index = docOrder;

                                        var parse = -1;

                                        if (Int32.TryParse(digits, out parse))
                                        {
                                            index = parse;
                                        }

                                        imageSourceToAssign.Image = PlaceholderControl.GenerateFile(index, "IR");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            L("refSelCreateFunc: Obtaining CC image using GetWpfImage...");

                                            var source = ccc.GetWpfImage();
                                            imageSourceToAssign.Image = source;
                                        }
                                        catch (Exception e)
                                        {
                                            Log.Exception(e, null);
                                            L("refSelCreateFunc: GetWpfImage failed...");
                                        }
                                    }
                                }
                            }


                            return imageSourceToAssign;
                        };

                        //get vars for this document
                        if (isTemplate && docVm.SectionsVm.SelectedSection != null)
                        {
                            L("We are editing a template, obtaining the range tuple...");
                            var currSectionRange = docVm.SectionsVm.SelectedSection.GetRangeTuple();
                            
                            if (currSectionRange == null)
                            {
                                L("CurrSectionRange: NULL");
                            }
                            else
                            {
                                L("Range values: " + currSectionRange.Item1 + ", " + currSectionRange.Item2);
                            }

                            if (currSectionRange != null)
                            {
                                L("Looking for content controls in the range...");
                                // Only controls inside the selected section's start and end are
                                // candidates.
                                var ccs = WordControlHelpers.GetInRange(docVm.DocId, currSectionRange.Item1, currSectionRange.Item2).ToList();

                                if (ccs.Count == 0)
                                {
                                    L("No content controls found in template data section!");
                                }
                                else
                                {
                                    int l = 0;
                                    L("Found " + ccs.Count + " content controls inside section range");

                                    // The result keeps the order of these variables, not the
                                    // document order of their controls.
                                    var controlVariables = doc.GetControlVariables(ReferenceType).ToList();
                                      
                                    var sortedControls = new List<Tuple<ContentControl, DocumentVariable>>();
                                 
                                    foreach (var docVar in controlVariables)
                                    {
                                        l++;
                                   
                                        // Matches on the control id, ignoring case, and takes the
                                        // first hit; variables with no control in the section are
                                        // dropped.
                                        var cc = ccs.Where(cc1 => string.Equals(cc1.GetId(), docVar.Name, StringComparison.InvariantCultureIgnoreCase))
                                            .FirstOrDefault();
                                        if (cc != null)
                                        {
                                            L("Found a CC with ID: " + docVar.Name);

                                            var item = Tuple.Create(cc, docVar);
                                            sortedControls.Add(item);
                                        }

                                    }

                                    // Document order is used only to number the choices: if
                                    // variable B's control comes first in the text, B gets index 1
                                    // even though it is listed after A.
                                    var sortedCcs = sortedControls.OrderBy(x => x.Item1.Range.Start).Select( x => x.Item1).ToList();

                                    foreach (var vsItem in sortedControls)
                                    {
                                        var currIndex = sortedCcs.IndexOf(vsItem.Item1) + 1;
                                        var item = refSelCreateFunc(vsItem.Item1, vsItem.Item2, currIndex);
                                        list.Add(item);
                                    }

                                    L("Tested " + l + " candidates, found " + list.Count + " CCs");
                                }
                            }
                        }
                        else
                        {
                            L("We are editing a report, obtaining the current selection range...");

                            // The start of the current selection is the point that splits controls
                            // into before and after.
                            var curr = Current.Selection.Range;
                            int i = 0;

                            var contentControlsBefore = new List<Tuple<string, int, ContentControl, DocumentVariable>>();
                            var contentControlsAfter = new List<Tuple<string, int, ContentControl, DocumentVariable>>();

                            L("Testing control variables for: " + ReferenceType + " ReferenceType");

                            foreach (var cc in doc.GetControlVariables(ReferenceType))
                            {
                                // One variable can match several controls, and each becomes its
                                // own candidate.
                                var curCCs = WordControlHelpers.GetMany(docVm.DocId, cc.Name);

                                foreach (var c in curCCs.ToList())
                                {
                                    if (c != null)
                                    {
                                        // A control that starts exactly at the cursor counts as
                                        // after.
                                        if (c.Range.Start < curr.Start)
                                        {
                                            contentControlsBefore.Add(Tuple.Create(c.Title, c.Range.Start, c, cc));
                                        }
                                        else if (c.Range.Start >= curr.Start)
                                        {
                                            contentControlsAfter.Add(Tuple.Create(c.Title, c.Range.Start, c, cc));
                                        }
                                    }
                                }
                            }

                            // Sorting before-controls nearest first lets Take pick those closest
                            // to the cursor.
                            contentControlsBefore =
                                contentControlsBefore.OrderByDescending(x => x.Item2).ToList();
                            contentControlsAfter = contentControlsAfter.OrderBy(x => x.Item2).ToList();


                            // Reserves before-slots so that four are offered in all: with 0 after,
                            // 4 before; with 1 after, 3; with 2 or more, 2.
                            var limit = contentControlsAfter.Count < 2 ? (4 - contentControlsAfter.Count) : 2;

                            i = 0;

                            // The nearest before-controls are re-sorted into document order, and i
                            // numbers them 1, 2 and so on, carrying on into the after-controls.
                            list.AddRange(
                                contentControlsBefore.Take(limit).OrderBy(x => x.Item2).Select(x => refSelCreateFunc(x.Item3, x.Item4, ++i))
                                    .ToList());

                            // Fills the rest of the four slots from after-controls, so unused
                            // before-slots pass to them: with 1 before and 5 after, limit is 2, 1
                            // is taken, and 3 follow.
                            var addAfter = 4 - list.Count;

                            list.AddRange(contentControlsAfter.Take(addAfter).OrderBy(x => x.Item2)
                                .Select(x => refSelCreateFunc(x.Item3, x.Item4, ++i)).ToList());
                        }

                        // The list is kept from here on, so later document edits do not change the
                        // choices.
                        this.options = list.ToObservable();
                    }
                }
                return this.options;
            }
        }

        private ReferenceSelectionModel selected;
        public ReferenceSelectionModel Selected
        {
            get
            {
                // When nothing has been chosen, the first option becomes the selection.
                if (this.selected == null)
                {
                    this.selected = this.Options.FirstOrDefault();
                }

                return this.selected;
            }
            set
            {
                // Null and the current value are both ignored, so once set the selection cannot be
                // cleared, and change notification fires only on a real change.
                if (this.selected != value && value != null)
                {
                    this.selected = value;
                    this.OnPropertyChanged(() => this.Selected);
                }
            }
        }
    }
}
