// Example: does Word's part for the template editor add-in (042). Word is the in-memory application
// stand-in with a template open (a first, a data and a last part). In the order the add-in needs, it
// creates ThisAddIn, gets the ribbon and its XML, loads the ribbon, starts the add-in (which checks the
// licence), makes the template the active document, then asks a few ribbon buttons whether they are
// enabled and presses the enabled ones, printing what each did to the document. The licence stand-in
// refuses, so the licensed buttons stay disabled. Last it unloads the add-in. It needs WPF (task pane and
// dialogs), which Mono lacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using ApplicationFactory = Microsoft.Office.Tools.Word.ApplicationFactory;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Template.Editor;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;

internal static class Program
{
    // Licensed inserts and a licensed document command, then the licence validation, which is enabled
    // while the add-in is not licensed.
    private static readonly string[] Buttons = { "btnInsertThermalImage", "btnInsertSummaryTable", "btnUpdatePageNumbers", "btnValidateLicense" };

    [STAThread]
    private static int Main()
    {
        try
        {
            Run();
            return 0;
        }
        catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
        {
            Console.Error.WriteLine($"WPF is not available here: {e.Message}");
            return 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Run()
    {
        var word = new InMemoryApplication();
        var document = new InMemoryDocument("Inspection.dotx");
        foreach (var part in new[] { DefinedSections.Starting, DefinedSections.Repeatable, DefinedSections.Ending })
        {
            var borders = TemplateAnalysis.FindSectionBorders(part);
            SectionsHelpers.CreateSectionBorder(document.Content.AtEnd(), borders.Item1, part, null);
            document.Content.InsertAfter(part + " part\r");
            SectionsHelpers.CreateSectionBorder(document.Content.AtEnd(), borders.Item2, part, null);
        }
        word.Open(document);
        Console.WriteLine($"Word: {document.Name} open, {document.ContentControls.Count} content controls");
        var state = Snapshot(document);

        var addIn = new ThisAddIn(word, new CustomTaskPaneCollection(), new ApplicationFactory());
        var ribbon = (XMLRibbon)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
        var ribbonXml = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Word.Document"));
        Console.WriteLine($"Ribbon XML: tab {Ids(ribbonXml, "tab").Single()}, {Ids(ribbonXml, "button").Count()} buttons");
        ribbon.Ribbon_Load(new HostRibbon(ribbonXml));

        addIn.OnStartup();
        WaitForLicenceCheck(addIn.Main);
        state = PrintChanges($"Add-in started (licensed: {addIn.Main.IsLicensed})", document, state);

        word.Activate(document);
        state = PrintChanges("Document change", document, state);
        PrintTaskPanes(addIn);

        foreach (var id in Buttons)
        {
            var button = ribbonXml.Descendants().Single(x => (string)x.Attribute("id") == id);
            var control = new RibbonControl(id, (string)button.Attribute("tag"), word.ActiveWindow);
            if (!ribbon.OnButtonGetEnabled(control))
            {
                Console.WriteLine($"{id}: disabled");
                continue;
            }
            ribbon.OnButtonExecuted(control);
            WaitForLicenceCheck(addIn.Main);
            state = PrintChanges($"{id}: executed (licensed: {addIn.Main.IsLicensed})", document, state);
        }

        addIn.OnShutdown();
        Console.WriteLine("Add-in shut down");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void PrintTaskPanes(ThisAddIn addIn)
    {
        foreach (var pane in addIn.CustomTaskPanes)
        {
            var view = (FrameworkElement)((ElementHost)pane.Control.Controls[0]).Child;
            var sections = ((SectionsViewModel)view.DataContext).Sections.Select(x => (x.Type + " " + x.DisplayName).Trim());
            Console.WriteLine($"Task pane '{pane.Title}' (visible: {pane.Visible}): {view.GetType().Name} with {string.Join(", ", sections)}");
        }
    }

    private static Range AtEnd(this Range content)
    {
        object end = content.End;
        return content.Document.Range(ref end, ref end);
    }

    private static IEnumerable<string> Ids(XDocument ribbonXml, string element)
    {
        return ribbonXml.Descendants().Where(x => x.Name.LocalName == element).Select(x => (string)x.Attribute("id"));
    }

    // The check runs in the background and ends on the add-in's dispatcher.
    private static void WaitForLicenceCheck(Main main)
    {
        for (var i = 0; i < 300 && main.IsValidatingLicense; i++)
        {
            Thread.Sleep(100);
        }
    }

    // The document's variables and content controls, one line each.
    private static List<string> Snapshot(Document document)
    {
        return document.Variables.Cast<Variable>().Select(x => $"variable {x.Name} = {x.Value}")
            .Concat(document.ContentControls.Cast<ContentControl>().Select(x => $"content control {x.Tag} '{x.Title}' at {x.Range.Start}-{x.Range.End}"))
            .ToList();
    }

    private static List<string> PrintChanges(string step, Document document, List<string> before)
    {
        var after = Snapshot(document);
        var changes = after.Except(before).Select(x => "  + " + x).Concat(before.Except(after).Select(x => "  - " + x)).ToList();
        Console.WriteLine(changes.Count == 0 ? $"{step}: the document is unchanged" : $"{step}:");
        changes.ForEach(Console.WriteLine);
        return after;
    }

    /// <summary>
    /// Word's ribbon: invalidated controls are asked again when it is next drawn; a tab is activated
    /// only when the ribbon XML holds it (Word refuses any other id).
    /// </summary>
    private sealed class HostRibbon : IRibbonUI
    {
        private readonly XDocument ribbonXml;

        public HostRibbon(XDocument ribbonXml)
        {
            this.ribbonXml = ribbonXml;
        }

        public void Invalidate()
        {
        }

        public void InvalidateControl(string ControlID)
        {
        }

        public void InvalidateControlMso(string ControlID)
        {
        }

        public void ActivateTab(string ControlID)
        {
            if (!Ids(ribbonXml, "tab").Contains(ControlID))
                throw new ArgumentException("Value does not fall within the expected range.", nameof(ControlID));
            Console.WriteLine($"Ribbon: tab {ControlID} activated");
        }
    }

    /// <summary>
    /// A ribbon control as Word hands it to a callback: its id and tag from the XML, the window as context.
    /// </summary>
    private sealed class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, string tag, Microsoft.Office.Interop.Word.Window context)
        {
            Id = id;
            Tag = tag;
            Context = context;
        }

        public string Id { get; }
        public string Tag { get; }
        public dynamic Context { get; }
    }
}
