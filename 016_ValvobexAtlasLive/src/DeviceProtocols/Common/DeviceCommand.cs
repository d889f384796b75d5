/*
 * Models one device command that is read from XML and written back to it. The constructor reads
 * required attributes in a fixed order and stops at the first one that is missing, so IsValid is
 * true only when every required attribute and both parameter blocks were found. Callers then fill
 * or read the Inputs and Outputs lists by parameter name or by position. They record failures with
 * SetError or ClearError, and XmlData returns the current state as a new element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
    internal class DeviceCommand
    {
        /// <summary>
        /// Builds a new element on every read, so values changed through the setters or parameters
        /// appear in the next read. Attributes are written in the order id, name, description,
        /// priority, asynchronous, category, error and error code, then the optional message,
        /// followed by the input and output blocks.
        /// </summary>
        public XElement XmlData
        {
            get
            {
                try
                {
                    XElement deviceCommandElement = new XElement(XmlNames.DeviceCommandXName);

                    // Invariant culture keeps the id text independent of the thread's current
                    // culture.
                    XAttribute id = new XAttribute(XmlNames.DeviceCommandIdXName, Identifier.ToString(CultureInfo.InvariantCulture));
                    deviceCommandElement.Add(id);
                    // The XAttribute constructor throws on a null value. If the constructor
                    // stopped before reading the name, description or category, this getter
                    // therefore fails with a DeviceCommandException.
                    XAttribute name = new XAttribute(XmlNames.DeviceCommandNameXName, CommandName);
                    deviceCommandElement.Add(name);
                    XAttribute description = new XAttribute(XmlNames.DeviceCommandDescriptionXName, Description);
                    deviceCommandElement.Add(description);
                    // Written as the member name, for example NORMAL, which the constructor parses
                    // back while ignoring case.
                    XAttribute priority = new XAttribute(XmlNames.DeviceCommandPriorityXName, Enum.GetName(typeof(DeviceCommandPriority), Priority));
                    deviceCommandElement.Add(priority);
                    // bool.ToString gives "True" or "False", and the constructor matches "true"
                    // without regard to case, so the value round-trips.
                    XAttribute async = new XAttribute(XmlNames.DeviceCommandAsynchronousXName, Asynchronous.ToString());
                    deviceCommandElement.Add(async);
                    XAttribute category = new XAttribute(XmlNames.DeviceCommandCategoryXName, Category);
                    deviceCommandElement.Add(category);
                    // Here the bool is passed as an XAttribute value, which LINQ to XML writes in
                    // XML form ("true" or "false"), unlike the asynchronous attribute above.
                    XAttribute error = new XAttribute(XmlNames.ErrorXName, IsError);
                    deviceCommandElement.Add(error);
                    XAttribute errorCode = new XAttribute(XmlNames.ErrorCodeXName, ErrorCode);
                    deviceCommandElement.Add(errorCode);
                    // After ClearError the message is null, so the attribute is left out; the
                    // constructor treats it as optional.
                    if (ErrorMsg != null)
                    {
                        XAttribute errorMsg = new XAttribute(XmlNames.ErrorMsgXName, ErrorMsg);
                        deviceCommandElement.Add(errorMsg);
                    }

                    // Both blocks are always written, even when empty, because the constructor
                    // treats a missing input or output block as an invalid command.
                    XElement inputs = new XElement(XmlNames.DeviceCommandInputBlockXName);
                    if (Inputs != null)
                    {
                        foreach (DeviceCommandParameter input in Inputs)
                        {
                            inputs.Add(input.XmlData);
                        }
                    }
                    deviceCommandElement.Add(inputs);

                    XElement outputs = new XElement(XmlNames.DeviceCommandOutputBlockXName);
                    if (Outputs != null)
                    {
                        foreach (DeviceCommandParameter output in Outputs)
                        {
                            outputs.Add(output.XmlData);
                        }
                    }
                    deviceCommandElement.Add(outputs);

                    return deviceCommandElement;
                }
                catch (Exception e)
                {
                    // Any failure here, including one from a parameter's own XmlData, is rethrown
                    // as a DeviceCommandException with the original exception as its inner
                    // exception.
                    throw new DeviceCommandException("DeviceCommand.XmlData", e);
                }
            }
        }

        public bool Asynchronous { get; set; }

        public DeviceCommandPriority Priority { get; set; }

        /// <summary>
        /// Set only on the constructor's last step. An early return for a missing attribute or
        /// block leaves it false, while the fields already read stay filled.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Parsed with Convert.ToInt32, which uses the current culture. Non-numeric or out-of-range
        /// text throws out of the constructor.
        /// </summary>
        public int Identifier { get; private set; }

        public string CommandName { get; private set; }

        public string Description { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// IsError, ErrorCode and ErrorMsg are read from XML only when the error attribute is true,
        /// and SetError and ClearError change all three together.
        /// </summary>
        public bool IsError { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMsg { get; set; }

        public List<DeviceCommandParameter> Inputs { get; private set; }

        public List<DeviceCommandParameter> Outputs { get; private set; }

        internal DeviceCommand(XElement data)
        {
            // The name lookups loop over these lists without a null check, which is why the lists
            // are created before the first early return.
            Inputs = new List<DeviceCommandParameter>();
            Outputs = new List<DeviceCommandParameter>();
            // A null element yields a command with empty lists, id 0 and IsValid false.
            if (data == null)
            {
                return;
            }
            XAttribute attribute;
            // Required attributes are checked in the order id, name, description, asynchronous,
            // category. For example, an element with only id and name keeps Identifier and
            // CommandName, leaves Description, Category and everything after them unset, and
            // returns.
            attribute = data.Attribute(XmlNames.DeviceCommandIdXName);
            if (attribute == null)
            {
                return;
            }
            Identifier = Convert.ToInt32(attribute.Value);
            attribute = data.Attribute(XmlNames.DeviceCommandNameXName);
            if (attribute == null)
            {
                return;
            }
            CommandName = attribute.Value;
            attribute = data.Attribute(XmlNames.DeviceCommandDescriptionXName);
            if (attribute == null)
            {
                return;
            }
            Description = attribute.Value;
            attribute = data.Attribute(XmlNames.DeviceCommandAsynchronousXName);
            if (attribute == null)
            {
                return;
            }
            // Any value other than "true" in some casing, such as "1" or "yes", is read as false.
            Asynchronous = string.Equals(attribute.Value, "true", StringComparison.InvariantCultureIgnoreCase);
            attribute = data.Attribute(XmlNames.DeviceCommandCategoryXName);
            if (attribute == null)
            {
                return;
            }
            Category = attribute.Value;
            // The error attribute is optional. The explicit bool cast accepts XML boolean text
            // ("true", "false", "1", "0") and throws FormatException for anything else. The
            // message and code are read only when the value is true, so a code next to
            // error="false" is ignored.
            attribute = data.Attribute(XmlNames.ErrorXName);
            if (attribute != null)
            {
                IsError = (bool)attribute;
                if (IsError)
                {
                    attribute = data.Attribute(XmlNames.ErrorMsgXName);
                    if (attribute != null)
                    {
                        ErrorMsg = attribute.Value;
                    }
                    attribute = data.Attribute(XmlNames.ErrorCodeXName);
                    if (attribute != null)
                    {
                        ErrorCode = (int)attribute;
                    }
                }
            }
            // Priority is optional and falls back to NORMAL. Enum.Parse ignores case here, so any
            // casing of a member name works, while an unknown name throws ArgumentException out of
            // the constructor.
            attribute = data.Attribute(XmlNames.DeviceCommandPriorityXName);
            if (attribute != null)
            {
                Priority = (DeviceCommandPriority)Enum.Parse(typeof(DeviceCommandPriority), attribute.Value, true);
            }
            else
            {
                Priority = DeviceCommandPriority.NORMAL;
            }

            // A missing input block returns before outputs are read. A present but empty block is
            // fine, because Elements returns an empty sequence rather than null.
            var inputsPar = data.Element(XmlNames.DeviceCommandInputBlockXName);
            if (inputsPar == null)
            {
                return;
            }
            var inputElements = inputsPar.Elements(XmlNames.DeviceCommandParameterXName);
            if (inputElements != null)
            {
                foreach (XElement input in inputElements)
                {
                    Inputs.Add(new DeviceCommandParameter(input));
                }
            }
            // A missing output block keeps the inputs already parsed but leaves IsValid false.
            var outputsPars = data.Element(XmlNames.DeviceCommandOutputBlockXName);
            if (outputsPars == null)
            {
                return;
            }
            var outputElements = outputsPars.Elements(XmlNames.DeviceCommandParameterXName);
            if (outputElements != null)
            {
                foreach (XElement output in outputElements)
                {
                    Outputs.Add(new DeviceCommandParameter(output));
                }
            }
            IsValid = true;
        }

        /// <summary>
        /// Returns false rather than throwing when the index is at or past the end, for example
        /// index 2 with two inputs. Otherwise it looks the parameter up again by name, so if two
        /// inputs share a name, the first one is set.
        /// </summary>
        public bool SetParameterValue(int nParameterIndex, object value)
        {
            return (Inputs != null && Inputs.Count > nParameterIndex && SetParameterValue(Inputs[nParameterIndex].ParameterName, value));
        }
        /// <summary>
        /// Names are compared with case-sensitive ordinal equality and the first match wins. The
        /// result is whatever the parameter's SetValue reports, and an unknown name throws with the
        /// command id, name and value in the message.
        /// </summary>
        public bool SetParameterValue(string strParameterName, object value)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.SetValue(value);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.SetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}', Value = '{2}'", Identifier, strParameterName, value));
        }

        public bool GetParameterValue(int nParameterIndex, ref object pValue)
        {
            return (Inputs != null && Inputs.Count > nParameterIndex && GetParameterValue(Inputs[nParameterIndex].ParameterName, ref pValue));
        }
        /// <summary>
        /// pValue is overwritten with the stored value even when that value is null, and in that
        /// case false is returned.
        /// </summary>
        public bool GetParameterValue(string strParameterName, ref object pValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    pValue = param.Value;

                    return (pValue != null);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        /// <summary>
        /// Each typed overload leaves the conversion and the success flag to the matching
        /// DeviceCommandParameter.GetValue overload, and throws for an unknown name as the object
        /// version does.
        /// </summary>
        public bool GetParameterValue(string strParameterName, ref int nValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref nValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetParameterValue(string strParameterName, ref uint nValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref nValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetParameterValue(string strParameterName, ref decimal dValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref dValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetParameterValue(string strParameterName, ref double dValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref dValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }

        public bool GetParameterValue(string strParameterName, ref bool bValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref bValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetParameterValue(string strParameterName, ref string strValue)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref strValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetParameterValue(string strParameterName, ref List<object> arValues)
        {
            foreach (DeviceCommandParameter param in Inputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref arValues);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }

        /// <summary>
        /// ToDictionary throws ArgumentException if two inputs share a name; the values are each
        /// parameter's text form.
        /// </summary>
        public Dictionary<string, string> GetParametersValues()
        {
            return Inputs.ToDictionary(param => param.ParameterName, param => param.GetValueAsText());
        }

        /// <summary>
        /// Resetting all three makes XmlData write error false, code 0 and no message attribute.
        /// </summary>
        public void ClearError()
        {
            IsError = false;
            ErrorMsg = null;
            ErrorCode = 0;
        }

        /// <summary>
        /// Sets the three error fields together so XmlData writes them as one consistent set; a
        /// null message drops its attribute.
        /// </summary>
        public void SetError(string msg, int errorCode)
        {
            IsError = true;
            ErrorMsg = msg;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// The return-parameter methods mirror the input ones but work on Outputs, with the same
        /// bounds check, first-match name lookup and throw on an unknown name.
        /// </summary>
        public bool SetReturnParameterValue(int nParameterIndex, object value)
        {
            return (Outputs != null && Outputs.Count > nParameterIndex && SetReturnParameterValue(Outputs[nParameterIndex].ParameterName, value));
        }
        public bool SetReturnParameterValue(string strParameterName, object value)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return  param.SetValue(value);
                }
            }
            // Unlike the other lookups, this message names only the parameter and not the command
            // id.
            throw new DeviceCommandException("Parameter not found: " + strParameterName);
        }

        public bool GetReturnParameterValue(int nParameterIndex, ref object pValue)
        {
            return (Outputs != null && Outputs.Count > nParameterIndex && GetReturnParameterValue(Outputs[nParameterIndex].ParameterName, ref pValue));
        }
        /// <summary>
        /// As with inputs, pValue is overwritten even when null, and false is then returned.
        /// </summary>
        public bool GetReturnParameterValue(string strParameterName, ref object pValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    pValue = param.Value;

                    return (pValue != null);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref int nValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref nValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref double nValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref nValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref uint nValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref nValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref decimal dValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref dValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref bool bValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref bValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref string strValue)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref strValue);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        public bool GetReturnParameterValue(string strParameterName, ref List<object> arValues)
        {
            foreach (DeviceCommandParameter param in Outputs)
            {
                if (param.ParameterName == strParameterName)
                {
                    return param.GetValue(ref arValues);
                }
            }
            throw new DeviceCommandException(string.Format("DeviceCommand.GetReturnParameterValue : Command '{0}' : Invalid parameter : Name = '{1}'", Identifier, strParameterName));
        }
        /// <summary>
        /// Builds the map with Dictionary.Add, which throws ArgumentException on a duplicate output
        /// name, just as ToDictionary does for inputs.
        /// </summary>
        public Dictionary<string, string> GetReturnParametersValues()
        {
            Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
            foreach (DeviceCommandParameter param in Outputs)
            {
                nameValuePairs.Add(param.ParameterName, param.GetValueAsText());
            }
            return nameValuePairs;
        }
    }
}
