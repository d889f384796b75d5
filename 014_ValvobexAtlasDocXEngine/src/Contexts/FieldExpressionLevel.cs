/*
 * Resolves one segment of a dotted variable path by reflection against an object or a type,
 * producing a label, a formatted value and the entries found; a level can instead evaluate a
 * script. Levels form a doubly linked chain through Parent and Child. CreateLevels feeds each
 * level's Object to the next as its Context, while CreateLevelsOffline passes only the type from
 * GetGenericItemType of the previous property. Fill parses '[n]' or '["key"]' indexes, finds the
 * property, then SetupLabel and, when live, SetupValue format the result using the property's
 * attributes.
 */
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
	public class FieldExpressionLevel
	{
		/// <summary>
		/// A new level starts in an error state: IndexedOrder -1 means no numeric index, and Label
		/// and Value hold the error markers until Fill or FillScript replaces them.
		/// </summary>
		public FieldExpressionLevel()
		{
			this.IndexedOrder = -1;
			this.Label = ErrorLabel;
			this.Value = ErrorValue;
			this.Entries = new ArrayList ();
		}

		public bool IsOffline{get;set;}
		public PropertyInfo PropertyInfo { get; private set; }

		public string Label{ get; private set; }
		public string LocalParametersLabel { get; private set; }
		public const string ErrorLabel = " [!L] ";
		public const string ErrorValue = " [!V] ";
		private string v;
		public string Value
		{
			get
			{
				// A value still holding the error marker reads back as ' - ' rather than the
				// marker itself.
				if (v == ErrorValue) {
					return " - ";
				}
				return v;
			}
			set
			{
				this.v=value;
			}
		}

		public object Object{ get; private set; }
		public ArrayList Entries { get; private set; }
		public string Variable { get; private set; }
		public bool IsEnumerable { get; private set; }
		public bool IsIndexed { get; private set;}
		public int IndexedOrder{ get; private set; }
		public string IndexText { get; private set; }
		public string IndexTitle { get; private set; }

		public object Context { get; set; }
		public Type ContextType { get; set; }

		public FieldExpressionLevel Parent { get; set; }
		public FieldExpressionLevel Child { get; set; }

		/// <summary>
		/// Splits an index off Variable and returns the bare property name. 'Items[2]' sets
		/// IndexedOrder 2, while 'Items["abc"]' and 'Items[abc]' both set IndexText abc; all three
		/// return 'Items'. '[-1]' parses to -1, which later checks treat as no numeric index.
		/// </summary>
		private string CheckIfIndexed()
		{
			string result = this.Variable;

			int indexBracketOpen = this.Variable.IndexOf ('[');
			int indexBracketClose = this.Variable.IndexOf (']');
			this.IsIndexed = indexBracketOpen >= 0 && indexBracketClose >= 0;
			if (this.IsIndexed) {
				bool isText = false;
				string indexedText = this.Variable.Substring (
					indexBracketOpen + 1, indexBracketClose - indexBracketOpen - 1);
				if (indexedText.StartsWith ("\"") && indexedText.EndsWith("\""))
				{
					isText = true;
					indexedText = indexedText.Substring (1, indexedText.Length - 2);
				}
				if (!isText) {
					int indexResult = 0;
					if (int.TryParse (indexedText, out indexResult)) {
						this.IndexedOrder = indexResult;
					} else {
						isText = true;
					}
				}
				if (isText) {
					this.IndexText = indexedText;
				}

				result = this.Variable.Substring (0, indexBracketOpen);
			}

			return result;
		}

		/// <summary>
		/// The index is parsed first so the lookup uses the bare name. ContextType comes from the
		/// live Context or, for a child of an unindexed, filled collection level, from the parent
		/// property's item type. The property is then matched by name, ignoring case.
		/// </summary>
		internal void Fill()
		{
			var propertyInfoLookupName = this.CheckIfIndexed ();

			// A live root level without a context shows its name as the label and an empty value.
			if (this.Context == null && !IsOffline && this.Parent == null) {
				this.Label = propertyInfoLookupName;
				this.Value = string.Empty;
				return;
			}

			if (!this.IsOffline)
			{
				if (this.Context != null)
				{
					this.ContextType = this.Context.GetType();
				}
				else if (this.Context == null && this.Parent != null && 
					this.Parent.IsEnumerable && !this.Parent.IsIndexed &&
					this.Parent.IsFilled)
				{
					var genericType = this.Parent.PropertyInfo.GetGenericItemType();
					this.ContextType = genericType;
				}
			}

			if (this.ContextType == null)
			{
				this.Label = propertyInfoLookupName;
				this.Value = string.Empty;
				return;
			}

			this.PropertyInfo = this.ContextType.GetProperties ()
				.Where (x => string.Equals(x.Name, propertyInfoLookupName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault ();

			// An unknown property returns here, leaving the error markers and IsFilled false.
			// Children then cannot take an item type from it, and CreateLevelsOffline stops on the
			// null PropertyInfo.
			if (this.PropertyInfo == null)
			{
				return;
			}

			var customAttributes = this.PropertyInfo.GetCustomAttributes (true);

			// String is excluded so text values are not treated as collections.
			this.IsEnumerable = 
				this.PropertyInfo.PropertyType != typeof(string) &&
				(this.PropertyInfo.IsEnumerable () || this.PropertyInfo.IsGenericEnumerable());

			// For an unindexed collection, ObtainValue yields an empty value.
			this.IsForeach = IsEnumerable && !IsIndexed;

			if (this.IsEnumerable)
			{
				if (!this.IsOffline)
				{
					this.Entries = this.PropertyInfo.GetValueList (this.Context);



					// A numeric index selects by position only when it is in range. With 3
					// entries, [2] picks the third entry and [3] leaves Object null.
					if (this.IsIndexed && this.IndexedOrder > -1 && this.Entries.Count >= this.IndexedOrder + 1)
					{
						this.Object = this.Entries [this.IndexedOrder];
					}
					else if (this.IsIndexed && !string.IsNullOrWhiteSpace (this.IndexText))
					{
						var entryDict = this.Entries as IDictionary;
						if (entryDict != null && entryDict.Contains (this.IndexText))
						{
							this.Object = entryDict [this.IndexText];
						}
						else if (customAttributes.OfType <TextIndexedAttribute> ().Any ())
						{
							var indexedEntries = this.Entries.Cast<IWithTextIndex> ();
							var textIndexedEntry = indexedEntries.Where (x => string.Equals (x.TextIndex, this.IndexText)).FirstOrDefault ();
							if (textIndexedEntry != null)
							{
								this.Object = textIndexedEntry;
								this.IndexTitle = textIndexedEntry.TitleIndex;
							}
						}
					}
				}
			}
			else
			{
				// For a scalar, Entries ends up holding exactly the one value.
				if (!IsOffline && this.Context != null)
				{
					this.Object = this.PropertyInfo.GetValue (this.Context, null);
					this.Entries.Clear ();
					this.Entries.Add (this.Object);
				}
			}

			//Label
			this.SetupLabel(propertyInfoLookupName, customAttributes);

			//Value
			if (!IsOffline)
			{
				this.SetupValue(customAttributes);
			}

			// Set only when the property was found; a child level checks it before deriving its
			// type from this level.
			this.IsFilled = true;
		}

		/// <summary>
		/// Label priority is: a non-blank Name from an INameAsLabel object (live only), then
		/// LabelAttribute, then the property name. A TextAnnotationAttribute with a text index
		/// overrides the last two but not the Name.
		/// </summary>
		private void SetupLabel(string propertyInfoLookupName, object[] customAttributes)
		{
			if (!IsOffline)
			{
				var namedObject = this.Object as INameAsLabel;
				if (namedObject != null && ! string.IsNullOrWhiteSpace(namedObject.Name))
				{
					this.LocalParametersLabel = GetCustomParameters ();

					this.Label = namedObject.Name;
					return;
				}
			}

			var labelAttribute = 
				customAttributes.Where (x => x is LabelAttribute).FirstOrDefault () as LabelAttribute;
			if (labelAttribute != null)
			{
				if (labelAttribute.HasSingularLabel && labelAttribute.HasPluralLabel
					&& this.IsIndexed && this.IndexedOrder > -1)
				{
					// The index is shown one-based, so 'Items[0]' with both labels becomes
					// '<singular> 1'.
					this.Label = string.Format ("{0} {1}", labelAttribute.SingularLabel, IndexedOrder + 1);
				}
				else
				{
					this.Label = labelAttribute.DefaultLabel;
				}
			}
			else
			{
				this.Label = propertyInfoLookupName;
				if (this.IsIndexed && this.IndexedOrder > -1)
				{
					// For example, 'Items[1]' without a label attribute gives 'Items - 2'.
					this.Label += " - " + (IndexedOrder + 1);
				}
			}

			// TextAnnotationAttribute
			var textIndexedAttribute = customAttributes
				.OfType<TextAnnotationAttribute>()
				.FirstOrDefault ();

			if (textIndexedAttribute != null && this.IsIndexed && !string.IsNullOrEmpty(this.IndexText))
			{
				this.Label = string.IsNullOrWhiteSpace (this.IndexTitle) ? this.IndexText : this.IndexTitle;
			}
		}

		/// <summary>
		/// Formats a value using the first matching attribute, in the order temperature, distance,
		/// area, sensor, format; otherwise it formats by runtime type. A null object or a foreach
		/// level gives an empty string. string.Format here uses the current culture.
		/// </summary>
		public static string ObtainValue(object obj, object context, object[] customAttributes = null, bool isForeach = false)
		{
			string value = null;
			if (obj != null && ! isForeach)
			{
				if (customAttributes != null && customAttributes.OfType<TemperatureAttribute>().Any())
				{
					string unitStr = "°C";
					var unitsObject = context as IWithUnits;
					if (unitsObject != null)
					{
						unitStr = unitsObject.TemperatureUnit;
					}
					double doubleValue = (double)obj;
					// Unit values keep one decimal below magnitude 1000 and none from 1000 up:
					// 21.456 gives '21.5 °C' and 1234.4 gives '1234 °C'. The unit is taken from
					// the context when it implements IWithUnits.
					if (Math.Abs (doubleValue) < 1000)
					{
						value = string.Format ("{0:0.0} {1}", doubleValue, unitStr);
					}
					else
					{
						value = string.Format ("{0:0} {1}", doubleValue, unitStr);
					}
				}
				else if (customAttributes != null && customAttributes.OfType<DistanceAttribute> ().Any ())
				{
					string unitStr = "m";
					var unitsObject = context as IWithUnits;
					if (unitsObject != null)
					{
						unitStr = unitsObject.DistanceUnit;
					}
					double doubleValue = (double)obj;
					if (Math.Abs (doubleValue) < 1000)
					{
						value = string.Format ("{0:0.0} {1}", doubleValue, unitStr);
					}
					else
					{
						value = string.Format ("{0:0} {1}", doubleValue, unitStr);
					}
				}
				else if (customAttributes != null && customAttributes.OfType<AreaAttribute> ().Any ())
				{
					string unitStr = "m²";
					var unitsObject = context as IWithUnits;
					if (unitsObject != null)
					{
						// The area unit is the context's distance unit squared, so 'ft' becomes
						// 'ft²'.
						unitStr = unitsObject.DistanceUnit + "²";
					}
					double doubleValue = (double)obj;
					if (Math.Abs (doubleValue) < 1000)
					{
						value = string.Format ("{0:0.0} {1}", doubleValue, unitStr);
					}
					else
					{
						value = string.Format ("{0:0} {1}", doubleValue, unitStr);
					}
				}
				else if (customAttributes != null && customAttributes.OfType<SensorFormatAttribute> ().Any ())
				{
					var sensorReading = context as SensorReading;
					if (sensorReading != null)
					{
						// Formats the context reading's own value and unit with two decimals
						// instead of obj.
						value = string.Format ("{0:0.00} {1}", sensorReading.Value, sensorReading.Unit);
					}
					else
					{
						value = obj.ToString ();
					}
				}
				else if (customAttributes != null && customAttributes.OfType<FormatAttribute> ().Any ())
				{
					var format = customAttributes.OfType<FormatAttribute> ().FirstOrDefault ();
					value = string.Format (format.Format, obj);
				}
				else if (obj is double || obj is float)
				{
					// For example, 3.14159 gives '3.14'.
					value = string.Format ("{0:0.00}", obj);
				}
				else if (obj is Measurement)
				{
					value = (obj as Measurement).Name;
				}
				else if (obj is TextAnnotation)
				{
					value = (obj as TextAnnotation).Value;
				}
				else
				{
					value = obj.ToString ();
				}
			}
			else
			{
				value = string.Empty;
			}
			return value;
		}

		private void SetupValue(object[] customAttributes)
		{
			this.Value = ObtainValue (this.Object, this.Context, customAttributes, this.IsForeach);
		}

		/// <summary>
		/// Applies only to a Measurement with custom object parameters. It builds a suffix such as
		/// '* (Emiss=0.95 Refl.temp=20.0°C Dist=1.5m) '; otherwise it returns an empty string.
		/// </summary>
		private string GetCustomParameters()
		{
			string result = string.Empty;
			var measurement = this.Object as Measurement;
			if (measurement == null)
			{
				return result;
			}

			if (measurement.UseCustomObjectParameters)
			{
				StringBuilder sb = new StringBuilder ();
				sb.AppendFormat ("*{0}", "");
				sb.Append (" (");
				sb.AppendFormat ("Emiss={0:0.00} ", measurement.Emissivity);
				sb.AppendFormat ("Refl.temp={0:###0.0#}{1} ", measurement.ReflectedTemperature, measurement.TemperatureUnit);
				sb.AppendFormat ("Dist={0:###0.0}{1}", measurement.Distance, measurement.DistanceUnit);
				sb.Append (") ");
				result = sb.ToString ();
			}

			return result;
		}

		/// <summary>
		/// JS runs the text in a Jint engine prepared with the context. FWRFORMULA converts the
		/// formula to JS and runs it only when the context is an IR; the image color, reported
		/// through a callback, is copied into the result. Any other type, or FWRFORMULA without an
		/// IR, returns null. Type matching is case-sensitive, which is why
		/// FillScriptExpressionLevel upper-cases it.
		/// </summary>
		public static ScriptResult ObtainScriptValue(string scriptType, string scriptText, object context, Type contextType = null, int precision = 2)
		{
			if (context != null && contextType == null)
			{
				contextType = context.GetType ();
			}
			ScriptResult result = null;
			if (scriptType == "JS")
			{
				// EVALUATE JS
				var jint = JintHelpers.PrepareJint (context, contextType);
				result = JintHelpers.EvaluateJint (jint, scriptText, precision);
			}
			else if (scriptType == "FWRFORMULA")
			{
				var jint = new Jint.Engine();
				FwrHelpers.PrepareForFormulas (jint);
				var ir = context as IR;
				if (ir != null)
				{
					string resultColor = null;
					FwrHelpers.PrepareForImage (jint, ir, x => resultColor = x);
					string scriptJs = FwrHelpers.ConvertFormulaToJS (scriptText);
					result = JintHelpers.EvaluateJint (jint, scriptJs, precision);
					result.Color = resultColor;
				}
			}
			return result;
		}

		/// <summary>
		/// When live, a successful result becomes both Value and the sole entry. A null or failed
		/// result leaves Value at the error marker, which reads back as ' - '. IsScript is set
		/// either way, but IsFilled only when live.
		/// </summary>
		internal void FillScript(string type, string text)
		{
			this.ScriptText = text;
			this.ScriptType = type;
			if (!IsOffline)
			{
				var result = ObtainScriptValue(type, text, this.Context, this.ContextType, this.ScriptPrecision);
				if (result != null && ! result.HasError)
				{
					this.Entries.Clear ();
					this.Entries.Add (result.Text);
					this.TextColor = result.Color;

					this.Value = result.Text;
				}
			}
			this.IsScript = true;
			if (!IsOffline)
			{
				this.IsFilled = true;
			}
		}

		public bool IsFilled { get; private set; }
		public bool IsForeach { get; private set; }

		#region Script
		public bool IsScript { get; internal set; }
		public string ScriptType { get; internal set; }

		private string scriptText;
		public string ScriptText
		{
			get
			{
				return scriptText;
			}
			internal set
			{
				if (string.Equals (scriptText, value))
				{
					return;
				}
				scriptText = value;
			}
		}

		/// <summary>
		/// Defaults to 0, not ObtainScriptValue's default of 2, unless a PRECISION property sets
		/// it.
		/// </summary>
		public int ScriptPrecision { get; internal set; }

		public string TextColor{get;internal set;}
		#endregion Script

		/// <summary>
		/// The parent is linked before Fill because Fill reads Parent to derive ContextType when
		/// there is no Context.
		/// </summary>
		public static FieldExpressionLevel Create(object context, string variable, FieldExpressionLevel parent = null)
		{
			FieldExpressionLevel level = new FieldExpressionLevel ()
			{
				Context = context,
				Variable = variable
			};

			if (parent != null)
			{
				parent.Child = level;
				level.Parent = parent;
			}
			level.Fill ();
			return level;
		}

		/// <summary>
		/// Parent is not assigned here; CreateLevelsOffline assigns it after Fill.
		/// </summary>
		public static FieldExpressionLevel CreateOffline(Type contextType, string variable, FieldExpressionLevel parent = null)
		{
			FieldExpressionLevel level = new FieldExpressionLevel()
			{
				ContextType = contextType,
				Variable = variable,
				IsOffline = true
			};

			if (parent != null)
			{
				parent.Child = level;
			}
			level.Fill();
			return level;
		}

		/// <summary>
		/// Each segment resolves against the previous level's Object, so 'A.B.C' gives three linked
		/// levels. A null Object midway leaves the next level without a Context.
		/// </summary>
		public static List<FieldExpressionLevel> CreateLevels(object contextObject, string[] variableSplit)
		{
			List<FieldExpressionLevel> levels = new List<FieldExpressionLevel> ();

			for (int i = 0; i < variableSplit.Length; i++)
			{
				var parent = levels.ElementAtOrDefault(i-1);
				var variable = variableSplit[i];
				var current = Create(parent == null ? 
					contextObject : parent.Object, 
					variable, 
					parent);

				current.Parent = parent;
				if (parent != null)
				{
					parent.Child = current;
				}

				levels.Add (current);
			}
			return levels;
		}

		/// <summary>
		/// Returns the levels built so far when no type can be derived, so 'Unknown.Name' returns
		/// only the first level.
		/// </summary>
		public static List<FieldExpressionLevel> CreateLevelsOffline(Type contextObjectType, string[] variableSplit)
		{
			List<FieldExpressionLevel> levels = new List<FieldExpressionLevel> ();

			for (int i = 0; i < variableSplit.Length; i++)
			{
				var parent = levels.ElementAtOrDefault(i-1);
				var variable = variableSplit[i];

				Type type = null;
				if (parent != null)
				{
					// If the parent property was not found, PropertyInfo is null and there is no item type.
					type = parent.PropertyInfo != null ? parent.PropertyInfo.GetGenericItemType () : null;
				}
				else
				{
					type = contextObjectType;
				}
				if (type == null)
				{
					return levels;
				}
				var current = CreateOffline(type, variable, parent);

				current.Parent = parent;
				if (parent != null)
				{
					parent.Child = current;
				}

				levels.Add (current);
			}
			return levels;
		}

		/// <summary>
		/// Follows Child links recursively, so on the first level it returns the whole chain in
		/// path order.
		/// </summary>
		public List<FieldExpressionLevel> GetFlatList()
		{
			var result = new List<FieldExpressionLevel> ();
			result.Add (this);
			if (this.Child != null)
			{
				result.AddRange (this.Child.GetFlatList ());
			}
			return result;
		}
	}
}
