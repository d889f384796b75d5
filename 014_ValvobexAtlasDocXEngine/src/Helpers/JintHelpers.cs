/*
 * Builds a Jint JavaScript engine that exposes a given object to scripts as Ctx, then runs an
 * expression on it and turns the result into a ScriptResult with text, number and error state.
 * EvaluateJint needs the engine from PrepareJint, so PrepareJint is called first. Any failure puts
 * the marker " [ !!! ] " in the text, and the caller gets a localized message plus the expression
 * in Error.
 */
using System;
using System.Linq;
using System.Text;

using Jint;
using Jint.Native;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    internal class JintHelpers
    {
        /// <summary>
        /// Prepares a new instance of <see cref="Engine"/> to execute the wanted expression.
        /// </summary>
        /// <param name="context">Context object. Pass in object only (e.g. <c>image.Thermal</c>), not the reference to the intended proxy object.</param>
        /// <param name="contextType">The type to interrogate.</param>
        /// <returns></returns>
        public static Engine PrepareJint(object context, Type contextType)
        {
            //https://github.com/sebastienros/jint
            
            Engine engine = new Engine();

            try
            {
                // If registering Ctx throws, the exception is logged and the engine is still
                // returned without Ctx.
                engine.SetValue("Ctx", context);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }

            return engine;
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="engine">Jint engine.</param>
        /// <param name="expression">Formula to compute.</param>
        /// <param name="precision">Number of digits after the decimal point. O = none, negative number = legacy approach.</param>
        /// <returns></returns>
        public static ScriptResult EvaluateJint(Engine engine, string expression, int precision = 2)
        {
            // Starts as true so that the catch path keeps it. Only a finished run whose result is
            // not undefined clears it.
            ScriptResult result = new ScriptResult()
            {
                HasError = true
            };

            try
            {
                JsValue completionValue = engine.Execute(expression).GetCompletionValue();

                bool hasError = false;
                if (completionValue.IsString())
                {
                    result.Text = completionValue.AsString();
                }
                else if (completionValue.IsNumber())
                {
                    result.Floating = completionValue.AsNumber();

                    // Zero rounds to a whole number with "{0:0}". A negative precision leaves Text
                    // unset, so only Floating carries the value.
                    if (precision == 0)
                    {
                        result.Text = string.Format("{0:0}", result.Floating);
                    }
                    else if (precision > 0)
                    {
                        // Builds a format with one zero per digit, for example precision 2 gives
                        // "{0:0.00}", so 3.14159 becomes "3.14" with the current culture's decimal
                        // separator.
                        StringBuilder formatter = new StringBuilder();
                        formatter.Append("{0:0.");
                        for (int i = 0; i < precision; i++)
                        {
                            formatter.Append('0');
                        }
                        formatter.Append('}');

                        result.Text = string.Format(formatter.ToString(), result.Floating);
                    }
                }
                else if (completionValue.IsUndefined())
                {
                    result.Text = " [ !!! ] ";

                    hasError = true;
                }
                else
                {
                    result.Text = completionValue.ToString();
                }

                // A result whose text is "undefined" in any casing also counts as a failure.
                if (string.Equals(result.Text, "undefined", StringComparison.InvariantCultureIgnoreCase))
                {
                    result.Text = " [ !!! ] ";

                    hasError = true;
                }

                result.HasError = hasError;
            }
            catch (Exception ex)
            {
                result.Text = " [ !!! ] ";
                result.Exception = ex;
                result.HasError = true;
            }

            // Checks the marker text, not HasError, so a script whose result is the marker string
            // itself also gets the error message and log entry.
            if (string.Equals(" [ !!! ] ", result.Text))
            {
                result.Error = LocText.GetString("Formula_FailedToEvaluateExpression") + " " + expression;

                Log.Debug("JintHelpers.EvaluateJint: Failed to evaluate expression: " + expression);
            }

            return result;
        }
    }
}
