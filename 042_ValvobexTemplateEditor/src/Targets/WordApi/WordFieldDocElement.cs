/*
 * Wraps a Word field as a document element; Object and Specific refer to the same Field, and no
 * behavior is added.
 */
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public class WordFieldDocElement : WordDocElement
    {
        #region Properties

        public Field Specific { get; set; }

        #endregion

        #region  Constructors,Destructors,and Finalizers

        public WordFieldDocElement(Field field)
        {
            Object = Specific = field;
        }

        #endregion
    }
}
