/*
 * Wraps a Word bookmark as a document element; Object and Specific hold the same bookmark.
 */
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public class WordBookmarkDocElement : WordDocElement
    {
        #region Properties

        public Bookmark Specific { get; set; }

        #endregion

        #region  Constructors,Destructors,and Finalizers

        public WordBookmarkDocElement(Bookmark bookmark)
        {
            Object = Specific = bookmark;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns an array of numberOfTimes new bookmarks, each requested under this bookmark's
        /// name plus Copy; zero gives an empty array.
        /// </summary>
        public override object Clone(int numberOfTimes = 1)
        {
            object[] newBookmarks = new object[numberOfTimes];
            for (var i = 0; i < numberOfTimes; i++)
            {
                var newBookmark = Specific.Copy(Specific.Name + "Copy");
                newBookmarks[i] = newBookmark;
            }
            return newBookmarks;
        }

        #endregion
    }
}
