using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.ViewModels.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Valvobex.Reporting.Common.ViewModels.Formulas
{
    /// <summary>
    /// Represents a report-specific aggregate of different streams of data.
    /// </summary>
    public class ContentFormulaField : ContentField
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ContentFormulaField"/>.
        /// </summary>
        public ContentFormulaField()
        {
            // default values for newly created instance
            this.Precision = 2;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ContentFormulaField"/>.
        /// </summary>
        public ContentFormulaField(Dictionary<string, string> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Gets or sets the formula expression.
        /// </summary>
        [JsonIgnore]
        public string FormulaExpression
        {
            // The value is stored as a string parameter under the property's name.
            get { return GetParam(() => FormulaExpression); }
            set { SetObservableParam(() => FormulaExpression, value); }
        }

        /// <summary>
        /// Gets or sets precision which is applied in scenario when provided expression is math formula expression.
        /// </summary>
        [JsonIgnore]
        public int Precision
        {
            get { return GetIntParam(() => Precision); }
            // Precision is stored as text and read back with GetIntParam.
            set { SetObservableParam(() => Precision, value.ToString()); }
        }

        /// <summary>
        /// Gets a string representation of <see cref="ContentField"/>.
        /// </summary>
        /// <returns>String representation of <see cref="ContentField"/></returns>
        public override string GetExpression()
        {
            StringBuilder retValue = new StringBuilder();

            // The format is SCRIPT|PRECISION=2|TITLE=t|FWRFORMULA{expr}. The formula and title go
            // in as written, so a "}" or "|" inside them ends up in the output unchanged.
            retValue.Append("SCRIPT|PRECISION=");
            retValue.Append(Precision);
            retValue.Append("|TITLE=");
            retValue.Append(Title);
            retValue.Append("|FWRFORMULA{");
            retValue.Append(FormulaExpression);
            retValue.Append("}");

            return retValue.ToString();
        }

        /// <summary>
        /// Provides value for <see cref="ContentField"/>.
        /// </summary>
        /// <param name="proxy">Source proxy object.</param>
        /// <returns>Value</returns>
        public override string GetValue(object proxy = null)
        {
            // Without a proxy there is nothing to evaluate against, so the base value is used.
            if (proxy == null)
                return base.GetValue(proxy);

            // Precision is applied when the expression is a math formula and sets how many digits
            // the result is rounded to.
            var result = FieldExpressionLevel.ObtainScriptValue("FWRFORMULA", FormulaExpression, proxy, null, Precision);
            return result.Text;
        }
    }
}
