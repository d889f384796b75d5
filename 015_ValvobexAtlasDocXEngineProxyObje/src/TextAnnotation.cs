/*
 * Exposes each text annotation of a thermal image as a name/value pair for report fields.
 * CreateAll makes one proxy per entry of the image's TextAnnotations, in the order that collection
 * enumerates. It takes each entry's key as Name and its value as Value. The lowercase properties
 * are hidden aliases, and num reads and writes Value as an invariant-culture number.
 */
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.HelperClasses;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects {
    public class TextAnnotation : CachedLabelsProxyObject, INameAsLabel, IWithTextIndex {
        private BaseProxyObject o;

        public TextAnnotation() {
        }

        internal TextAnnotation(BaseProxyObject o) {
            this.o = o;
        }

        /// <summary>
        /// Returns an empty list when the image has no annotations; entries are copied as they are,
        /// with no filtering or merging.
        /// </summary>
        internal static List<TextAnnotation> CreateAll(BaseProxyObject o, Image.ThermalImageFile ir) {
            var ret = new List<TextAnnotation>();
            foreach (var v in ir.TextAnnotations) {
                var n = new TextAnnotation(o) {
                    Name = v.Key,
                    Value = v.Value
                };
                ret.Add(n);
            }
            return ret;
        }
        /// <summary>
        /// Gets Name of the field in the image
        /// </summary>
        [LocalizedLabel("Fields_TextAnnotations_Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets The value associated with the field in the image
        /// </summary>
        [LocalizedLabel("Fields_TextAnnotations_Value")]
        public string Value { get; set; }

        [Fwr]
        [LocalizedLabel("Fields_TextAnnotations_Name")]
        [Newtonsoft.Json.JsonIgnore]
        public string name {
            get { return Name; }
            set { Name = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_TextAnnotations_ValueAsNumber")]
        public double num {
            get {
                double ret = 0;
                // NumberStyles.Any with the invariant culture accepts a comma as a thousands
                // separator, so "1,234.5" reads as 1234.5. Text that does not parse yields 0,
                // which cannot be told apart from a genuine zero.
                double.TryParse(Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ret);
                return ret;
            }
            // Writes with the invariant culture, the same culture the getter parses with.
            set {Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        [Newtonsoft.Json.JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_TextAnnotations_ValueAsText")]
        public string val {
            get { return Value;}
            set { Value = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        [HideInEditor]
        public string TextIndex {
            get {
                return TextIndexHelpers.GetTextIndex(Name);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        [HideInEditor]
        public string TitleIndex {
            get {
                return TextIndexHelpers.ToTitleIndex(Name);
            }
        }
    }
}
