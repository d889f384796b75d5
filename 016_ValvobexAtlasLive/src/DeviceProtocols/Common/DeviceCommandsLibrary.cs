namespace Valvobex.Atlas.Live.DeviceProtocols.Common {
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;
    using System.Diagnostics;
    using System.IO;

    /// -----------------------------------------------------------------------------
    /// Project	 : Valvobex.Atlas.Live
    /// Class	 : DeviceCommandsLibrary
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// This class defines a library of device commands.
    /// </summary>
    /// <remarks>
    /// This library is an XML file with all commands definition.
    /// Here, the goal is to define all commands used to control a device.
    /// </remarks>
    /// -----------------------------------------------------------------------------
    internal class DeviceCommandsLibrary {
        #region :: Properties

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// A colllection of all valid commands
        /// </summary>
        /// -----------------------------------------------------------------------------
        private SortedList<int, DeviceCommand> Commands { get; set; }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The count of valid commands.
        /// </summary>
        /// -----------------------------------------------------------------------------
        public uint CommandsCount { get; private set; }

        #endregion :: Properties

        #region :: Construction / Destruction

        public DeviceCommandsLibrary() {
            Commands = new SortedList<int, DeviceCommand>();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the CommandLibrary class.
        /// </summary>
        /// <param name="library">THe library containing command</param>
        /// -----------------------------------------------------------------------------
        public DeviceCommandsLibrary(CommandLibraries library) {
            Commands = new SortedList<int, DeviceCommand>();

            LoadCommandsLibrary(library);
        }

        #endregion :: Construction / Destruction

        #region :: Public

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Load All commands from file
        /// </summary>
        /// <param name="library">Library including commands</param>
        /// <returns>True if command set loaded</returns>
        /// -----------------------------------------------------------------------------
        public bool LoadCommandsLibrary(CommandLibraries library) {
            // Resources are searched only in the assembly that defines this class.
            var assembly = Assembly.GetAssembly(typeof(DeviceCommandsLibrary));

            if (assembly != null) {
                string strResource = library.ToString();

                string[] resources = assembly.GetManifestResourceNames();
                foreach (string res in resources) {
                    // Substring match on the enum name. The first manifest resource that contains
                    // it is used, and its result is returned even if it loads nothing, so no later
                    // match is tried.
                    if (res.Contains(strResource)) {
                        Stream stream = assembly.GetManifestResourceStream(res);
                        if (stream != null) {
                            return LoadCommandsLibrary(XmlReader.Create(stream));
                        }
                    }
                }
            }

            return false;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Load all commands from a XML Document
        /// </summary>
        /// <param name="library"></param>
        /// <returns>True if command set loaded</returns>
        /// -----------------------------------------------------------------------------
        public bool LoadCommandsLibrary(XDocument library) {
            var xLibrary = library.Element(XmlNames.DeviceCommandLibraryXName);

            if (xLibrary == null) {
                return false;
            }

            var xCommands = xLibrary.Elements(XmlNames.DeviceCommandXName);

            // Reached only once the root element is found, so a document with the wrong root
            // leaves the previous commands in place. Otherwise a load replaces the commands and
            // never merges them.
            Commands.Clear();

            // Select is deferred and both loops enumerate it, so each DeviceCommand is built
            // twice. The commands traced as invalid are new instances, not the ones stored.
            var deviceCommands = xCommands.Select(command => new DeviceCommand(command));

            foreach (var deviceCommand in deviceCommands.Where(deviceCommand => deviceCommand.IsValid)) {
                // SortedList.Add throws on a repeated identifier. That stops the load with the
                // earlier commands already added and CommandsCount left at its old value.
                Commands.Add(deviceCommand.Identifier, deviceCommand);
            }

            foreach (var deviceCommand in deviceCommands.Where(deviceCommand => !deviceCommand.IsValid)) {
                Trace.TraceError($"Command '{deviceCommand.CommandName}' is invalid.");
            }

            // Init connect command count
            CommandsCount = (uint)Commands.Count;

            // Returns false when no command is valid, even though the previous commands have
            // already been cleared.
            return Commands.Count > 0;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Load all commands from a Document
        /// </summary>
        /// <param name="reader"></param>
        /// -----------------------------------------------------------------------------
        public bool LoadCommandsLibrary(XmlReader reader) {
            return LoadCommandsLibrary(XDocument.Load(reader));
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Load all commands from a Document
        /// </summary>
        /// <param name="strLibraryFile"></param>
        /// -----------------------------------------------------------------------------
        public bool LoadCommandsLibrary(string strLibraryFile) {
            // File.Exists returns false for a null, empty or invalid path, so a bad name gives
            // false here. A malformed file still throws from XDocument.Load.
            return File.Exists(strLibraryFile) && LoadCommandsLibrary(XDocument.Load(strLibraryFile));
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Check the existence of a command in the library.
        /// </summary>
        /// <param name="nCommandIdentifier"></param>
        /// -----------------------------------------------------------------------------
        public bool HasCommand(int nCommandIdentifier) {
            return Commands != null && Commands.ContainsKey(nCommandIdentifier);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Check the existence of a command in the library.
        /// </summary>
        /// <param name="strCommandName"></param>
        /// -----------------------------------------------------------------------------
        public bool HasCommand(string strCommandName) {
            // A linear, case-sensitive scan. With duplicate names, the command with the lowest
            // identifier is found first.
            foreach (KeyValuePair<int, DeviceCommand> command in Commands) {
                if (command.Value.CommandName == strCommandName) {
                    return true;
                }
            }

            return false;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get a copy of a specified command from its identifier.
        /// </summary>
        /// <param name="nCommandIdentifier"></param>
        /// -----------------------------------------------------------------------------
        public DeviceCommand GetCommand(int nCommandIdentifier) {
            // Builds a new DeviceCommand from the stored one's XML, so the stored instance is
            // never handed out. Anything XmlData does not write is not carried over.
            return HasCommand(nCommandIdentifier) ? new DeviceCommand(Commands[nCommandIdentifier].XmlData) : null;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get a copy of a specified command from its name.
        /// </summary>
        /// <param name="strCommandName"></param>
        /// -----------------------------------------------------------------------------
        public DeviceCommand GetCommand(string strCommandName) {
            foreach (KeyValuePair<int, DeviceCommand> keyValuePair in Commands) {
                if (keyValuePair.Value.CommandName == strCommandName) {
                    // Same copy as by identifier. The first name match in identifier order wins.
                    return new DeviceCommand(keyValuePair.Value.XmlData);
                }
            }

            return null;
        }

        #endregion :: Public
    }
}
