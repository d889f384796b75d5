using Valvobex.Atlas.Wpf.Common.Mvvm;
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// Utility class that connects the commands of a view model with the customization
    /// portion of the application's ribbon using a pair of simple attributes to indicate
    /// the type of the command and describe how ribbon controls should be enabled or
    /// disabled if the associated command is enabled or disabled. AT the moment, the
    /// utility supports the following types of XML ribbon controls: 'btn', 'ctx', 'tgb',
    /// and 'chk':
    /// <list type="bullet">
    /// <item>
    /// <term>btn, ctx</term>
    /// <description>Binds the control to a command with the name that matches the 
    /// name within the id attribute value. Enables the control if the associated 
    /// is enabled and disables the control if the command is disabled.</description>
    /// </item>
    /// <item>
    /// <term>tgb, chk</term>
    /// <description>Binds the pressed state of the control to a boolean property with
    /// the name that matches the name within the id attribute value.</description>
    /// </item>
    /// </list>
    /// </summary>
    public class XMLRibbonBinder
    {
        #region Fields
        /// <summary>
        /// Ribbon control ids encode both the control type and the view model member: 'btnSave'
        /// maps to the SaveCommand property, and 'tgbShowX' maps to the boolean property ShowX.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;
        private Observable viewModel;
        private bool isPropertyChangedSubscribed = false;
        /// <summary>
        /// Maps each command to the first control id seen for it. When several controls share one
        /// command, only that first id is invalidated when CanExecute changes.
        /// </summary>
        private Dictionary<ICommand, string> registeredCommands = new Dictionary<ICommand, string>();
        private List<string> controlIds = new List<string>();
        /// <summary>
        /// Caches the property found for each toggle or check id, so reflection runs only once per
        /// control.
        /// </summary>
        private Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>();
        #endregion

        /// <summary>
        /// Create a new instance of this class for the specified ribbon and
        /// the given view model
        /// </summary>
        public XMLRibbonBinder(Observable viewModel, Microsoft.Office.Core.IRibbonUI ribbon)
        {
            this.ribbon = ribbon;
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Set the initial state of all controls in the associated
        /// ribbon UI component
        /// </summary>
        /// <returns>The reference to this XmlRibbonBinder</returns>
        public XMLRibbonBinder Bind()
        {
            // Invalidate makes the ribbon call its getEnabled and getPressed callbacks again; the
            // actual binding happens lazily in those callbacks.
            ribbon.Invalidate();
            return this;
        }

        /// <summary>
        /// This method should be invoked from the 'onAction' event within
        /// the XML definition of a any relevant control in the ribbon
        /// </summary>
        public void Execute(string id)
        {
            Type t = viewModel.GetType();
            string[] keepInsideChars = { "btn", "ctx" };
            // Ids need at least one character after the three-letter prefix; 'btn' on its own is
            // ignored.
            if (id.Length < 4)
                return;
            var prefix = id.Substring(0, 3);
            if (!keepInsideChars.Contains(prefix))
                return;

            if ((prefix == "btn") || (prefix == "ctx"))
            {
                var propertyName = id.Substring(3, id.Length - 3) + "Command";
                var propertyInfo = t.GetProperty(propertyName);
                if (propertyInfo == null)
                    return;                
                var command = propertyInfo.GetValue(viewModel) as ICommand;
                if (command == null)
                    return;
                if (!controlIds.Contains(id))
                {
                    controlIds.Add(id);
                }
                // Subscribes once per command instance, so repeated clicks don't add duplicate
                // CanExecuteChanged handlers.
                if (!registeredCommands.ContainsKey(command))
                {
                    registeredCommands.Add(command, id);
                    command.CanExecuteChanged += OnCommandCanExecuteChanged;
                }
                // Execute the command
                if(command.CanExecute(id))
                    command.Execute(id);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// This method should be invoked from the 'getEnabled' event within
        /// the XML definition of any relevant control in the ribbon
        /// </summary>
        public bool CanExecute(string id)
        {
            Type t = viewModel.GetType();
            // 'tgb' passes the prefix check but falls into the else branch, so toggle buttons
            // always report false here.
            string[] keepInsideChars = { "btn", "tgb", "ctx" };
            if (id.Length < 4)
                return false;
            var prefix = id.Substring(0, 3);
            if (!keepInsideChars.Contains(prefix))
                return false;

            if ((prefix == "btn") || (prefix == "ctx"))
            {
                var propertyName = id.Substring(3, id.Length - 3) + "Command";
                var propertyInfo = t.GetProperty(propertyName);
                if (propertyInfo == null)
                    return false;

                var command = propertyInfo.GetValue(viewModel) as ICommand;
                if (command == null)
                    return false;
                if (!controlIds.Contains(id))
                {
                    controlIds.Add(id);
                }
                if (!registeredCommands.ContainsKey(command))
                {
                    registeredCommands.Add(command, id);
                    command.CanExecuteChanged += OnCommandCanExecuteChanged;
                }
                return command.CanExecute(id);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method should be invoked from the 'getPressed' event within
        /// the XML definition of any relevant control in the ribbon
        /// </summary>
        public bool GetCheckedState(string id)
        {
            Type t = viewModel.GetType();
            string[] keepInsideChars = { "tgb", "chk" };
            if (id.Length < 4)
                return false;
            var prefix = id.Substring(0, 3);
            if (!keepInsideChars.Contains(prefix))
                return false;

            if ((prefix == "tgb") || (prefix == "chk"))
            {
                PropertyInfo property = null;
                if (!properties.TryGetValue(id, out property))
                {
                    var propertyName = id.Substring(3, id.Length - 3);
                    property = t.GetProperty(propertyName);
                    if (property == null)
                        return false;
                    if (!controlIds.Contains(id))
                    {
                        controlIds.Add(id);
                    }

                    // One PropertyChanged subscription serves all toggle and check controls.
                    if (!isPropertyChangedSubscribed)
                    {
                        isPropertyChangedSubscribed = true;
                        viewModel.PropertyChanged += OnViewModelPropertyChanged;
                    }
                    properties.Add(id, property);
                }
                // The property must be a bool; the unboxing cast throws for any other type, and
                // for a null value.
                return (bool)property.GetValue(viewModel);
            }
            else
            {
                return false;
            }
        }
 
        /// <summary>
        /// This method should be invoked from the 'toggleButton' event within
        /// the XML definition of any relevant control in the ribbon or after
        /// any button pressed is invoked in case a checked control is to be
        /// updated
        /// </summary>
        public void SwitchCheckedState(string id)
        {
            Type t = viewModel.GetType();
            string[] keepInsideChars = { "tgb", "chk" };
            if (id.Length < 4)
                return;
            var prefix = id.Substring(0, 3);
            if (!keepInsideChars.Contains(prefix))
                return;

            if ((prefix == "tgb") || (prefix == "chk"))
            {
                PropertyInfo property = null;
                if (!properties.TryGetValue(id, out property))
                {
                    var propertyName = id.Substring(3, id.Length - 3);
                    property = t.GetProperty(propertyName);
                    if (property == null)
                        return;
                    if (!controlIds.Contains(id))
                    {
                        controlIds.Add(id);
                    }

                    if (!isPropertyChangedSubscribed)
                    {
                        isPropertyChangedSubscribed = true;
                        viewModel.PropertyChanged += OnViewModelPropertyChanged;
                    }
                    properties.Add(id, property);
                }
                var value = (bool)property.GetValue(viewModel);
                var newValue = !value;
                // Setting the property is expected to raise PropertyChanged, which invalidates the
                // control so the ribbon reads the new pressed state.
                property.SetValue(viewModel, newValue);
            }
            else
            {
                return;
            }
        }
      
        // Keeps track of the controls that should be 'checked'
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var pair in properties)
            {
                // Only the first control bound to the property is invalidated. Other ids that map
                // to the same property keep their old pressed state.
                if (pair.Value.Name == e.PropertyName)
                {
                    ribbon.InvalidateControl(pair.Key);
                    break;
                }
            }
        }

        // Keeps track of the registered commands
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            var command = (ICommand) sender;
            if (command == null)
                return;
            // Every sender here was added to registeredCommands before its handler was attached,
            // so the indexer finds it.
            string id = registeredCommands[command];
            ribbon.InvalidateControl(id);
        }

        /// <summary>
        /// This method must be invoked before the parent object is destroyed and it is used to
        /// clean up any resources allocated by this instance.
        /// </summary>
        public void UnBind()
        {
            // The subscriptions are released, but the dictionaries keep their entries, so later
            // calls to the callbacks on this instance subscribe again.
            foreach (var command in registeredCommands.Keys)
            {
                command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            }
            if (isPropertyChangedSubscribed)
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
        }
    }
}
