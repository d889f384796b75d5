using System;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Assigns a default identifier string as the user-friendly, readable id of a class member
    /// that might be referenced from data-driven classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LabelAttribute : Attribute
    {
        /// <summary>
        /// Holds plain text, used as given. DefaultLabel and SingularLabel both return
        /// _defaultLabel, so the two always agree. The parameterless constructor leaves both fields
        /// null.
        /// </summary>
        private string _defaultLabel;
        private string _pluralLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelAttribute"/> class.
        /// </summary>
        public LabelAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelAttribute"/> class with the label.
        /// </summary>
        /// <param name="defaultLabel">
        /// The default singular label for this class or property.
        /// </param>
        public LabelAttribute(string defaultLabel)
        {
            _defaultLabel = defaultLabel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelAttribute"/> class with the label.
        /// </summary>
        /// <param name="singularLabel">
        /// The default singular label for this class or property.
        /// </param>
        /// <param name="pluralLabel">
        /// The pluralized label for this class or property.
        /// </param>
        public LabelAttribute(string singularLabel, string pluralLabel)
        {
            _defaultLabel = singularLabel;
            _pluralLabel = pluralLabel;
        }

        /// <summary>
        /// Gets the singular label passed in the constructor
        /// </summary>
        public virtual string DefaultLabel
        {
            get
            {
                return _defaultLabel;
            }
        }

        /// <summary>
        /// Gets the singular label passed in the constructor
        /// </summary>
        public virtual string SingularLabel
        {
            get
            {
                return _defaultLabel;
            }
        }

        /// <summary>
        /// Gets the pluralized version of the label passed in the constructor.
        /// </summary>
        public virtual string PluralLabel
        {
            get
            {
                return _pluralLabel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this label has a default value to use.
        /// </summary>
        public virtual bool HasSingularLabel
        {
            get
            {
                // Whitespace-only counts as absent, so a label of " " reports false here even
                // though DefaultLabel still returns it.
                return !string.IsNullOrWhiteSpace(_defaultLabel);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this label has plural value to use.
        /// </summary>
        public virtual bool HasPluralLabel
        {
            get
            {
                // The plural stays null after the one-argument or parameterless constructor, so
                // this is false there.
                return !string.IsNullOrWhiteSpace(_pluralLabel);
            }
        }
    }
}
