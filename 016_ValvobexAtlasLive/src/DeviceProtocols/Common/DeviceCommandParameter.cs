/*
 * Holds one device command parameter read from an XML element and writes it back to XML, keeping
 * its name, type, required flag, bounds, allowed values and current value. The constructor reads
 * every attribute as raw text, so bounds, default, value and collection items start out as
 * strings. SetValue later checks a typed value against those string bounds and items and stores it
 * boxed. The GetValue overloads and GetValueAsText read whichever form is stored. Reset,
 * MoveNextValue and CurrentValue walk the collection with a cursor held in the instance.
 */
namespace Valvobex.Atlas.Live.DeviceProtocols.Common {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml.Linq;

    /// -----------------------------------------------------------------------------
    /// Project	 : Valvobex.Atlas.Live
    /// Class	 : DeviceCommandParameter
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// This class defines a parameter of a device command.
    /// </summary>
    /// -----------------------------------------------------------------------------
    internal class DeviceCommandParameter {
        #region :: Constants

        /// <summary>
        /// Used whenever SeparationChar is null, both when the collection is joined in XmlData and
        /// when it is split in the constructor, so the two sides agree.
        /// </summary>
        private const char DefaultSeparationChar = ' ';

        #endregion :: Constants

        #region :: Properties

        /// <summary>
        /// Serialize the command parameter as a XML Element
        /// </summary>
        public XElement XmlData {
            // Builds a new element on each read; the constructor can read it back, which makes a
            // copy of the parameter.
            get {
                try {
                    XElement data = new XElement(XmlNames.DeviceCommandParameterXName);

                    XAttribute xParameterName = new XAttribute(XmlNames.DeviceCommandParameterNameXName, ParameterName);
                    data.Add(xParameterName);

                    // Enum.GetName returns null for a number the enum does not define, and
                    // XAttribute rejects a null value, so such a type ends in the
                    // DeviceCommandException below.
                    XAttribute xParameterType = new XAttribute(XmlNames.DeviceCommandParameterTypeXName, Enum.GetName(typeof(DeviceCommandParameterType), ParameterType));
                    data.Add(xParameterType);

                    // Writes "True" or "False"; the constructor compares against "true" ignoring
                    // case, so the flag reads back the same.
                    XAttribute xParameterRequired = new XAttribute(XmlNames.DeviceCommandParameterRequiredXName, IsRequired.ToString());
                    data.Add(xParameterRequired);

                    // Optional attributes are written only when set, so an unset bound is left out
                    // of the XML rather than written as empty text.
                    if (DefaultValue != null) {
                        XAttribute xParameterDefaultValue = new XAttribute(XmlNames.DeviceCommandParameterDefaultValueXName, DefaultValue.ToString());
                        data.Add(xParameterDefaultValue);
                    }

                    if (MinValue != null) {
                        XAttribute xParameterMinValue = new XAttribute(XmlNames.DeviceCommandParameterMinValueXName, MinValue.ToString());
                        data.Add(xParameterMinValue);
                    }

                    if (MaxValue != null) {
                        XAttribute xParameterMaxValue = new XAttribute(XmlNames.DeviceCommandParameterMaxValueXName, MaxValue.ToString());
                        data.Add(xParameterMaxValue);
                    }

                    // Written before the collection; the constructor also reads the separator
                    // before it splits the collection.
                    if (SeparationChar != null) {
                        XAttribute xParameterSeparationChar =
                            new XAttribute(XmlNames.DeviceCommandParameterSeparationCharXName,
                                           SeparationChar.Value);

                        data.Add(xParameterSeparationChar);
                    }

                    if (Collection != null) {
                        StringBuilder xCollection = new StringBuilder();

                        // Each item is added as its text followed by the separator. Items 1, 2, 3
                        // with ';' give "1;2;3;", and the step below trims this to "1;2;3".
                        foreach (object item in Collection) {
                            xCollection.Append(item);
                            xCollection.Append(SeparationChar != null ? SeparationChar.Value : DefaultSeparationChar);
                        }

                        // Drops the one trailing separator, but only when there is text, so an
                        // empty collection is written as an empty attribute.
                        if (xCollection.Length > 0) {
                            xCollection.Remove(xCollection.Length - 1, 1);
                        }

                        XAttribute xParameterCollection = new XAttribute(XmlNames.DeviceCommandParameterCollectionXName,
                                                                         xCollection.ToString());
                        data.Add(xParameterCollection);
                    }

                    if (Value != null) {
                        // Double and decimal use the invariant culture so that 1.5 is written as
                        // "1.5" on every machine. A value loaded by the constructor is a string
                        // and goes to the last branch.
                        if (Value is double) {
                            var val = (double)Value;
                            XAttribute xParameterValue = new XAttribute(XmlNames.DeviceCommandParameterValueXName, val.ToString(CultureInfo.InvariantCulture));
                            data.Add(xParameterValue);
                        } else if (Value is decimal) {
                            var val = (decimal)Value;
                            XAttribute xParameterValue = new XAttribute(XmlNames.DeviceCommandParameterValueXName, val.ToString(CultureInfo.InvariantCulture));
                            data.Add(xParameterValue);
                        } else {
                            XAttribute xParameterValue = new XAttribute(XmlNames.DeviceCommandParameterValueXName, Value.ToString());
                            data.Add(xParameterValue);
                        }
                    }

                    return data;
                } catch (Exception e) {
                    // Any failure while building the element reaches the caller as a
                    // DeviceCommandException that wraps the cause.
                    throw new DeviceCommandException("DeviceCommandParameter.XmlData", e);
                }
            }
        }

        /// <summary>
        /// Indicates if the Parameter has been successfully loaded from a XML data source.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Indicates if the parameter must be defined.
        /// </summary>
        /// <value>The is required.</value>
        public bool IsRequired { get; private set; }

        /// <summary>
        /// Taken from the required name attribute; CurrentValue also uses it in its error text.
        /// </summary>
        public string ParameterName { get; private set; }

        /// <summary>
        /// Picks which SetValue branch and which GetValue overload apply to this parameter.
        /// </summary>
        public DeviceCommandParameterType ParameterType { get; private set; }

        /// <summary>
        /// Device command parameter's value.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Device command parameter's minimum value.
        /// </summary>
        public object MinValue { get; private set; }

        /// <summary>
        /// Device command parameter's maximum value.
        /// </summary>
        public object MaxValue { get; private set; }

        /// <summary>
        /// Device command parameter's default value.
        /// </summary>
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Device command parameter's collection separation character
        /// </summary>
        public char? SeparationChar { get; set; }

        /// <summary>
        /// The collection used to define Collection parameters only.
        /// </summary>
        /// <value>The collection.</value>
        public List<object> Collection { get; private set; }

        #endregion :: Properties

        #region :: Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the DeviceCommandParameter class
        /// with a physical representation of the parameter.
        /// </summary>
        /// <param name="data"></param>
        public DeviceCommandParameter(XElement data) {
            // These failures throw InvalidOperationException directly and are not wrapped, unlike
            // the errors from SetValue and XmlData.
            if (data == null) {
                throw new InvalidOperationException("Data not available");
            }

            // The name and type attributes are required; all the others are optional and keep
            // their default values when absent.
            XAttribute xParameterName = data.Attribute(XmlNames.DeviceCommandParameterNameXName);
            if (xParameterName == null) {
                throw new InvalidOperationException("Name is missing");
            } else {
                ParameterName = xParameterName.Value;
            }

            XAttribute xParameterType = data.Attribute(XmlNames.DeviceCommandParameterTypeXName);
            if (xParameterType == null) {
                throw new InvalidOperationException("Type is missing");
            } else {
                // Matches names ignoring case, so "integer" reads as INTEGER; an unknown name
                // makes Enum.Parse throw.
                ParameterType = (DeviceCommandParameterType)Enum.Parse(typeof(DeviceCommandParameterType), xParameterType.Value, true);
            }

            // Kept as raw text; nothing in this class copies it into Value.
            XAttribute xParameterDefaultValue = data.Attribute(XmlNames.DeviceCommandParameterDefaultValueXName);
            if (xParameterDefaultValue != null) {
                DefaultValue = xParameterDefaultValue.Value;
            }

            XAttribute xParameterRequired = data.Attribute(XmlNames.DeviceCommandParameterRequiredXName);
            if (xParameterRequired != null) {
                // A missing attribute, or any text other than "true" in any case, leaves
                // IsRequired false.
                IsRequired = string.Equals(xParameterRequired.Value, "true", StringComparison.InvariantCultureIgnoreCase);
            }

            XAttribute xParameterMinValue = data.Attribute(XmlNames.DeviceCommandParameterMinValueXName);
            if (xParameterMinValue != null) {
                MinValue = xParameterMinValue.Value;
            }

            XAttribute xParameterMaxValue = data.Attribute(XmlNames.DeviceCommandParameterMaxValueXName);
            if (xParameterMaxValue != null) {
                MaxValue = xParameterMaxValue.Value;
            }

            XAttribute xParameterSeparationChar = data.Attribute(XmlNames.DeviceCommandParameterSeparationCharXName);
            if (xParameterSeparationChar != null) {
                // Convert.ToChar takes a string of exactly one character, so an empty or longer
                // attribute throws here.
                SeparationChar = Convert.ToChar(xParameterSeparationChar.Value);
            }

            // Must come after the separator is read. With separator ';' the text "1;2;3" becomes
            // the string items "1", "2" and "3".
            XAttribute xParameterCollection = data.Attribute(XmlNames.DeviceCommandParameterCollectionXName);
            if (xParameterCollection != null) {
                string[] strValues = xParameterCollection.Value.Split(SeparationChar != null ? SeparationChar.Value : DefaultSeparationChar);

                Collection = new List<object>();
                Collection.AddRange(strValues);
            }

            XAttribute xParameterValue = data.Attribute(XmlNames.DeviceCommandParameterValueXName);
            if (xParameterValue != null) {
                // Stored as a string; SetValue later replaces it with a boxed typed value.
                Value = xParameterValue.Value;
            }

            // We could test if the parameter is valid. But, we don't have enough information at the moment.
            IsValid = true;
        }

        #endregion :: Construction / Destruction

        #region :: Public

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// sets a KTResult parameter value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if set</returns>
        /// -----------------------------------------------------------------------------
        public bool SetValue(object value) {
            // Accepts a value only when its boxed type matches ParameterType exactly and it lies
            // within MinValue, MaxValue and, when present, Collection. It returns false when a
            // check fails and leaves Value unchanged. A type mismatch throws and reaches the
            // caller as a DeviceCommandException.
            try {
                // A null value sets nothing and returns false.
                if (value != null) {
                    switch (ParameterType) {
                        case DeviceCommandParameterType.INTEGER:
                            // Only a boxed int passes; a long or short holding the same number
                            // throws.
                            if (value is int) {
                                bool bValid = true;

                                if (MinValue != null) {
                                    // Bounds and items are strings from the XML, converted on each
                                    // call. With MinValue "0" and MaxValue "10", 5 is stored,
                                    // while 11 returns false.
                                    bValid = Convert.ToInt32(value) >= Convert.ToInt32(MinValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (MaxValue != null) {
                                    bValid = Convert.ToInt32(value) <= Convert.ToInt32(MaxValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                // Once a collection is defined, the value must also equal one of
                                // its items. With items "1", "2", "4", the value 3 fails here even
                                // inside the bounds.
                                if (Collection != null) {
                                    bValid = false;

                                    foreach (object item in Collection) {
                                        if (Convert.ToInt32(value) == Convert.ToInt32(item)) {
                                            bValid = true;
                                        }
                                    }
                                }

                                if (bValid) {
                                    Value = value;
                                    return true;
                                }
                            } else {
                                throw new InvalidOperationException("the type is not an integer");
                            }

                            // Reached only when the collection check failed; it falls through to
                            // the final return false.
                            break;

                        case DeviceCommandParameterType.UINT:
                            // Same checks as INTEGER, but on a boxed uint and converted with
                            // ToUInt32.
                            if (value is uint) {
                                bool bValid = true;

                                if (MinValue != null) {
                                    bValid = Convert.ToUInt32(value) >= Convert.ToUInt32(MinValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (MaxValue != null) {
                                    bValid = Convert.ToUInt32(value) <= Convert.ToUInt32(MaxValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (Collection != null) {
                                    bValid = false;

                                    foreach (object item in Collection) {
                                        if (Convert.ToUInt32(value) == Convert.ToUInt32(item)) {
                                            bValid = true;
                                        }
                                    }
                                }

                                if (bValid) {
                                    Value = value;
                                    return true;
                                }
                            } else {
                                throw new InvalidOperationException("the type is not an unsigned integer");
                            }

                            break;

                        case DeviceCommandParameterType.BOOLEAN:
                            // Booleans have no bounds or allowed values; any bool is stored.
                            if (value is bool) {
                                Value = value;
                                return true;
                            } else {
                                throw new InvalidOperationException("the type is not a boolean");
                            }

                        case DeviceCommandParameterType.DECIMAL:
                            if (value is decimal) {
                                bool bValid = true;

                                if (MinValue != null) {
                                    // Bounds and items are parsed with the invariant culture, so
                                    // "0.5" always means one half.
                                    bValid = Convert.ToDecimal(value) >= Convert.ToDecimal(MinValue, CultureInfo.InvariantCulture);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (MaxValue != null) {
                                    bValid = Convert.ToDecimal(value) <= Convert.ToDecimal(MaxValue, CultureInfo.InvariantCulture);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (Collection != null) {
                                    bValid = false;

                                    foreach (object item in Collection)
                                        if (Convert.ToDecimal(value) == Convert.ToDecimal(item, CultureInfo.InvariantCulture)) {
                                            bValid = true;
                                        }
                                }

                                if (bValid) {
                                    Value = value;
                                    return true;
                                }
                            } else {
                                throw new InvalidOperationException("the type is not a Decimal");
                            }

                            break;

                        case DeviceCommandParameterType.DOUBLE:
                            if (value is double) {
                                bool bValid = true;

                                if (MinValue != null) {
                                    bValid = ToDouble(value) >= ToDouble(MinValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (MaxValue != null) {
                                    bValid = ToDouble(value) <= ToDouble(MaxValue);
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (Collection != null) {
                                    bValid = false;

                                    foreach (object item in Collection)
                                        if (Math.Abs(ToDouble(value) - ToDouble(item)) <= 0.001) {
                                            bValid = true;
                                        }
                                }

                                if (bValid) {
                                    Value = value;
                                    return true;
                                }
                            } else {
                                throw new InvalidOperationException("the type is not a double");
                            }

                            break;

                        case DeviceCommandParameterType.STRING:
                            if (value is string) {
                                bool bValid = true;

                                if (MinValue != null) {
                                    // string.CompareTo compares by culture, so bounds work in sort
                                    // order: with MinValue "b", "a" is refused and "c" is kept.
                                    bValid = Convert.ToString(value).CompareTo(Convert.ToString(MinValue)) >= 0;
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (MaxValue != null) {
                                    bValid = Convert.ToString(value).CompareTo(Convert.ToString(MaxValue)) <= 0;
                                }

                                if (!bValid) {
                                    return false;
                                }

                                if (Collection != null) {
                                    bValid = false;

                                    foreach (object item in Collection) {
                                        // Membership uses ordinal equality and counts only string
                                        // items.
                                        if ((item is string) && ((value as string) == (item as string))) {
                                            bValid = true;
                                        }
                                    }
                                }

                                if (bValid) {
                                    Value = value;
                                    return true;
                                }
                            } else {
                                throw new InvalidOperationException("the type is not a string");
                            }

                            break;

                        // Appends the value to the collection and creates the list when none
                        // exists. There is no type or duplicate check, and Value is left
                        // unchanged.
                        case DeviceCommandParameterType.COLLECTION:
                            if (Collection == null) {
                                Collection = new List<object>();
                            }
                            Collection.Add(value);
                            return true;
                    }
                }

                // Reached for a null value, for a failed check, and for any type this switch does
                // not handle.
                return false;
            } catch (Exception e) {
                // Also wraps the InvalidOperationException thrown above for a mismatched type.
                throw new DeviceCommandException("DeviceCommandParameter.SetValue", e);
            }
        }

        /// <summary>
        /// A missing value throws when the parameter is required and gives "" otherwise, as the
        /// GetValue overloads do.
        /// </summary>
        public string GetValueAsText() {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue int == null");
                }

                return "";
            }
            // Any boxed type is turned into its text with the invariant culture, as XmlData does
            // for double and decimal values.
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        // Gets a KTResult parameter value as an int type
        public bool GetValue(ref int nValue) {
            // The overloads share one order of checks. A null Value either throws, when required,
            // or returns false and leaves the ref argument unchanged. The type is checked only
            // after that, so a null value of the wrong type returns false instead of throwing.
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue int == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.INTEGER) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != INTEGER");
            }

            // Works for both stored forms: an int boxed by SetValue, or a string from the XML that
            // Convert parses.
            nValue = Convert.ToInt32(Value);

            return true;
        }

        // Gets a KTResult parameter value as a double type
        public bool GetValue(ref double nValue) {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue int == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.DOUBLE) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != INTEGER");
            }

            nValue = ToDouble(Value);

            return true;
        }

        // Gets a KTResult parameter value as a uInt type
        public bool GetValue(ref uint nValue) {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue uint == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.UINT) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != UINT");
            }

            // Like the int overload, this reads either a boxed uint or XML text.
            nValue = Convert.ToUInt32(Value);

            return true;
        }

        // Gets a KTResult parameter value as a decimal type
        public bool GetValue(ref decimal dValue) {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue decimal == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.DECIMAL) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != DECIMAL");
            }

            // Like the bounds in SetValue, a string Value is parsed here with the invariant
            // culture.
            dValue = Convert.ToDecimal(Value, CultureInfo.InvariantCulture);

            return true;
        }

        // Gets a KTResult parameter value as a bool type
        public bool GetValue(ref bool bValue) {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue bool == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.BOOLEAN) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != BOOLEAN");
            }

            // A string Value must read "True" or "False" in any case; other text such as "1" makes
            // Convert throw.
            bValue = Convert.ToBoolean(Value);

            return true;
        }

        // Gets a KTResult parameter value as a string type
        public bool GetValue(ref string strValue) {
            if (Value == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue string == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.STRING) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != STRING");
            }

            // Returns the stored text, or the text of a boxed value stored by SetValue.
            strValue = Convert.ToString(Value);

            return true;
        }

        // Gets a KTResult parameter value as a list of values
        public bool GetValue(ref List<object> arValues) {
            // Checks Collection, not Value, because collection parameters keep their data in the
            // list.
            if (Collection == null) {
                if (IsRequired) {
                    throw new DeviceCommandException("GetReturnParameterValue GetValue list == null");
                }

                return false;
            }

            if (ParameterType != DeviceCommandParameterType.COLLECTION) {
                throw new DeviceCommandException("GetReturnParameterValue GetValue parameter type != COLLECTION");
            }

            // Hands out the parameter's own list, not a copy, so changes the caller makes show up
            // in this parameter and in XmlData.
            arValues = Collection;

            return true;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Resets the enumerator. This function has to be called first.
        /// </summary>
        /// -----------------------------------------------------------------------------
        public void Reset() {
            // Puts the cursor before the first item; the first MoveNextValue call moves it to
            // index 0.
            _nIteratorPosition = -1;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Repositions the index position to get the next element
        /// </summary>
        /// <returns>
        /// True if there is another value.
        /// </returns>
        /// -----------------------------------------------------------------------------
        public bool MoveNextValue() {
            // Returns false without moving the cursor when there is no collection.
            if (Collection == null) {
                return false;
            }

            // The cursor moves on every call, even past the end. With two items, starting from -1
            // the calls return true (0), true (1) and false (2).
            return ++_nIteratorPosition < Collection.Count;
        }

        /// <summary>
        /// Returns the item under the cursor, or null when there is no collection.
        /// </summary>
        public object CurrentValue() {
            if (Collection == null) {
                return null;
            }

            try {
                // With the cursor at -1, or at or past Count, the list indexer throws, and this
                // becomes a DeviceCommandException that names the parameter and the index.
                return Collection[_nIteratorPosition];
            } catch (ArgumentOutOfRangeException) {
                throw new DeviceCommandException(string.Format("DeviceCommandParameter.CurrentValue : Parameter '{0}' : Index out of collection's range : Index = '{1}'", ParameterName, _nIteratorPosition));
            }
        }

        #endregion :: Public

        #region :: Private

        /// <summary>
        /// Converts an object to a System.Double
        /// </summary>
        /// <param name="value">The object to be cast.</param>
        /// <returns> The double value or Double.NaN if the object was not of that type. </returns>
        private static double ToDouble(object value) {
            // Takes a boxed double as it is and parses strings, so it serves both SetValue values
            // and XML bounds and items.
            if (value is double) {
                return (double)value;
            }
            // A value that is neither double nor string reaches TryParse as null, which fails, so
            // a boxed int gives NaN.
            if (double.TryParse(value as string, _styleDouble, CultureInfo.InvariantCulture, out double returnValue)) {
                return returnValue;
            }
            return double.NaN;
        }

        #endregion :: Private

        #region :: Data Member

        /// <summary>
        /// NumberStyles used for double parsing based on invariant culture info.
        /// This is used with 'TryParse' when parsing a double type.
        /// </summary>
        private static NumberStyles _styleDouble = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;

        /// <summary>
        /// The cursor shared by Reset, MoveNextValue and CurrentValue; it starts at -1, so a new
        /// instance behaves as if Reset had been called.
        /// </summary>
        private int _nIteratorPosition = -1;

        #endregion :: Data Member
    }
}
