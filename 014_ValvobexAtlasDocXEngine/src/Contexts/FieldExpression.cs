/*
 * Turns a text field's Variable string into expressions, each resolved into a chain of levels. The
 * string is split on '|'. When the first part is exactly SCRIPT, the remaining parts fill a single
 * script level; otherwise each part is a dotted property path resolved level by level. FindAll
 * resolves against the group's live context object, while FindAllOffline resolves against a type
 * only.
 */
using Valvobex.Atlas.DocXEngine.Helpers;
using Jint;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
	public class FieldExpression
	{
		public bool IsOffline { get; set; }

		public string Expression{ get; private set; }
		public string[] VariableSplit { get; set;}
		public List<FieldExpressionLevel> Levels { get; private set; }

		public FieldContext FieldContext { get; set; }

		/// <summary>
		/// Skips the SCRIPT marker and reads each later part either as a script block, when it
		/// contains braces, or as semicolon-separated name=value properties. Parts are handled in
		/// order and FillScript evaluates immediately with the current ScriptPrecision, so a
		/// PRECISION part only affects scripts that come after it.
		/// </summary>
		private static void FillScriptExpressionLevel(FieldExpressionLevel level, string[] exprParts)
		{
			foreach (var varPart in exprParts.Skip (1))
			{
				int jsonCurlyStart = varPart.IndexOf ('{');
				int jsonCurlyEnd = varPart.LastIndexOf ('}');
				if (jsonCurlyStart > -1 && jsonCurlyEnd > -1)
				{
					// For 'js{1+2}', the text before the first '{', trimmed and upper-cased, gives
					// type JS. The text between the first '{' and the last '}' gives the script
					// 1+2.
					var typeGivenKey = varPart.Substring (0, jsonCurlyStart).Trim().ToUpperInvariant();
					var scriptText = varPart.Substring (jsonCurlyStart + 1, jsonCurlyEnd - jsonCurlyStart-1);
					level.FillScript(typeGivenKey, scriptText);

				}
				else
				{
					// properties
					var scriptProperties = varPart.Split (';');
					if (scriptProperties.Length > 0)
					{
						// A later duplicate name overwrites an earlier one, and a name without '='
						// maps to an empty string. Text after a second '=' is dropped, so 'a=b=c'
						// stores b. For example, 'precision=3; x' gives precision→3 and x→"".
						var customProperties = new Dictionary<string, string> ();
						foreach (var scriptProperty in scriptProperties)
						{
							var splitNameValue = scriptProperty.Split ('=');
							var name = splitNameValue.First ().Trim ();
							if (string.IsNullOrWhiteSpace (name))
							{
								continue;
							}
							var value = splitNameValue.ElementAtOrDefault (1);
							customProperties [name] = string.IsNullOrWhiteSpace (value) ? string.Empty : value.Trim();
						}

						foreach (var pair in customProperties)
						{
							// Only PRECISION is acted on, matched case-insensitively; other names
							// are collected and ignored.
							if (string.Equals ("PRECISION", pair.Key.ToUpperInvariant ()))
							{
								int precision = 2;
								int.TryParse (pair.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out precision);
								level.ScriptPrecision = precision;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Type-only counterpart of FindAll: levels carry ContextType but no object, and each
		/// expression is marked IsOffline.
		/// </summary>
		public static List<FieldExpression> FindAllOffline(TemplateParts.TextField field, Type contextObjectType)
		{
			var result = new List<FieldExpression>();

			var dataTextField = field;
			if (dataTextField == null)
			{
				Valvobex.Atlas.DocXEngine.Maintenance.Log.Message (typeof(FieldExpression).Name +  ": FindAllOffline: Invalid field type!", null);
				return result;
			}

			var variableParts =  dataTextField.Variable.Split ('|');

			var first = variableParts.FirstOrDefault ();
			// The match is case-sensitive and must cover the whole first part, as in
			// 'SCRIPT|JS{...}|precision=1'.
			if ("SCRIPT".Equals (first))
			{
				// SCRIPT

				var level1 = new FieldExpressionLevel ()
				{
					ContextType = contextObjectType,
				};

				FillScriptExpressionLevel (level1, variableParts);
				result.Add(new FieldExpression()
				{
					Expression = dataTextField.Variable,
					VariableSplit = null,
					IsOffline = true,
					Levels = (new[] {level1}).ToList()
				});

			}
			else
			{
				foreach (var variablePart in variableParts)
				{
					var variableSplit = variablePart.Split ('.');
					var firstVariableName = variableSplit.FirstOrDefault ();
					// A part whose first dotted segment is blank, such as '.Name' or the empty
					// part from '||', is logged and skipped, so the result can hold fewer
					// expressions than parts.
					if (string.IsNullOrWhiteSpace (firstVariableName))
					{
						Valvobex.Atlas.DocXEngine.Maintenance.Log.Message (typeof(FieldExpression).Name +  ": FindAllOffline: Empty variable property name for expression: " + variablePart+ "!", null);
						continue;
					}

					result.Add (new FieldExpression ()
						{
							Expression = variablePart,
							VariableSplit = variableSplit,
							IsOffline = true,
							Levels = FieldExpressionLevel.CreateLevelsOffline (contextObjectType, variableSplit)
						});
				}
			}
			return result;
		}

		/// <summary>
		/// Returns an empty list when the field is not a text field or the group has no context
		/// object. Otherwise each non-script part yields one expression. For example,
		/// 'Items[0].Name' gives levels for 'Items[0]' and 'Name', each resolved from the previous
		/// level's object.
		/// </summary>
		public static List<FieldExpression> FindAll(GroupContext groupContext, FieldContext ctx)
		{
			var result = new List<FieldExpression>();

			var dataTextField = ctx.TemplateField as TemplateParts.TextField;
			if (dataTextField == null)
			{
				Valvobex.Atlas.DocXEngine.Maintenance.Log.Message (typeof(FieldExpression).Name +  ": FindAll: Invalid field type!", null);
				return result;
			}

			object baseContextObject = groupContext.GetContextObject ();
			if (baseContextObject == null)
			{
				return result;
			}

			var variableParts =  dataTextField.Variable.Split ('|');

			var first = variableParts.FirstOrDefault ();
			if ("SCRIPT".Equals (first))
			{
				// SCRIPT
				object level1object = groupContext.GetContextObject ();
				var level1ObjectType = groupContext.GetContextObjectType ();

				var level1 = new FieldExpressionLevel ()
				{
					Context = level1object,
					ContextType = level1ObjectType,
				};

				FillScriptExpressionLevel (level1, variableParts);
				result.Add(new FieldExpression()
					{
						Expression = dataTextField.Variable,
						VariableSplit = null,
						FieldContext = ctx,
						Levels = (new[] {level1}).ToList()
					});

			}
			else
			{
				foreach (var variablePart in variableParts)
				{
					var variableSplit = variablePart.Split ('.');
					var firstVariableName = variableSplit.FirstOrDefault ();
					if (string.IsNullOrWhiteSpace (firstVariableName))
					{
						Valvobex.Atlas.DocXEngine.Maintenance.Log.Message (typeof(FieldExpression).Name +  ": FindAll: Empty variable property name for expression: " + variablePart + "!", null);
						continue;
					}

					result.Add (new FieldExpression ()
					{
							Expression = variablePart,
							VariableSplit = variableSplit,
						FieldContext = ctx,
							Levels = FieldExpressionLevel.CreateLevels (baseContextObject, variableSplit)
					});
				}
			}
			return result;
		}

	}
}
