/*
 * Lets a user choose the temperature and distance units stored in a document's variables, with a
 * default entry that means no unit is stored. The constructor fills both option lists and
 * preselects the entry that matches each stored variable. Ok writes the selection back, removes a
 * variable when its default entry is chosen, and then syncs the variables. The two static readers
 * parse the same variables and are also used by the word editor to override the units it displays.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels;

namespace Valvobex.Template.Editor.ViewModels
{
  public class UnitsViewModel : BaseDialogViewModel
  {
    //=========================================================================
    #region Declarations

    private ObservableCollection<UnitSelectionModel> temperatureUnits;
    /// <summary>
    /// Compared by reference in the setter, so only an instance taken from TemperatureUnits will
    /// match an entry in the list.
    /// </summary>
    private UnitSelectionModel selectedTemperatureUnit;
    private ObservableCollection<UnitSelectionModel> distanceUnits;
    private UnitSelectionModel selectedDistanceUnit;
    private DocumentViewModel docVM;

    #endregion

    //=========================================================================
    #region Startup

    public UnitsViewModel(DocumentViewModel docVm)
    {
      docVM = docVm;
      Load();
    }

    /// <summary>
    /// Parses the stored temperature unit by its enum name, which is the form Ok writes with
    /// ToString. A missing, blank or unparseable variable returns null, which callers treat as the
    /// default unit. For example, "Kelvin" yields Kelvin, while an empty value or an unknown word
    /// yields null.
    /// </summary>
    internal static TemperatureUnit? GetDocumentTemperatureUnit(DocumentViewModel docVm)
    {
      var docValue = docVm.Variables.GetValue("VALVOBEX_TEMPERATURE_UNIT");
      if (!String.IsNullOrWhiteSpace(docValue))
      {
        TemperatureUnit result;
        if(Enum.TryParse(docValue, out result))
          return result;
      }
      return null;
    }

    /// <summary>
    /// Uses the same parsing and null rules as the temperature reader, applied to the distance
    /// variable.
    /// </summary>
    internal static DistanceUnit? GetDocumentDistanceUnit(DocumentViewModel docVm)
    {
      var docValue = docVm.Variables.GetValue("VALVOBEX_DISTANCE_UNIT");
      if (!String.IsNullOrWhiteSpace(docValue))
      {
        DistanceUnit result;
        if (Enum.TryParse(docValue, out result))
          return result;
      }
      return null;
    }

    /// <summary>
    /// Rebuilds both lists from scratch. Each list starts with a default entry whose Unit is null,
    /// followed by entries carrying boxed enum values.
    /// </summary>
    private void Load()
    {
      
      TemperatureUnits.Clear();
      TemperatureUnits.Add(new UnitSelectionModel()
      {
        Title = LT.T("Units_TempDefaultUnit"),
        IsDefault = true,
      });
      // Only Celsius, Fahrenheit and Kelvin get entries. Any other enum value reaches continue and
      // is left out of the list.
      foreach (TemperatureUnit item in Enum.GetValues(typeof(TemperatureUnit)))
      {
        string tempTitle = string.Empty;
        switch (item)
        {
          case TemperatureUnit.Celsius:
            tempTitle = LT.T("Units_Celsius");
            break;
          case TemperatureUnit.Fahrenheit:
            tempTitle = LT.T("Units_Fahrenheits");
            break;
          case TemperatureUnit.Kelvin:
            tempTitle = LT.T("Units_Kelvins");
            break;
          default:
            continue;
        }
        var model = new UnitSelectionModel()
        {
          Title = tempTitle,
          Unit = item
        };
        TemperatureUnits.Add(model);
      }
      var docTempUnit = GetDocumentTemperatureUnit(docVM);
      // The x.Unit != null test skips the default entry, whose null Unit could not be cast to the
      // enum.
      if (docTempUnit != null)
      {
        // Falls back to the default entry when the stored unit is not in the list.
        SelectedTemperatureUnit = TemperatureUnits.Where(x => x.Unit != null && docTempUnit.Value == (TemperatureUnit)x.Unit).FirstOrDefault() ?? TemperatureUnits.First(x => x.IsDefault);
      }
      else
      {
        SelectedTemperatureUnit = TemperatureUnits.First(x => x.IsDefault);
      }
      

      DistanceUnits.Clear();
      DistanceUnits.Add(new UnitSelectionModel()
      {
        Title = LT.T("Units_DistanceDefaultUnit"),
        IsDefault = true,
      });
      // Unlike the temperature loop, every distance enum value gets an entry. Feet and Meters get
      // translated titles, and any other value keeps an empty title.
      foreach (DistanceUnit item in Enum.GetValues(typeof(DistanceUnit)))
      {
        string tempTitle = string.Empty;
        switch (item)
        {
          case DistanceUnit.Feet:
            tempTitle = LT.T("Units_Feet");
            break;
          case DistanceUnit.Meters:
            tempTitle = LT.T("Units_Meters");
            break;
        }
        var model = new UnitSelectionModel()
        {
          Title = tempTitle,
          Unit = item
        };
        DistanceUnits.Add(model);
      }

      // A stored distance unit with no matching entry falls back to the default entry, as for
      // temperature.
      var docDistUnit = GetDocumentDistanceUnit(docVM);
      if (docDistUnit != null)
      {
        SelectedDistanceUnit = DistanceUnits.Where(x => x.Unit != null && docDistUnit.Value == (DistanceUnit)x.Unit).FirstOrDefault() ?? DistanceUnits.First(x => x.IsDefault);
      }
      else
      {
        SelectedDistanceUnit = DistanceUnits.First(x => x.IsDefault);
      }
    }

    #endregion

    //=========================================================================
    #region Properties

    public ObservableCollection<UnitSelectionModel> TemperatureUnits
    {
      get { return temperatureUnits ?? (temperatureUnits = new ObservableCollection<UnitSelectionModel>()); }
    }

    public UnitSelectionModel SelectedTemperatureUnit
    {
      get
      {
        return selectedTemperatureUnit;
      }
      set
      {
        // Assigning the entry that is already selected raises no change notification.
        if (selectedTemperatureUnit == value)
          return;
        selectedTemperatureUnit = value;
        OnPropertyChanged(() => SelectedTemperatureUnit);
      }
    }

    public ObservableCollection<UnitSelectionModel> DistanceUnits
    {
      get { return distanceUnits ?? (distanceUnits = new ObservableCollection<UnitSelectionModel>()); }
    }

    public UnitSelectionModel SelectedDistanceUnit
    {
      get
      {
        return selectedDistanceUnit;
      }
      set
      {
        if (selectedDistanceUnit == value)
          return;
        selectedDistanceUnit = value;
        OnPropertyChanged(() => SelectedDistanceUnit);
      }
    }

    #endregion

    //=========================================================================
    #region Overrides

    protected override void Ok()
    {
      // Choosing the default entry deletes the variable, so GetDocumentTemperatureUnit later
      // returns null. Otherwise the enum name is stored, for example "Celsius", which that reader
      // parses back.
      if (SelectedTemperatureUnit.IsDefault)
      {
        docVM.Variables.Delete("VALVOBEX_TEMPERATURE_UNIT");
      }
      else
      {
        docVM.Variables.Set("VALVOBEX_TEMPERATURE_UNIT", SelectedTemperatureUnit.Unit.ToString());
      }

      if (SelectedDistanceUnit.IsDefault)
      {
        docVM.Variables.Delete("VALVOBEX_DISTANCE_UNIT");
      }
      else
      {
        docVM.Variables.Set("VALVOBEX_DISTANCE_UNIT", SelectedDistanceUnit.Unit.ToString());
      }

      // Sync runs once, after both variables have been set or deleted.
      docVM.Variables.Sync();

      base.Ok();
    }

    #endregion
  }

  /// <summary>
  /// One row in a unit list: the translated Title shown to the user, the enum value boxed in Unit,
  /// and IsDefault marking the entry that stands for no stored unit.
  /// </summary>
  public class UnitSelectionModel : Observable
  {
    //=========================================================================
    #region Properties

    public bool IsDefault { get; set; }
    public string Title { get; set; }
    /// <summary>
    /// Null only for the default entry, and Load relies on this to skip that entry before casting.
    /// </summary>
    public object Unit { get; set; }

    #endregion
  }
}
