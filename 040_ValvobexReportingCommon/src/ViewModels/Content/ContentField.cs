using System.Collections.Generic;
using Newtonsoft.Json;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    /// <summary>
    /// A field the add-in can insert: its kind (ContentFieldType, the short class name the factory
    /// rebuilds it from), title, expression and value for a proxy.
    /// </summary>
    public abstract class ContentField : WithParameters
    {
        protected ContentField()
        {
            ContentFieldType = GetType().Name;
        }

        protected ContentField(Dictionary<string, string> parameters)
            : base(parameters)
        {
        }

        [JsonIgnore]
        public string ContentFieldType
        {
            get { return GetParam(() => ContentFieldType); }
            set { SetParam(() => ContentFieldType, value); }
        }

        [JsonIgnore]
        public virtual string Title
        {
            get { return GetParam(() => Title); }
            set { SetObservableParam(() => Title, value); }
        }

        /// <summary>
        /// Kept with the field's parameters, so a stored table keeps its chosen fields.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return GetBoolParam(() => IsSelected); }
            set { SetObservableParam(() => IsSelected, value.ToString()); }
        }

        [JsonIgnore]
        public virtual bool IsCollection
        {
            get { return false; }
        }

        /// <summary>
        /// Without a value the field shows its title.
        /// </summary>
        public virtual string GetValue(object proxy = null)
        {
            return Title;
        }

        public virtual string GetSummary()
        {
            return Title;
        }

        public abstract string GetExpression();

        public override string ToString()
        {
            return Title;
        }
    }
}
