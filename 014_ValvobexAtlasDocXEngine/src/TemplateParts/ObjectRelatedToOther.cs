using System;
using System.Linq;
using System.Text;

namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    /// <summary>
    /// Represents an object that may be related to some other object.
    /// </summary>
    public abstract class ObjectRelatedToOther
    {
        //Put here because ObjectRelatedToOther is the lowest visible class (needed by all Field impls, including DCField => Targets level)
        public const string ValvobexFieldIdentifier = "VALVOBEX";

        private string wordId;
        private string refId;

        /// <summary>
        /// Parsed from WordId on every read. It is empty when WordId is not a valid field
        /// identifier.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return ExtractUniqueId(WordId);
            }
        }

        /// <summary>
        /// Gets or sets the Word "bookmark" (or named content control).
        /// </summary>
        public string WordId
        {
            get
            {
                return wordId;
            }

            set
            {
                wordId = value;
            }
        }

        /// <summary>
        /// Gets or sets the value used for reference purposes.
        /// </summary>
        public string RefId
        {
            get
            {
                return refId;
            }
            set
            {
                refId = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of this Object (e.g. Temperature).
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the reference object's type (e.g. Temperature).
        /// </summary>
        public string RelatedObjectType { get; set; }

        /// <summary>
        /// Gets or sets the reference object's unique identifier.
        /// </summary>
        public string RelatedObjectIdentifier { get; set; }

        /// <summary>
        /// Returns the reference Object summary (RelatedObjectType + RelatedObjectIdentifier).
        /// </summary>
        /// <returns></returns>
        public string GetRelatedObjectSummary()
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(RelatedObjectType))
            {
                sb.Append(RelatedObjectType);
            }

            if (!string.IsNullOrWhiteSpace(RelatedObjectIdentifier))
            {
                sb.Append(RelatedObjectIdentifier);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the Object summary (ObjectType + UniqueId).
        /// </summary>
        /// <returns></returns>
        public string GetObjectSummary()
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(ObjectType))
            {
                sb.Append(ObjectType);
            }

            if (!string.IsNullOrWhiteSpace(UniqueId))
            {
                sb.Append(UniqueId);
            }

            return sb.ToString();
        }

        /// <summary>
        /// For derived types that require additional initialization.
        /// </summary>
        /// <param name="objTypeSplit">Word ID split by the first '|' (if one was found) - element 0 is ObjectType, element 1 (if applicable) is optional parameter).</param>
        public virtual void InitObjectType(string[] objTypeSplit)
        {
            // Null or empty input leaves ObjectType unchanged.
            if (objTypeSplit == null || objTypeSplit.Length < 1)
            {
                return;
            }
            ObjectType = objTypeSplit[0];
        }

        /// <summary>
        /// For derived types that require pulling additional initialization data from the Word ID.
        /// </summary>
        /// <param name="objSplit">Word ID (split ) representing various bits of information relating to the associated object (e.g. Temperature, related to this instance). Element 0 is ObjBase.WordId (until split), element 1 is ObjBase.ObjectType (and possibly optional parameter), element 2 is ObjBase.UniqueId)</param>
        public virtual void InitObjectAdditional(string[] objSplit)
        {
        }

        /// <summary>
        /// Splits a Word ID if valid.
        /// </summary>
        /// <param name="wordId">Word ID to validate and split.</param>
        /// <returns>Split Word ID. Returns <c>null</c> if invalid.</returns>
        internal static string[] SplitWordIdIfValid(string wordId)
        {
            // Returns null for blank IDs, for IDs not starting with the exact upper-case prefix,
            // and for IDs with fewer than three underscore-separated parts.
            if (string.IsNullOrWhiteSpace(wordId))
            {
                return null;
            }

            if (!wordId.StartsWith(ValvobexFieldIdentifier))
            {
                return null;
            }

            string scriptSnippet = null;

            // A script body may contain underscores, so it is swapped for a placeholder before
            // splitting and restored afterwards. For example, VALVOBEX_A_u1_B_r1_SCRIPT{x_y}
            // yields VALVOBEX, A, u1, B, r1 and SCRIPT{x_y}, keeping x_y in one piece.
            int sPos = wordId.IndexOf("SCRIPT");
            if (sPos > -1)
            {
                bool found = false;
                int openCount = 0;
                int openBrace = -1;
                int closeBrace = -1;
                // Scans from just after the start of SCRIPT to the first '{' and follows nesting
                // until the braces balance. openBrace and closeBrace end up as the positions of the outer
                // braces.
                for (int i = sPos + 1; i < wordId.Length; i++)
                {
                    if (wordId[i] == '{')
                    {
                        if (found == false)
                        {
                            found = true;
                            openBrace = i;
                        }
                        openCount++;
                    }
                    else if (wordId[i] == '}')
                    {
                        openCount--;
                        if (openCount == 0)
                        {
                            closeBrace = i;
                        }
                    }

                    if (found && openCount == 0)
                    {
                        break;
                    }
                }

                // Empty braces or unbalanced braces leave the ID unchanged. Replace substitutes
                // every occurrence of the script text, not only the one inside the braces.
                if (openBrace > -1 && closeBrace > openBrace + 1)
                {
                    scriptSnippet = wordId.Substring(openBrace + 1, closeBrace - openBrace - 1);
                    wordId = wordId.Replace(scriptSnippet, "!#SCRIPT#!");
                }
            }

            //VALVOBEX_XXX_XXX(_optional|PARAMS|)_UniqueID_ObjectType_ReferenceFieldWordId_ReferenceObjectUniqueId_DCFieldUniqueId
            // (0)  (1)   (2)   (3)                    (4)           (5)
            string[] split = wordId.Split('_');

            //Needs to have at least VALVOBEX_TYPE_UNIQUE ID
            if (split.Length < 3)
            {
                return null;
            }

            // The prefix was already checked case-sensitively. This check on the first part also
            // rejects IDs such as VALVOBEXX_..., where more text follows the prefix before the
            // first underscore.
            if (!string.Equals(split.First(), ValvobexFieldIdentifier, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            // The script is restored only into part 5, and only when there are at least six parts.
            // Otherwise the placeholder stays in the returned parts.
            if (sPos > -1 && split.Length >= 6)
            {
                split[5] = split[5].Replace("!#SCRIPT#!", scriptSnippet);
            }

            return split;
        }

        /// <summary>
        /// Extracts the unique identifier from the word Word ID.
        /// </summary>
        /// <param name="wordId">Word ID to use for extraction.</param>
        /// <returns>Unique identifier component. May return <see cref="string.Empty"/> if not found.</returns>
        public static string ExtractUniqueId(string wordId)
        {
            string[] split = SplitWordIdIfValid(wordId);
            if (split == null)
            {
                return string.Empty;
            }

            // Part 2 is the unique ID, and the validation above guarantees that it exists.
            return split.ElementAt(2);
        }

        /// <summary>
        /// Extracts the object type from the word Word ID.
        /// </summary>
        /// <param name="wordId">Word ID to use for extraction.</param>
        /// <returns>Unique identifier component. May return <see cref="string.Empty"/> if not found.</returns>
        public static string ExtractObjectType(string wordId)
        {
            string[] split = SplitWordIdIfValid(wordId);
            if (split == null)
            {
                return string.Empty;
            }

            // Part 1 may still carry '|' parameters and is returned unsplit.
            return split.ElementAt(1);
        }
    }
}
