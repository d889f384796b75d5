/*
 * Holds the shared names used to build and read the XML for device commands, their parameters,
 * error results and the command library. Each string converts implicitly to an XName with no
 * namespace, so lookups with these names match only unqualified names.
 */
using System;
using System.Xml.Linq;

namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
    /// <summary>
    /// Class containing XML Names, used when generating the OM used by camera-communication 
    /// </summary>
    internal class XmlNames
    {
        public static readonly XName DeviceCommandParameterXName = "Parameter";
        /// <summary>
        /// This and DeviceCommandNameXName both resolve to the same XName "Name", so they are told
        /// apart only by the element they are read from.
        /// </summary>
        public static readonly XName DeviceCommandParameterNameXName = "Name";
        public static readonly XName DeviceCommandParameterTypeXName = "Type";
        public static readonly XName DeviceCommandParameterRequiredXName = "Required";
        public static readonly XName DeviceCommandParameterValueXName = "Value";
        public static readonly XName DeviceCommandParameterDefaultValueXName = "DefaultValue";
        public static readonly XName DeviceCommandParameterMinValueXName = "MinValue";
        public static readonly XName DeviceCommandParameterMaxValueXName = "MaxValue";
        public static readonly XName DeviceCommandParameterSeparationCharXName = "SeparationChar";
        public static readonly XName DeviceCommandParameterCollectionXName = "Collection";
        /// <summary>
        /// The command-level names start here, after the parameter-level names above.
        /// </summary>
        public static readonly XName DeviceCommandXName = "DeviceCommand";
        public static readonly XName DeviceCommandIdXName = "Identity";
        public static readonly XName DeviceCommandNameXName = "Name";
        public static readonly XName DeviceCommandPriorityXName = "Priority";
        public static readonly XName DeviceCommandAsynchronousXName = "Asynchronous";
        public static readonly XName DeviceCommandDescriptionXName = "Description";
        public static readonly XName DeviceCommandCategoryXName = "Category";
        public static readonly XName DeviceCommandInputBlockXName = "Input";
        public static readonly XName DeviceCommandOutputBlockXName = "Output";
        /// <summary>
        /// The error names give the error element and its message and code parts.
        /// </summary>
        public static readonly XName ErrorXName = "Error";
        public static readonly XName ErrorMsgXName = "ErrorMsg";
        public static readonly XName ErrorCodeXName = "ErrorCode";
        public static readonly XName DeviceCommandLibraryXName = "CommandLibrary";
    }
}
