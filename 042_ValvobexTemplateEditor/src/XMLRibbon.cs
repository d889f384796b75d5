/*
 * Implements the COM ribbon extensibility callbacks that Office calls by name to build and drive
 * the add-in's Word ribbon. The ribbon XML is read from a per-language cache file in app data, or
 * rebuilt from an embedded resource, localized and saved back. Binding to a ribbon view model
 * needs both the view model (set through the property) and the IRibbonUI (passed to Ribbon_Load),
 * so whichever arrives second creates the binder. The template, field and export split buttons
 * remember their last chosen sub-button in private fields, and the table button remembers it in
 * the add-in settings. Choosing a sub-button invalidates the main control, so Office calls
 * GetControlImage and GetControlLabel again to show that choice. Recent-field and custom-table
 * buttons take their list index from the text after the last underscore of the control id.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels.Content;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;

using Microsoft.Office.Core;
using Microsoft.Office.Tools.Word;

using Application = System.Windows.Application;
using Window = Microsoft.Office.Interop.Word.Window;

namespace Valvobex.Template.Editor
{
  /// <summary>
  /// Office finds and invokes the ribbon callbacks by name through COM, so the class must be
  /// visible to COM.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class XMLRibbon : IRibbonExtensibility
  {
    #region Private fields

    /// <summary>
    /// Private viewModel base
    /// </summary>
    private RibbonViewModelBase viewModel;

    /// <summary>
    /// The binder is the glue between the ribbon and the view model
    /// </summary>
    private XMLRibbonBinder binder;

    /// <summary>
    /// The ribbon UI
    /// </summary>
    private IRibbonUI ribbonUI;

    /// <summary>
    /// Ribbon create template default button
    /// </summary>
    private string ribbonCreateTemplateLabelDefaultButton;

    /// <summary>
    /// Ribbon creaete template default button
    /// </summary>
    private string ribbonCreateTemplateImageDefaultButton;

    /// <summary>
    /// Ribbon create template default button
    /// </summary>
    private string ribbonFieldLabelDefaultButton;

    /// <summary>
    /// Ribbon creaete template default button
    /// </summary>
    private string ribbonFieldImageDefaultButton;

    /// <summary>
    /// Ribbon export default button
    /// </summary>
    private string ribbonExportReportLabelDefaultButton;

    /// <summary>
    /// Ribbon export default button
    /// </summary>
    private string ribbonExportReportImageDefaultButton;

    #endregion

    #region Constructor & Destructor

    #endregion

    #region Properties

    /// <summary>
    /// Defines the <see cref="RibbonViewModel"/> and asserts the binding of the ribbon viewmodel
    /// </summary>
    public RibbonViewModelBase RibbonViewModel
    {
      get { return viewModel; }
      set
      {
        // Assigning the same instance again is a no-op, so a working binder is not torn down and
        // rebuilt. The old binder is released before the field changes, because UnBindRibbon does
        // nothing once viewModel is null.
        if ( viewModel == value ) return;

        //Unbind an old model
        UnBindRibbon();

        //Assign the new model
        viewModel = value;

        //Bind the new model
        BindRibbon();

      }
    }

    /// <summary>
    /// Handles the bind of the ribbon depending on if the viewmodel has been set or if the binder contains the value
    /// </summary>
    private void BindRibbon()
    {
      // Binding waits until both the view model and the ribbon UI exist. The binder check stops a
      // second call from creating a second binder over the same ribbon.
      if ( viewModel == null || ribbonUI == null || binder != null ) return;

      //Create and run the binder
      binder = new XMLRibbonBinder( viewModel, ribbonUI );
      binder.Bind();

    }

    /// <summary>
    /// Handles the unbind, asserts that the object and binder are not null
    /// </summary>
    private void UnBindRibbon()
    {
      //Do checks
      if ( viewModel == null || binder == null ) return;

      //Unbind
      binder.UnBind();
      // Clearing the reference lets the next BindRibbon build a fresh binder for the new view
      // model.
      binder = null;
    }

    #endregion

    #region IRibbonExtensibility Members

    /// <summary>
    /// The same XML is returned whatever ribbonID Office asks for, because the argument is never
    /// read.
    /// </summary>
    public string GetCustomUI(string ribbonID)
    {
      // An empty string gives Office no custom UI for these instances, so they load no ribbon and
      // skip the cache work below.
      if ( StartupFlow.IsGeneratingPreview ) return string.Empty; // Help and Preview create a instance of this object, too...

      Func<string> fn = () =>
        {
          //Do the localization
          string localizedRibbonXmlCode = string.Empty;

          //Get the UI
          CultureInfo culture = new CultureInfo( Globals.ThisAddIn.Main.Settings.Language );
          string iso2Lang = culture.TwoLetterISOLanguageName;

          // The cache name depends on language and mode. For example, language "de-DE" outside
          // developer mode gives "RibbonXML_de_Usr.xml", so each language and mode keeps its own
          // file.
          string filePath = IOHelpers.GetAppDataFilePath( "RibbonXML_" + iso2Lang + (StartupFlow.IsDeveloperMode ? "_Dev" : "_Usr") + ".xml" );
          // The cache is reused only when the add-in has not just been updated. After an update
          // the XML is rebuilt from the resource and the cache is overwritten.
          if ( !StartupFlow.IsNewerVersion && File.Exists( filePath ) )
          {
            localizedRibbonXmlCode = File.ReadAllText( filePath );
          }
          else
          {
            localizedRibbonXmlCode = GetResourceText( "Valvobex.Template.Editor.XMLRibbon.xml" );

            // In user mode the two markers become the start and end of one XML comment, so every
            // developer control between them is dropped from the ribbon.
            if ( !StartupFlow.IsDeveloperMode )
            {
              //Comment out the developer options
              localizedRibbonXmlCode = localizedRibbonXmlCode.Replace( "<!--BEGIN DEVELOPER OPTIONS-->", "<!--" );
              localizedRibbonXmlCode = localizedRibbonXmlCode.Replace( "<!--END DEVELOPER OPTIONS-->", "-->" );
            }

            if ( !StartupFlow.IsGeneratingPreview )
            {
              // The localized text is what gets cached, so the next load in the same language and
              // mode reads it back without localizing again.
              localizedRibbonXmlCode = LocalizationProvider.Localize( localizedRibbonXmlCode );

              string dir = Path.GetDirectoryName( filePath );

              // The folder is created first so that WriteAllText does not fail on a missing
              // directory.
              if ( !Directory.Exists( dir ) ) Directory.CreateDirectory( dir );

              //Save an updated version
              File.WriteAllText( filePath, localizedRibbonXmlCode );
            }
          }

          return localizedRibbonXmlCode;
        };

      //Measure the localization
      DateTime beforeLloc = DateTime.Now;
      // The lambda wraps both the cache-read path and the rebuild path, so the logged time covers
      // whichever one ran.
      string result = fn();
      double locTime = (DateTime.Now - beforeLloc).TotalMilliseconds;
      Log.Debug( "Ribbon XML localized in: " + locTime + " ms" );

      //Return the string
      return result;

    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Office passes the ribbon UI once the ribbon has loaded. Storing it enables later
    /// InvalidateControl calls, and binds at once if the view model was already set.
    /// </summary>
    public void Ribbon_Load(IRibbonUI ribbonUI)
    {
      this.ribbonUI = ribbonUI;

      BindRibbon();
    }

    //Returns the RibbonUI
    public IRibbonUI RibbonUI
    {
      get
      {
        return ribbonUI;
      }
    }

    public bool OnToggleButtonGetEnabled(IRibbonControl control)
    {
      return true;
    }

    /// <summary>
    /// Before a binder exists, every toggle reports as not pressed.
    /// </summary>
    public bool OnToggleButtonGetPressed(IRibbonControl control)
    {
      if ( binder != null )
      {
        return binder.GetCheckedState( control.Id );
      }

      return false;
    }

    /// <summary>
    /// The pressed argument is ignored, and the binder flips the state it keeps for this control
    /// id.
    /// </summary>
    public void OnToggleButtonPressed(IRibbonControl control, bool pressed)
    {
      if ( binder != null )
      {
        binder.SwitchCheckedState( control.Id );
      }
    }

    public bool OnButtonGetEnabled(IRibbonControl control)
    {
      string id = string.Empty;
      if ( control != null && binder != null )
      {
        id = control.Id;

        string tag = control.Tag;

        DocumentViewModel doc = Current.DocumentViewModel;
        if ( doc != null && string.Equals( tag, "ctxPicture" ) )
        {
          // For picture context-menu controls, the document's picture-selection check runs before
          // the binder decides. Its return value is not used here.
          doc.IsValvobexPictureSelectedSlow();
        }

        // The binder decides by control id alone, so the tag only adds the picture check above.
        if ( !string.IsNullOrWhiteSpace( id ) )
        {
          //Check if the binder can execute on it self
          bool canExecute = binder.CanExecute( id );

          //Return the result
          return canExecute;
        }
      }

      // A null control, a missing binder or a blank id all report the control as disabled.
      return false;
    }

    public void OnButtonExecuted(IRibbonControl control)
    {
      string id = control.Id;
      AddInSettings settings = Globals.ThisAddIn.Main.Settings;

      // The tag picks a group handler that may replace the id passed to the binder. Controls with
      // no tag or an unknown tag execute their own id.
      if ( !string.IsNullOrEmpty( control.Tag ) )
      {
        switch ( control.Tag )
        {
          case "grpTemplate":
            // For a split-button group the handler returns the remembered default sub-button id,
            // so clicking the main button repeats the last chosen action.
            id = HandleTemplateButtons( control );
            break;

          case "grpInsertField":
            id = HandleInsertFieldButtons( control );
            break;

          case "grpExport":
            id = HandleExportButtons( control );
            break;

          case "lstInsertField":
            int index = -1;
            // Recent-field items carry their index after the last underscore, so an id ending "_2"
            // inserts recent field 2 and returns without calling the binder. If the suffix does
            // not parse, the original id goes to the binder.
            if ( int.TryParse( control.Id.Split( '_' ).LastOrDefault(), out index ) )
            {
              Current.DocumentViewModel.InsertCustomField( index );
              return;
            }
            break;

          case "grpInsertTable":

            // Clicking the main table button keeps the remembered choice, and any other table
            // button becomes the new default. The invalidation makes Office fetch the main
            // button's image and label again.
            if ( !string.Equals( control.Id, "btnInsertTable" ) ) settings.LastTableButtonId = control.Id;

            ribbonUI.InvalidateControl( "btnInsertTable" );

            id = control.Id;
            break;

          case "lstInsertTable":
            // After the custom table is inserted, the control id still goes to the binder below.
            ExecInsertTableButton( control.Id );

            break;

          default:

            break;
        }
      }

      // Every path except a successfully parsed recent-field item reaches the binder with the
      // resolved id.
      binder.Execute( id );
      }

      /// <summary>
      /// Edit the visuals based on the viewmodel when their state should not be passive
      /// </summary>
      /// <param name="control">IRibbonControl</param>
      /// <returns>Image</returns>
      /// 
      public Bitmap GetControlImage(IRibbonControl control)
      {
        // Each main split button shows the image of its remembered sub-button, using a fixed
        // default the first time. Any other id maps straight to its own image.
        var id = control.Id;
        AddInSettings settings = Globals.ThisAddIn.Main.Settings;

        switch ( id )
        {
          case "btnInsertField":
            if ( string.IsNullOrEmpty( ribbonFieldImageDefaultButton ) ) ribbonFieldImageDefaultButton = "btnInsertFieldCustom";

            id = ribbonFieldImageDefaultButton;
            break;

          case "btnTemplateEditor":

            if ( string.IsNullOrEmpty( ribbonCreateTemplateImageDefaultButton ) ) ribbonCreateTemplateImageDefaultButton = "btnCreateBlankTemplate";

            id = ribbonCreateTemplateImageDefaultButton;
            break;

          case "btnInsertTable":
            if ( string.IsNullOrWhiteSpace( settings.LastTableButtonId ) ) settings.LastTableButtonId = "btnInsertCustomTable";

            // All user table ids share one image, so any id starting "btnInsertUserTable" shows
            // the custom-table image.
            if( settings.LastTableButtonId.StartsWith( "btnInsertUserTable" ) ) id = "btnInsertCustomTable";
            else id = settings.LastTableButtonId;

            break;

          case "btnExportReport":

            if ( string.IsNullOrEmpty( ribbonExportReportImageDefaultButton ) ) ribbonExportReportImageDefaultButton = "btnExportReportFlatDocx";

            id = ribbonExportReportImageDefaultButton;
            break;

          default:
            break;
        }

        // The id is stripped of its prefix before lookup. For example, "btnExportReportPDF" is
        // looked up as "ExportReportPDF".
        return GetResourceImage( id );
      }

      /// <summary>
      /// Edit the visuals based on the viewmodel when their state should not be passive
      /// </summary>
      /// <param name="control">IRibbonControl</param>
      /// <returns>Label</returns>
      public string GetControlLabel(IRibbonControl control)
      {
        // The remembered label fields already hold localized text and are returned as they are.
        // For any id not listed, the id itself is returned as the label.
        var id = control.Id;
        AddInSettings settings = Globals.ThisAddIn.Main.Settings;

        string key = string.Empty;

        switch ( id )
        {
          case "btnInsertField":
            if ( string.IsNullOrEmpty( ribbonFieldLabelDefaultButton ) ) ribbonFieldLabelDefaultButton = LocText.GetString( "Ribbon_InsertNewField" );

            id = ribbonFieldLabelDefaultButton;
            break;

          case "btnTemplateEditor":

            if ( string.IsNullOrEmpty( ribbonCreateTemplateLabelDefaultButton ) ) ribbonCreateTemplateLabelDefaultButton = LocText.GetString( "Ribbon_CreateBlankTemplate" );

            id = ribbonCreateTemplateLabelDefaultButton;
            break;

          case "btnInsertTable":
            // An empty setting is filled with the custom-table default and stored back, so the
            // image and label callbacks agree.
            if ( string.IsNullOrWhiteSpace( settings.LastTableButtonId ) ) settings.LastTableButtonId = "btnInsertCustomTable";

            // User tables are labeled with the title of their stored custom table instead of a
            // localized resource string.
            if ( settings.LastTableButtonId.StartsWith( "btnInsertUserTable" ) ) return GetInsertTableButtonLabel( settings.LastTableButtonId );

            // Dropping the first three characters turns "btnInsertCustomTable" into the key
            // "Ribbon_InsertCustomTable".
            key = "Ribbon_" + settings.LastTableButtonId.Substring( 3 ); // Remove btn

            id = LocText.GetString( key );
            break;

          case "btnExportReport":

            if ( string.IsNullOrEmpty( ribbonExportReportLabelDefaultButton ) ) ribbonExportReportLabelDefaultButton = LocText.GetString( "Ribbon_Export_To_FlatDocX" );

            id = ribbonExportReportLabelDefaultButton;
            break;

          default:
            break;
        }

        return id;
      }

      public bool OnGetVisible(IRibbonControl control)
      {
        ThisAddIn thisInstance = Globals.ThisAddIn;

        var main = thisInstance.Main;
        if ( control.Id == "grpLicense" )
        {
          // The license group depends only on the license state, so it is decided before any
          // document is looked up.
          return !main.IsLicensed || main.IsDemoMode;
        }

        Microsoft.Office.Interop.Word.Document document = null;
        bool canGetDocument = Current.TryGetWordDocument( out document );
        DocumentViewModel doc = null;

        if ( canGetDocument ) doc = document.GetVm();

        // Without a Word document that has a view model, every control other than the license
        // group is hidden.
        if ( doc == null ) return false;

        bool show = false;

        // Ids not listed here stay hidden, because show starts out false.
        switch ( control.Id )
        {
          case "grpExport":
            show = doc.IsInReportingMode;
            break;

          case "grpEditImage":
            show = true;
            break;

          case "btnSelectTemplateCategories":
            show = !doc.IsInReportingMode;
            break;
        }

        return show;
      }

      public bool OnWordCommandGetEnabled( IRibbonControl control )
      {
        // Matching is by substring, so any built-in id containing Cut, Copy or Paste gets the
        // add-in's clipboard check.
        if ( control.Id.Contains( "Cut" ) || control.Id.Contains( "Copy" ) || control.Id.Contains( "Paste" ) )
        {
          //Figure out if its a cut and copy event
          bool pasteCommand = control.Id.Contains( "Paste" );

          //Extract the document
          Microsoft.Office.Interop.Word.Document doc = null;
          bool canGetDocument = Current.TryGetWordDocument( out doc );

          if ( !canGetDocument ) return false;

          ThisAddIn thisInstance = Globals.ThisAddIn;

          // The window given by the ribbon context is preferred, and the active window is the
          // fallback. Without a window that holds a document, the command is disabled.
          Window window = control.Context as Microsoft.Office.Interop.Word.Window;
          if ( window == null ) window = thisInstance.Application.ActiveWindow;
          if ( window == null || window.Document == null ) return false;

          //Return if you can paste or cut and copy based on what was selected
          if ( pasteCommand )
            return thisInstance.Main.CanPaste( window.Document );
          else
            return thisInstance.Main.CanCutCopy( window.Document );
        }
        else if ( control.Id == "Save" )
        {
          //Always save when a user presses save
          return true;
        }

        // Every command that is not a clipboard command stays enabled.
        return true;
      }

      public void OnWordCommandExecuted( IRibbonControl control, ref bool cancelDefault )
      {
        //Default the value
        bool cancelCommand = false;
        var main = Globals.ThisAddIn.Main;

        // Word runs its own command unchanged when no document or view model is found, because
        // cancelDefault is never written on those returns.
        Microsoft.Office.Interop.Word.Document doc = GetDocument( control );
        if ( doc == null ) return;
        DocumentViewModel viewModel = doc.GetVm();
        if ( viewModel == null ) return;

        switch ( control.Id )
        {
          //Handle the save events
          case "Save":
            // Save falls through with cancelCommand false, so Word saves as usual.
            break;

          //Handle cut and copy events
          case "Cut":
            main.OnDocumentBeforeCut( doc, ref cancelCommand );
            break;

          case "Copy":
            main.OnDocumentBeforeCopy( doc, ref cancelCommand );
            break;

          case "PictureChange":
            // Word's own Change Picture runs for pictures the add-in does not own. For the
            // add-in's pictures, its replace command runs instead and Word's is cancelled.
            if ( !viewModel.IsValvobexPictureSelected ) break;
            viewModel.RibbonVm.ReplaceImageCommand.ExecuteIfValid();
            cancelCommand = true;
            break;

          //Handle all other commands
          default:
            // Any id containing "Paste" goes through the add-in's paste handler. Other unlisted
            // ids are only logged and are never cancelled.
            if ( control.Id.Contains( "Paste" ) )
            {
              //Handle paste
              main.OnDocumentBeforePaste( doc, ref cancelCommand );
            }
            else
            {
              Log.Message( "OnWordCommandExecuted: " + control.Id );
            }

            break;
        }

        // The cut, copy and paste handlers can set cancelCommand through ref, and their result is
        // passed back to Word here.
        cancelDefault = cancelCommand;
      }

      public bool OnInsertFieldButtonGetVisible(IRibbonControl control)
      {
        // The recent-field buttons are hidden when the document has no picture field to give an
        // object type.
        Field field = GetFirstPictureField();
        if ( field == null ) return false;

        //Show if a recent field exists for the index
        var settings = Globals.ThisAddIn.Main.Settings;
        StorableFields recentFields = settings.GetRecentFields( field.ObjectType );
        if ( recentFields == null || recentFields.RecentFields.Count == 0 ) return false;
        string id = control.Id;
        int i = int.Parse( id.Split( '_' ).Last() );
        // Slot i is visible only when that many entries exist. For example, an id ending "_2"
        // needs at least three recent fields.
        if ( recentFields.RecentFields.Count >= i + 1 ) return true;

        return false;
      }

    private Field GetFirstPictureField()
    {
      DocumentViewModel vm = Current.DocumentViewModel;
      if ( vm == null ) return null;
      Microsoft.Office.Tools.Word.Document doc = null;
      if ( !Current.TryGetVstoDocument( out doc ) ) return null;

      // The "IR" control variable is checked first and "PHOTO" is the fallback. The field is built
      // from the first matching variable's value.
      DocumentVariable irVar = doc.GetControlVariables( "IR" ).FirstOrDefault();
      if ( irVar == null ) irVar = doc.GetControlVariables( "PHOTO" ).FirstOrDefault();

      if ( irVar == null ) return null;
      Field field = FieldFactory.CreateFromWordId( irVar.Value, null );

      if ( field == null ) return null;

      return field;
    }

    public bool OnInsertTableButtonGetVisible( IRibbonControl control )
    {
      Field field = GetFirstPictureField();
      // Without a picture field, tables for object type "IR" are used, whereas the recent-field
      // buttons are hidden in that case.
      string objectType = field == null ? "IR" : field.ObjectType;

      var settings = Globals.ThisAddIn.Main.Settings;
      TableMetaData tableData = settings.GetTablesMetadata( objectType );
      if ( tableData == null || tableData.CustomTables.Count == 0 ) return false;
      string id = control.Id;
      int i = int.Parse( id.Split( '_' ).Last() );
      // For example, an id ending "_0" is shown as soon as one custom table exists.
      if ( tableData.CustomTables.Count >= i + 1 ) return true;

      return false;
    }

    private string GetInsertTableButtonLabel( string controlId )
    {
      Field field = GetFirstPictureField();
      string objectType = field == null ? "IR" : field.ObjectType;

      var settings = Globals.ThisAddIn.Main.Settings;
      TableMetaData tableData = settings.GetTablesMetadata( objectType );
      // The control id doubles as the fallback label when there is no metadata, no table, or an
      // index out of range.
      if ( tableData == null || tableData.CustomTables.Count == 0 ) return controlId;
      string id = controlId;
      int i = int.Parse( id.Split( '_' ).Last() );
      if ( tableData.CustomTables.Count >= i + 1 )
      {
        var tableInfo = tableData.CustomTables[i];

        return tableInfo.Title;
      }

      return controlId;
    }

    private void ExecInsertTableButton(string controlId)
    {
      AddInSettings settings = Globals.ThisAddIn.Main.Settings;

      int index = -1;
      if ( int.TryParse( controlId.Split( '_' ).LastOrDefault(), out index ) )
      {

        Field field = GetFirstPictureField();
        string objectType = field == null ? "IR" : field.ObjectType;

        TableMetaData metaData = settings.GetTablesMetadata( objectType );
        if ( metaData == null ) return;

        // ElementAtOrDefault turns an out-of-range index into null, so nothing is inserted.
        StorableTable table = metaData.CustomTables.ElementAtOrDefault( index );
        if ( table == null ) return;

        DocumentViewModel vm = Current.DocumentViewModel;
        if ( vm != null )
        {
          Current.DocumentViewModel.InsertCustomTable( table.Identifier );
          // A successful insert makes this table the default for the main table button, and the
          // invalidation refreshes that button's image and label.
          settings.LastTableButtonId = controlId;

          ribbonUI.InvalidateControl( "btnInsertTable" );
        }
      }
    }

    public string OnInsertTableButtonGetLabel( IRibbonControl control )
    {
      return GetInsertTableButtonLabel( control.Id );
    }

      public bool OnInsertFieldButtonGetEnabled(IRibbonControl control)
      {
        DocumentViewModel doc = Current.DocumentViewModel;
        if ( doc == null ) return false;
        ThisAddIn thisInstance = Globals.ThisAddIn;
        var main = thisInstance.Main;
        // Insert controls are enabled only when the document is idle, the add-in is licensed,
        // content can be inserted, and either a data section is selected or the document is in
        // reporting mode.
        return !doc.IsBusy && main.IsLicensed && doc.CanInsertContent &&
               (doc.IsDataSectionSelected || doc.IsInReportingMode);
      }

      public bool OnInsertTableButtonGetEnabled(IRibbonControl control)
      {
        DocumentViewModel doc = Current.DocumentViewModel;
        if ( doc == null ) return false;
        ThisAddIn thisInstance = Globals.ThisAddIn;
        var main = thisInstance.Main;
        // Uses the same condition as the insert-field buttons, so both groups enable and disable
        // together.
        return !doc.IsBusy && main.IsLicensed && doc.CanInsertContent &&
               (doc.IsDataSectionSelected || doc.IsInReportingMode);
      }

    public string OnInsertFieldButtonGetLabel(IRibbonControl control)
    {
      Field field = GetFirstPictureField();
      // The label falls back to the control id when there is no picture field, no recent fields,
      // or the index is out of range.
      if ( field == null ) return control.Id;

      var settings = Globals.ThisAddIn.Main.Settings;
      StorableFields recentFields = settings.GetRecentFields( field.ObjectType );
      if ( recentFields == null || recentFields.RecentFields.Count == 0 ) return control.Id;
      string id = control.Id;
      int i = int.Parse( id.Split( '_' ).Last() );
      if ( recentFields.RecentFields.Count >= i + 1 )
      {
        //Get the object from the settings
        var content = ContentFieldsFactory.Create( recentFields.RecentFields[ i ] );

        //Extract the text from the content
        return content.GetSummary();
      }

      return control.Id;
    }
    #endregion

    private static string GetResourceText(string resourceName)
    {
      System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
      string[] resourceNames = asm.GetManifestResourceNames();
      for ( int i = 0; i < resourceNames.Length; ++i )
      {
        // The comparison ignores case, so a resource name that differs only in casing still
        // matches.
        if ( string.Compare( resourceName, resourceNames[ i ], StringComparison.OrdinalIgnoreCase ) == 0 )
        {
          using ( StreamReader resourceReader = new StreamReader( asm.GetManifestResourceStream( resourceNames[ i ] ) ) )
          {
            if ( resourceReader != null )
            {
              return resourceReader.ReadToEnd();
            }
          }
        }
      }

      // Null is returned when no embedded resource has the requested name.
      return null;
    }

    private static Bitmap GetResourceImage(string resourceName)
    {
      // An empty id yields no image. A resource that is not a Bitmap also yields null through the
      // as cast.
      if ( string.IsNullOrEmpty( resourceName ) ) return null;
      //Parse the ribbon id to get the image name
      resourceName = ParseResourceName( resourceName );

      var manager = ResourcesProvider.GetManager();
      var obj = manager.GetObject( resourceName );

      if ( obj != null )
      {
        return obj as Bitmap;
      }

      return null;
    }

    // ReSharper disable once ArrangeTypeModifiers
    private static Microsoft.Office.Interop.Word.Document GetDocument(IRibbonControl control)
    {
      // Returns null when the control has no context or the context has no document.
      if ( control == null || control.Context == null || control.Context.Document == null ) return null;

      return control.Context.Document as Microsoft.Office.Interop.Word.Document;
    }

    private static string ParseResourceName(string resourceName)
    {
      var tokens = new string[] { "btn", "mnu", "tgb", "chk", "grp", "ctx" };
      // Each token is removed wherever it appears in the id, not only at its start. For example,
      // "btnInsertCustomTable" becomes "InsertCustomTable".
      foreach ( string token in tokens ) resourceName = resourceName.Replace( token, "" );

      return resourceName;
    }

    #region Word Help Button Handler

      private string HandleInsertFieldButtons(IRibbonControl control)
      {
        // Choosing a sub-button makes it the default: its label and id are stored and the main
        // button is invalidated. Clicking the main button changes nothing and returns the stored
        // id.
        if ( control.Id != "btnInsertField" )
        {
          string label = string.Empty;
          switch ( control.Id )
          {
            case "btnInsertFieldCustom":
              label = LocText.GetString( "Ribbon_InsertNewField" );
              break;
          }

          // For an id not in the switch the label stays empty, and GetControlLabel then treats the
          // field as unset and reloads the default text.
          ribbonFieldLabelDefaultButton = label;
          ribbonFieldImageDefaultButton = control.Id;
          ribbonUI.InvalidateControl( "btnInsertField" );
        }

        // The stored id is null until a sub-button has been chosen or GetControlImage has filled
        // in its default.
        return ribbonFieldImageDefaultButton;
      }

      private string HandleTemplateButtons(IRibbonControl control)
      {
        // Works like the insert-field handler, with two known sub-buttons that each get their own
        // label.
        if ( control.Id != "btnTemplateEditor" )
        {
          string label = string.Empty;
          switch ( control.Id )
          {
            case "btnCreateBlankTemplate":
              label = LocText.GetString( "Ribbon_CreateBlankTemplate" );
              break;
            case "btnStartExistingTemplate":
              label = LocText.GetString( "Ribbon_CreateFromExistingTemplate" );
              break;
          }

          ribbonCreateTemplateLabelDefaultButton = label;
          ribbonCreateTemplateImageDefaultButton = control.Id;
          ribbonUI.InvalidateControl( "btnTemplateEditor" );
        }

        return ribbonCreateTemplateImageDefaultButton;
      }

      private string HandleExportButtons(IRibbonControl control)
      {
        // Works like the insert-field handler, and the stored id also decides which export image
        // the main button shows.
        if ( control.Id != "btnExportReport" )
        {
          string label = string.Empty;
          switch ( control.Id )
          {
            case "btnExportReportFlatDocx":
              label = LocText.GetString( "Ribbon_Export_To_FlatDocX" );
              break;
            case "btnExportReportPDF":
              label = LocText.GetString( "Ribbon_Export_To_PDF" );
              break;
          }

          ribbonExportReportLabelDefaultButton = label;
          ribbonExportReportImageDefaultButton = control.Id;
          ribbonUI.InvalidateControl( "btnExportReport" );
        }

        return ribbonExportReportImageDefaultButton;
      }
    #endregion

    /// <summary>
    /// Invalidate makes Office call every callback again for all controls. RibbonUI stays null
    /// until Ribbon_Load has run.
    /// </summary>
    internal void UpdateGui()
    {
      // ReSharper disable once PossibleNullReferenceException
      RibbonUI.Invalidate();
    }

    /// <summary>
    /// Checks whether the Word version is earlier than 2010
    /// </summary>
    private bool CheckIfOkLoadRibbon()
    {
      //Get the app version
      string strVersion = Globals.ThisAddIn.Application.Version.Split( '.' )[ 0 ];

      //Convert to an integer
      int version = Convert.ToInt32( strVersion );
      // Only the major version before the first dot is compared. For example, "16.0" gives 16, so
      // the method returns false.
      if ( version < 14 ) //14 is the internal version number of 2010
        return true;

      return false;
    }
  }
}
