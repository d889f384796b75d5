/*
 * Turns formula text into JavaScript for a Jint engine and fills that engine with the objects and
 * functions formulas use. ConvertFormulaToJS maps square brackets to round ones and π to pi.
 * FwrCondition then rewrites an if(condition; true action; false action) call into a JavaScript
 * if/else, turning AND/OR into &&/|| and a trailing colour assignment in a branch into a
 * setResultColor call. AdjustForFwr rewrites a member path on IR into a path under ana, ir.image,
 * extsen, txt or alarms. When PrepareForImage runs after PrepareForFormulas, its colour callback
 * replaces the no-op one.
 */
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ReportStates;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using System;
using System.Linq;
using System.Text;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    public static class FwrHelpers
    {
        /// <summary>
        /// Names of the JavaScript globals. AdjustForFwr writes paths that start with these names,
        /// and PrepareForImage binds objects under the same names, so the two must change together.
        /// </summary>
        const string AnaObjectName = "ana";
        const string IrObjectName = "ir";
        const string ExtSensObjName = "extsen";
        const string TxtAnnotObjName = "txt";
        const string AlarmsObjName = "alarms";
        const string SetResultColorFuncName = "setResultColor";

        /// <summary>
        /// Built on the first AdjustForFwr call and reused after that; it maps an IR member name to
        /// the global that its path belongs under.
        /// </summary>
        static Dictionary<string, string> adjustMap;

        /// <summary>
        /// Example: "if[x&gt;1;2;3]" becomes "if(x&gt;1;2;3)" and then " if (x&gt;1) {2; } else {
        /// 3; } ".
        /// </summary>
        public static string ConvertFormulaToJS(string formulaString)
        {
            string javaScriptStr = formulaString;

            // Replace the brackets
            javaScriptStr = javaScriptStr.Replace('[', '(');
            // Brackets are mapped before the condition search, so FwrCondition only sees round
            // brackets from this caller.
            javaScriptStr = javaScriptStr.Replace(']', ')');

            // Replace any characters that are not readable by javascript
            javaScriptStr = javaScriptStr.Replace("π", "pi");

            // The first if, together with any if nested in its branches, is rewritten; a later if
            // with different text stays as written.
            javaScriptStr = FwrCondition.Replace(javaScriptStr);
            return javaScriptStr;
        }

        /// <summary>
        /// Example with the Measurements key: Measurements["Sp1"].Max loses the key, the leading ["
        /// and the three characters "]. after the field, giving ana.Sp1.Max; Measurements["Sp1"]
        /// alone gives ana.Sp1. An expression that starts with no key is returned unchanged.
        /// </summary>
        public static string AdjustForFwr(string expression)
        {
            // build out the map if it hasn't been built yet
            if (adjustMap == null)
            {
                // On a repeated key the later assignment wins, so a Fwr-attributed property named
                // like one of the keys below ends up under ir.
                var aMap = new Dictionary<string, string>();

                // Measurement Objects go in 'ana'
                aMap[StaticReflection.GetMemberName<IR>(x => x.Measurements)] = AnaObjectName;
                aMap[StaticReflection.GetMemberName<IR>(x => x.Spots)] = AnaObjectName;
                aMap[StaticReflection.GetMemberName<IR>(x => x.Rectangles)] = AnaObjectName;
                aMap[StaticReflection.GetMemberName<IR>(x => x.Ellipses)] = AnaObjectName;
                aMap[StaticReflection.GetMemberName<IR>(x => x.Deltas)] = AnaObjectName;
                aMap[StaticReflection.GetMemberName<IR>(x => x.Lines)] = AnaObjectName;

                // Sensor Reading Objects go in 'extsen'
                aMap[StaticReflection.GetMemberName<IR>(x => x.SensorReadings)] = ExtSensObjName;

                // Text Annotation Objects go in 'txt'
                aMap[StaticReflection.GetMemberName<IR>(x => x.TextAnnotations)] = TxtAnnotObjName;

                // Alarm Objects go in 'alarms'
                aMap[StaticReflection.GetMemberName<IR>(x => x.Alarms)] = AlarmsObjName;

                // Anything with the Fwr attribute goes in 'ir'
                var props = typeof(IR).GetProperties();
                foreach (var prop in props)
                {
                    var hasAttribute = prop.GetCustomAttributes(typeof(FwrAttribute), true).Length > 0;
                    if (hasAttribute)
                    {
                        aMap[prop.Name] = IrObjectName;
                    }
                }

                // The field is set only after every entry is added, so later calls see the full
                // map.
                adjustMap = aMap;
            }

            // the first translation the expression starts with is applied
            foreach (var translation in adjustMap)
            {
                // The key is tested only as a prefix, so a key that begins a longer member name
                // also matches.
                if (expression.StartsWith(translation.Key))
                {
                    // ir is special, the whole expression goes under ir.image
                    if (string.Equals(translation.Value, IrObjectName))
                    {
                        // Example: a path P.Q on a Fwr-attributed property P becomes ir.image.P.Q,
                        // which matches the irObject.image that PrepareForImage binds.
                        return IrObjectName + "." + "image." + expression;
                    }

                    // replace the key
                    expression = expression.Replace(translation.Key, "");

                    // some keys have a bracket and quote before the field name in the
                    // expression - example ir.Measurements.Ellipse1["Max"].  These are removed.

                    // start by trimming the first two characters if they are quote bracket
                    if (expression.StartsWith("[\""))
                    {
                        expression = expression.Substring(2);
                    }

                    // detect a quote now
                    var nextQuoteIndex = expression.IndexOf("\"");
                    // An expression with no quote after the key gives an index of -1, and
                    // Substring then throws ArgumentOutOfRangeException.
                    var fieldName = expression.Substring(0, nextQuoteIndex);
                    // The 3 covers the closing quote, the closing bracket and one separator after
                    // them; when fewer characters remain, the field name is the whole result.
                    if (expression.Length < fieldName.Length + 3)
                    {
                        return translation.Value + "." + fieldName;
                    }
                    expression = expression.Substring(fieldName.Length + 3);

                    return translation.Value + "." + fieldName + "." + expression;
                }
            }

            return expression;
        }

        /// <summary>
        /// Gives a formula its constants and a colour call that does nothing until an image is set.
        /// </summary>
        public static void PrepareForFormulas(Jint.Engine engine)
        {
            // pi is bound because ConvertFormulaToJS rewrites π to pi.
            engine.SetValue("pi", Math.PI);
            engine.SetValue(SetResultColorFuncName, new Action<string>(SetResultColorNoOp));
        }

        /// <summary>
        /// Gives a formula the image's objects (ana, ir.image, extsen, txt, alarms) and routes its colour
        /// calls to setColor.
        /// </summary>
        public static void PrepareForImage(Jint.Engine engine, IR ir, Action<string> setColor)
        {
            // ir holds the IR under an image member, matching the ir.image prefix that
            // AdjustForFwr writes.
            dynamic irObject = new ExpandoObject();
            irObject.image = ir;

            engine.SetValue(AnaObjectName, (object)GetAnaObject(ir));
            engine.SetValue(IrObjectName, (object)irObject);
            engine.SetValue(ExtSensObjName, (object)GetMeterlinksObject(ir));
            engine.SetValue(TxtAnnotObjName, (object)GetTextAnnotationsObject(ir));
            engine.SetValue(AlarmsObjName, (object)GetAlarmsObject(ir));
            // A null setColor falls back to the no-op, so a formula's setResultColor call still
            // resolves.
            engine.SetValue(SetResultColorFuncName, setColor ?? SetResultColorNoOp);
        }

        /// <summary>
        /// Used for setResultColor when no colour handler is given; the colour argument is ignored.
        /// </summary>
        static void SetResultColorNoOp(string color)
        {
        }

        /// <summary>
        /// Keys the ExpandoObject by each measurement's TextIndex, so a formula reads
        /// ana.&lt;TextIndex&gt;; on a repeated TextIndex the later measurement wins.
        /// GetMeterlinksObject, GetTextAnnotationsObject and GetAlarmsObject build extsen, txt and
        /// alarms the same way from SensorReadings, TextAnnotations and Alarms.
        /// </summary>
        static dynamic GetAnaObject(IR ir)
        {
            dynamic ana = new ExpandoObject();
            // Writing through the IDictionary view adds members whose names are known only at run
            // time.
            var dict = ana as IDictionary<string, object>;

            var measurements = ir.Measurements.ToList();
            foreach (var measurement in measurements)
            {
                dict[measurement.TextIndex] = measurement;
            }

            return ana;
        }

        static dynamic GetMeterlinksObject(IR ir)
        {
            dynamic ana = new ExpandoObject();
            var dict = ana as IDictionary<string, object>;


            foreach (var measurement in ir.SensorReadings)
            {
                dict[measurement.TextIndex] = measurement;
            }
            return ana;
        }

        static dynamic GetTextAnnotationsObject(IR ir)
        {
            dynamic obj = new ExpandoObject();
            var dict = obj as IDictionary<string, object>;

            foreach (var textAnnotation in ir.TextAnnotations)
            {
                dict[textAnnotation.TextIndex] = textAnnotation;
            }
            return obj;
        }

        static dynamic GetAlarmsObject(IR ir)
        {
            dynamic obj = new ExpandoObject();
            var dict = obj as IDictionary<string, object>;

            foreach (var alarm in ir.Alarms)
            {
                dict[alarm.TextIndex] = alarm;
            }
            return obj;
        }

        /// <summary>
        /// Holds one parsed if(condition; true action; false action) call. Find locates it,
        /// LookupColors moves trailing colour assignments out of the actions, and GetReplacement
        /// emits the JavaScript. An action that itself contains an if is parsed into
        /// ConditionForTrue or ConditionForFalse, and that nested condition is emitted in place of
        /// the action text.
        /// </summary>
        public class FwrCondition
        {
            /// <summary>
            /// Steps of Find's scan, taken strictly in this order; the scan stops at Done.
            /// </summary>
            enum FwrConditionStates
            {
                FindingLeftBracket,
                FindingFirstSemicolon,
                FindingSecondSemicolon,
                FindingRightBracket,
                Done
            }

            /// <summary>
            /// Walks from the first "if", in any letter case, tracking round-bracket depth. The
            /// first '(' that reaches depth 1 opens the call, the next two ';' at depth 1 split it,
            /// and the first character that brings depth back to 0 closes it. Example:
            /// "y=if(a&gt;1;2;3)" gives BoolExpression "a&gt;1", actions "2" and "3", StartIndex 2
            /// and OldCondition "if(a&gt;1;2;3)". Returns null when there is no if or the scan ends
            /// before Done.
            /// </summary>
            public static FwrCondition Find(string formulaString)
            {
                var start = 0;

                var startOfIfIndex = formulaString.IndexOf("if", start, StringComparison.InvariantCultureIgnoreCase);
                if (startOfIfIndex < 0)
                {
                    return null;
                }

                var leftBracketIndex = -1;
                var firstSemicolonIndex = -1;
                var secondSemicolonIndex = -1;
                var rightBracketIndex = -1;

                var leftBracketCount = 0;
                var leftSquareBracketCount = 0;
                var leftCurlyBracketCount = 0;

                var inQuote = false;
                var state = FwrConditionStates.FindingLeftBracket;

                // Depth is updated before the state check, so the '(' that opens the call is seen
                // at depth 1 on its own index.
                for (int i = startOfIfIndex; i < formulaString.Length; i++)
                {
                    if (!inQuote && formulaString[i] == '(')
                    {
                        leftBracketCount++;
                    }
                    else if (!inQuote && formulaString[i] == '[')
                    {
                        leftSquareBracketCount++;
                    }
                    else if (!inQuote && formulaString[i] == '{')
                    {
                        leftCurlyBracketCount++;
                    }
                    else if (!inQuote && formulaString[i] == ')')
                    {
                        leftBracketCount--;
                    }
                    else if (!inQuote && formulaString[i] == ']')
                    {
                        leftSquareBracketCount--;
                    }
                    else if (!inQuote && formulaString[i] == '}')
                    {
                        leftCurlyBracketCount--;
                    }

                    switch (state)
                    {
                        case FwrConditionStates.FindingLeftBracket:
                            if (leftBracketCount == 1)
                            {
                                leftBracketIndex = i;
                                state = FwrConditionStates.FindingFirstSemicolon;
                            }
                            break;

                        case FwrConditionStates.FindingFirstSemicolon:
                            // Semicolons at a deeper depth belong to an if nested inside an
                            // action, and that nested if's own Find handles them.
                            if (leftBracketCount == 1 && !inQuote && formulaString[i] == ';')
                            {
                                firstSemicolonIndex = i;
                                state = FwrConditionStates.FindingSecondSemicolon;
                            }
                            break;

                        case FwrConditionStates.FindingSecondSemicolon:
                            if (leftBracketCount == 1 && !inQuote && formulaString[i] == ';')
                            {
                                secondSemicolonIndex = i;
                                state = FwrConditionStates.FindingRightBracket;
                            }
                            break;

                        case FwrConditionStates.FindingRightBracket:
                            if (leftBracketCount == 0)
                            {
                                rightBracketIndex = i;
                                state = FwrConditionStates.Done;
                            }
                            break;
                    }

                    if (state == FwrConditionStates.Done)
                    {
                        break;
                    }
                }


                // If the if has no two semicolons or no closing bracket, there is no condition to
                // convert.
                if (state != FwrConditionStates.Done)
                {
                    return null;
                }

                string trueAction = formulaString.Substring(firstSemicolonIndex + 1, secondSemicolonIndex - firstSemicolonIndex - 1);
                string falseAction = formulaString.Substring(secondSemicolonIndex + 1, rightBracketIndex - secondSemicolonIndex - 1);

                start = rightBracketIndex + 1;

                // Each action is searched again, so an if inside a branch becomes a nested
                // FwrCondition; the recursion ends because each action is shorter than the text
                // that held it.
                var falseCondition = Find(falseAction);
                var trueCondition = Find(trueAction);

                var fwrCondition = new FwrCondition
                {
                    BoolExpression = formulaString.Substring(leftBracketIndex + 1, firstSemicolonIndex - leftBracketIndex - 1),
                    ActionForTrue = trueAction,
                    ConditionForTrue = trueCondition,
                    ConditionForFalse = falseCondition,
                    ActionForFalse = falseAction,
                    StartIndex = startOfIfIndex,
                    Length = rightBracketIndex - startOfIfIndex,
                    OldCondition = formulaString.Substring(startOfIfIndex, rightBracketIndex - startOfIfIndex + 1)
                };

                return fwrCondition;
            }

            /// <summary>
            /// Parses the first if, strips colour assignments from its leaf actions and swaps the
            /// call's text for the JavaScript form. string.Replace swaps every identical occurrence
            /// of that call text, and a formula with no complete if is returned unchanged.
            /// </summary>
            public static string Replace(string fwrFormula)
            {
                var newValue = fwrFormula;

                var fwrCondition = Find(fwrFormula);
                if (fwrCondition != null)
                {
                    fwrCondition.LookupColors();
                    
                    var replacement = fwrCondition.GetReplacement();

                    newValue = newValue.Replace(fwrCondition.OldCondition, replacement);
                }

                return newValue;
            }


            public string BoolExpression { get; set; }

            public string ActionForTrue { get; set; }

            public FwrCondition ConditionForTrue { get; set; }

            /// <summary>
            /// Set by LookupColors from a trailing colour assignment; empty when the action had
            /// none. ColorForFalse works the same way.
            /// </summary>
            public string ColorForTrue { get; set; }

            public FwrCondition ConditionForFalse { get; set; }

            public string ActionForFalse { get; set; }

            public string ColorForFalse { get; set; }

            /// <summary>
            /// The exact source text from the if through its closing ')', which is the text Replace
            /// swaps out.
            /// </summary>
            public string OldCondition { get; set; }

            public int StartIndex { get; set; }

            /// <summary>
            /// Counts from the if up to, but not including, the closing ')', so it is one less than
            /// OldCondition's length.
            /// </summary>
            public int Length { get; set; }

            /// <summary>
            /// True when test occurs in source at index, compared char by char. It also requires
            /// index + test.Length to be less than source.Length, so a match that ends on the last
            /// character returns false.
            /// </summary>
            static bool FollowingEquals(int index, ref string source, string test)
            {
                if (index + test.Length >= source.Length)
                {
                    return false;
                }

                for (int i = 0; i < test.Length; i++)
                {
                    var toCheckIndex = i + index;
                    if (source[toCheckIndex] != test[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Copies a match to sb and moves index past it, so the caller's loop does not revisit
            /// those characters.
            /// </summary>
            static bool AppendIfFollowing(StringBuilder sb, ref int index, ref string source, string test)
            {
                if (FollowingEquals(index, ref source, test))
                {
                    sb.Append(test);
                    index += test.Length;
                    return true;
                }

                return false;
            }

            // Upper-case OR and AND count wherever they stand; any other letter case only as a whole word,
            // so that names such as floor or ScaleFactor keep their letters.
            static bool IsKeyword(int index, ref string source, string test)
            {
                // && binds tighter than ||, so this reads as an exact match OR (a boundary before
                // AND a boundary after); a whole-word match still needs the caller's check on the
                // upper-case copy.
                return FollowingEquals(index, ref source, test)
                    || (index == 0 || !char.IsLetterOrDigit(source[index - 1]))
                    && (index + test.Length >= source.Length || !char.IsLetterOrDigit(source[index + test.Length]));
            }

            /// <summary>
            /// Like AppendIfFollowing, but writes nothing; the caller emits the replacement
            /// operator itself.
            /// </summary>
            static bool SkipIfFollowing(ref int index, ref string source, string test)
            {
                if (FollowingEquals(index, ref source, test))
                {
                    index += test.Length;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Example: "a&gt;1 and b&lt;2" gives "a&gt;1  &amp;&amp;  b&lt;2". At index 0
            /// IsKeyword passes on word boundaries, but the upper-case copy holds "A&gt;1" there,
            /// not "AND", so 'a' is copied. At index 4 both checks pass, and " &amp;&amp; "
            /// replaces the word.
            /// </summary>
            string GetBoolExpressionReplacement()
            {
                if (string.IsNullOrWhiteSpace(BoolExpression))
                {
                    return string.Empty;
                }

                var upper = BoolExpression.ToUpperInvariant();

                // "OR" and "AND" are found in any letter case, as "if" is: both the check and the
                // loop below read the upper-case copy, which keeps every character at its index; a
                // keyword not written in upper case must stand as a whole word.
                if (upper.Contains("AND") || upper.Contains("OR"))
                {
                    var sb = new StringBuilder();

                    var source = BoolExpression;

                    var doubleQuote = false;
                    var singleQuote = false;

                    // i advances inside the helpers or explicitly in each branch, so every pass
                    // moves at least one character.
                    for (int i = 0; i < source.Length; ) 
                    {
                        // toggle flag on a double quote
                        if (AppendIfFollowing(sb, ref i, ref source, "\"")) {
                            doubleQuote = !doubleQuote;
                        }
                        // toggle flag on a single quote
                        else if (AppendIfFollowing(sb, ref i, ref source, "'"))
                        {
                            singleQuote = !singleQuote;
                        }
                        // inside double quotes keep escaped double quotes and other characters
                        else if (doubleQuote)
                        {
                            // An escaped quote is copied as a pair, so its quote does not toggle
                            // the flag.
                            if (!AppendIfFollowing(sb, ref i, ref source, "\\\""))
                            {
                                sb.Append(source[i]);
                                i++;
                            }
                        }
                        // inside single quotes keep escaped single quotes and other characters
                        else if (singleQuote)
                        {
                            if (!AppendIfFollowing(sb, ref i, ref source, "\\'"))
                            {
                                sb.Append(source[i]);
                                i++;
                            }
                        }
                        // outside either single or double we replace OR with || and AND with &&
                        else if (!doubleQuote && !singleQuote && IsKeyword(i, ref source, "OR") && SkipIfFollowing(ref i, ref upper, "OR"))
                        {
                            sb.Append(" || ");
                        }
                        else if (!doubleQuote && !singleQuote && IsKeyword(i, ref source, "AND") && SkipIfFollowing(ref i, ref upper, "AND"))
                        {
                            sb.Append(" && ");
                        }
                        else
                        {
                            sb.Append(source[i]);
                            i++;
                        }
                    }

                    return sb.ToString();
                }

                return BoolExpression;
            }

            /// <summary>
            /// Emits " if (cond) {[colour call] action; } else { [colour call] action; } ", with a
            /// nested condition's own if/else in place of its action and no added ';'. Example with
            /// ColorForTrue "0xff00ff00" and action "2": the true branch reads
            /// "{setResultColor('0xff00ff00'); 2;".
            /// </summary>
            public string GetReplacement()
            {
                var sb = new StringBuilder();

                sb.Append(" if (");
                sb.Append(GetBoolExpressionReplacement());
                sb.Append(") {");

                if (!string.IsNullOrWhiteSpace(ColorForTrue))
                {
                    sb.AppendFormat("{0}('{1}'); ", SetResultColorFuncName, ColorForTrue);
                }

                if (ConditionForTrue != null)
                {
                    sb.Append(ConditionForTrue.GetReplacement());
                }
                else
                {
                    sb.Append(ActionForTrue);
                    sb.Append(';');
                }

                sb.Append(" } else { ");

                if (!string.IsNullOrWhiteSpace(ColorForFalse))
                {
                    sb.AppendFormat("{0}('{1}'); ", SetResultColorFuncName, ColorForFalse);
                }

                if (ConditionForFalse != null)
                {
                    sb.Append(ConditionForFalse.GetReplacement());
                }
                else
                {
                    sb.Append(ActionForFalse);
                    sb.Append(';');
                }

                sb.Append(" } ");

                return sb.ToString();
            }

            /// <summary>
            /// Takes the text after the last '=', lower-cases it and keeps only 'x', digits and
            /// a–f; the kept text must be exactly ten characters and start with 0x. Example: "v =
            /// 0xFF00FF00" yields "0xff00ff00" and leaves action as "v ". Letters a–f elsewhere in
            /// that text count too and change the length. On a mismatch, action is left untouched
            /// and the result is empty.
            /// </summary>
            static string ExtractColor(ref string action)
            {
                var lastEqualIndex = action.LastIndexOf('=');
                if (lastEqualIndex < 0)
                {
                    return string.Empty;
                }

                var test = action.Substring(lastEqualIndex + 1).ToLowerInvariant();
                var asc = new string(test.Where(x => x == 'x' || char.IsDigit(x) || x >= 'a' && x <= 'f').ToArray());

                if (asc.Length != 10 || asc[0] != '0' || asc[1] != 'x')
                {
                    return string.Empty;
                }

                action = action.Substring(0, lastEqualIndex);
                return asc;
            }

            /// <summary>
            /// Recurses down to the leaf actions, so a branch that holds a nested condition gets
            /// its colours from that condition's leaves and its own colour stays unset. Must run
            /// before GetReplacement, which reads the colours and the trimmed actions.
            /// </summary>
            public void LookupColors()
            {
                // extract the color from the true action
                if (ConditionForTrue == null)
                {
                    var action = ActionForTrue;
                    var foundColor = ExtractColor(ref action);

                    ColorForTrue = foundColor;
                    ActionForTrue = action;
                }
                else
                {
                    ConditionForTrue.LookupColors();
                }

                // extract the color from the false action
                if (ConditionForFalse == null)
                {
                    var action = ActionForFalse;
                    var foundColor = ExtractColor(ref action);

                    ColorForFalse = foundColor;
                    ActionForFalse = action;
                }
                else
                {
                    ConditionForFalse.LookupColors();
                }
            }

        }

    }
}
