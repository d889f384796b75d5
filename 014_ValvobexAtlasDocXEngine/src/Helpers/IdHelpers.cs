using System;
using System.Linq;
using System.Text;
using Valvobex.Atlas.DocXEngine.Contexts;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Builds and parses Word IDs of the form VALVOBEX_type_uniqueId, optionally followed by the
    /// related type (part 3) and the related object ID (part 4). These helpers split on every
    /// underscore and do not protect script text the way SplitWordIdIfValid does.
    /// </summary>
    public static class IdHelpers
    {
        /// <summary>
        /// Creates Word ID (e.g. for <see cref="Valvobex.Atlas.DocXEngine.TemplateParts.Field"/>, the Word Body object...).
        /// </summary>
        /// <param name="fieldType">Type of field (object)</param>
        /// <param name="fieldUniqueId">Unique identifier (e.g. GUID). If <c>null</c> will default to <see cref="string.Empty"/></param>
        /// <returns>A Word "ready" ID. Should be checked against a Whitelist when data then comes from a customer-managed file (otherwise Word will refuse to recognize it).</returns>
        public static string CreateWordId(string fieldType, string fieldUniqueId = null)
        {
            // A null unique ID yields an ID ending in an underscore, for example VALVOBEX_IR_.
            if (fieldUniqueId == null)
            {
                fieldUniqueId = string.Empty;
            }

            return TemplateParts.Field.ValvobexFieldIdentifier + '_' + fieldType + '_' + fieldUniqueId;
        }

        /// <summary>
        /// Creates a new Word ID.
        /// </summary>
        /// <param name="oldId">Old ID to copy some pieces from.</param>
        /// <param name="fieldNewUniqueId">Unique "new" ID.</param>
        /// <param name="fieldRefObjUniqueId">Unique "reference" ID. May be <c>null</c> if not applicable.</param>
        /// <returns>A new Word ID. Returns <see cref="string.Empty"/> if a problem occurred.</returns>
        public static string CreateNewWordId(string oldId, string fieldNewUniqueId, string fieldRefObjUniqueId = null)
        {
            // Keeps every part except the unique ID (part 2). When a reference ID is given and the
            // ID has at least five parts, it also replaces the related object ID (part 4). For
            // example, VALVOBEX_IR_old_T_ref with n and r gives VALVOBEX_IR_n_T_r.
            string[] split = oldId.Split('_');
            if (split.Length < 3)
            {
                Maintenance.Log.Message(typeof(IdHelpers).Name + ": CreateNewWordId: Unable to parse Word ID: " + oldId);
                return string.Empty;
            }

            split[2] = fieldNewUniqueId;

            if (split.Length >= 5 && fieldRefObjUniqueId != null)
            {
                split[4] = fieldRefObjUniqueId;
            }

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                sb.Append(split[i]);

                if (i < split.Length - 1)   //Don't append '_' to tail end
                {
                    sb.Append('_');
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generate GUID that is suitable for Microsoft Word (i.e. remove dashed lines).
        /// </summary>
        /// <returns>A new unique identifier.</returns>
        public static string GenerateNewGuid()
        {
            Guid guid = Guid.NewGuid();
            // Dropping the dashes leaves the 32 hexadecimal digits of the GUID.
            return new string(guid.ToString().Where(x => char.IsLetterOrDigit(x)).ToArray());
        }

        /// <summary>
        /// Generate a new "reference" unique identifier. Suitable for eg. <see cref="BaseContext.CreateBookmark"/>. Intended to be appended to to a existing Word ID.
        /// </summary>
        /// <returns>A new unique identifier.</returns>
        public static string GenerateNewReferenceId()
        {
            //Unfortunately Words doesn't allow us to easily mark "End", or use multiple "Begin"s without Word inserting an "End" :(
            //So use generated GUID marker.
            // => VALVOBEX_GUID_91781f4c56124c249e535516daf29734

            string guid = GenerateNewGuid();

            // The reference ID is VALVOBEX_GUID_ followed by those 32 characters.
            string newKey = TemplateParts.Field.ValvobexFieldIdentifier + '_' + "GUID" + '_' + guid;

            return newKey;
        }

        /// <summary>
        /// Tests whether an identifier is a "reference" identifier.
        /// </summary>
        /// <param name="id">Identifier to test.</param>
        /// <returns><c>true</c> if a "reference" ID.</returns>
        internal static bool IsReferenceId(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return false;
            }

            //    Text_Length          '_'   GUID_Length
            int minLength = TemplateParts.Field.ValvobexFieldIdentifier.Length + "GUID".Length + 32 + 2;
            if (id.Length < minLength)
            {
                return false;   //Too short
            }

            // Extra underscore parts after the GUID are allowed, since only the first three parts
            // are checked. The GUID part must be exactly 32 letters or digits.
            string[] parts = id.Split('_');
            if (parts.Length < 3)
            {
                return false;   //At least "Text_Reference_SomeGuid.ext"
            }

            if (!string.Equals(parts[0], TemplateParts.Field.ValvobexFieldIdentifier) ||
                !string.Equals(parts[1], "GUID") ||
                parts[2].Length != 32 ||
                !parts[2].All(x => char.IsLetterOrDigit(x)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the reference object unique identifier (e.g. printing <see cref="ImageContext"/> for the related image state).
        /// </summary>
        /// <param name="wordId">Word ID to use for discovery. This needs to have the correct format that includes the reference field.</param>
        /// <returns>Returns reference object unique identifier if available. Otherwise <see cref="string.Empty"/>.</returns>
        public static string FindRelatedObjectUniqueId(this string wordId)
        {
            string[] parts = wordId.Split(new char[] { '_' });
            // IDs with fewer than five parts carry no reference.
            if (parts.Length < 5)
            {
                return string.Empty;    //"Old" Word ID format (i.e. non-references)
            }

            return parts[4];
        }

        /// <summary>
        /// Tries to find the object type.
        /// </summary>
        /// <param name="wordId">Word ID to use for discovery.</param>
        /// <returns>Returns object type if available. Otherwise <see cref="string.Empty"/>.</returns>
        public static string FindObjectType(this string wordId)
        {
            string[] parts = wordId.Split(new char[] { '_' });
            if (parts.Length < 2)
            {
                return string.Empty;
            }

            // Strips any '|' parameters from the type part.
            string[] split = parts[1].Split(new char[] { '|' });

            return split.FirstOrDefault();
        }

        /// <summary>
        /// Tries to find the reference object type.
        /// </summary>
        /// <param name="wordId">Word ID to use for discovery.</param>
        /// <returns>Returns object type if available. Otherwise <see cref="string.Empty"/>.</returns>
        public static string FindRelatedObjectType(this string wordId)
        {
            string[] parts = wordId.Split(new char[] { '_' });
            if (parts.Length < 4)
            {
                return string.Empty;
            }

            return parts[3];
        }

        /// <summary>
        /// Finds the object unique identifier (e.g. printing <see cref="ImageContext"/> for the related image state).
        /// </summary>
        /// <param name="wordId">Word ID to use for discovery. This needs to have the correct format that includes the reference field.</param>
        /// <returns>Returns object unique identifier if available. Otherwise <see cref="string.Empty"/>.</returns>
        public static string FindObjectUniqueId(this string wordId)
        {
            string[] parts = wordId.Split(new char[] { '_' });
            if (parts.Length < 3)
            {
                return string.Empty;
            }

            return parts[2];
        }

        /// <summary>
        /// Finds the reference object unique identifier (e.g. printing <see cref="ImageContext"/> for the related image state).
        /// </summary>
        /// <param name="ctx">Field context used to discover unique identifier.</param>
        /// <returns>Returns reference object unique identifier if available. Otherwise <see cref="string.Empty"/>.</returns>
        internal static string FindRelatedObjectUniqueId(FieldContext ctx)
        {
            GrouppedFieldContext fc = ctx as GrouppedFieldContext;
            if (fc != null)
            {
                // The new unique ID of the IR field wins over that of the PHOTO field. Contexts
                // that are not in a group yield an empty string.
                FieldContext imageCtx = fc.GroupContext.FieldContexts.Where(x => x.TemplateField.ObjectType == "IR").FirstOrDefault();
                if (imageCtx == null)
                {
                    imageCtx = fc.GroupContext.FieldContexts.Where(x => x.TemplateField.ObjectType == "PHOTO").FirstOrDefault();
                    if (imageCtx == null)
                    {
                        Maintenance.Log.Message(typeof(IdHelpers).Name + ": FindRelatedObjectReferenceId: Failed to obtain related object unique identifier");
                        return string.Empty;
                    }
                    else
                    {
                        return imageCtx.NewUniqueId;
                    }
                }
                else
                {
                    return imageCtx.NewUniqueId;
                }
            }

            return string.Empty;
        }
    }
}
