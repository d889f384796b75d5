using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    /// <summary>
    /// Represents self-defining Microsoft Word ContentControls and <b>Bookmarks</b> that are considered to be "fields".
    /// </summary>
    public abstract class Field : ObjectRelatedToOther
    {
        private Field parent;                   //For GroupField, indicates a Field member
        private List<Field> children;           //For GroupField

        /// <summary>
        /// Gets or sets the parent (e.g. GroupField owns member field instances).
        /// </summary>
        public Field Parent
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Gets the children (e.g. for GroupField).
        /// </summary>
        public List<Field> Children
        {
            get
            {
                // Created on first access. Adding a child does not set the child's Parent.
                return children ?? (children = new List<Field>());
            }
        }

        /// <summary>
        /// Gets or sets the (display) title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the content (e.g. Formula, default image).
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the additional settings to use.
        /// </summary>
        public FieldSettings Setting { get; set; }
    }

    /// <summary>
    /// Helper abstract class for image fields
    /// </summary>
    public abstract class ImageField : Field
    {
        public int PhysicalImageWidth { get; set; }

        public int PhysicalImageHeight { get; set; }
    }
}
