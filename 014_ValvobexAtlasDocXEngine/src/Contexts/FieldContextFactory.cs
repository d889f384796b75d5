/*
 * Builds the runtime context for a template field by picking a context class from the field's
 * concrete type. It then links the context to an optional group, sets its field, initializes it
 * and registers it with that group. Image fields also take a unique id from the group's images,
 * matched by position.
 */
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
	public class FieldContextFactory
	{
		public static FieldContext Create(Field field, GroupContext groupContext = null)
		{
			FieldContext context = null;
			if (field is TextField)
			{
				context = new TextFieldContext ();
			}
			else if (field is ProfileField)
			{
				context = new ProfileFieldContext ();
			}
			else if (field is ImageField)
			{
				var imageField = (ImageField)field;
				context = new ImageFieldContext ();
				// The field's position among same-ObjectType image fields in the template group
				// selects the image at that position among the group's images of that type. For
				// example, the second such field (index 1) takes the second matching image.
				// IndexOf gives -1 for a field not in the group, and ElementAtOrDefault returns
				// null for -1 or for too few images, so no id is set.
				if (groupContext != null && groupContext.ImageGroup != null)
				{
					// find unique index for image
					var sameTypeFields = groupContext.TemplateGroup
						.GetAllFields ()
						.OfType<ImageField> ()
						.Where (x => x.ObjectType == imageField.ObjectType)
						.ToList ();
					var index = sameTypeFields.IndexOf (imageField);
					var sameTypeImages = groupContext.ImageGroup.Images.Where (x => x.ImageType == imageField.ObjectType).ToList ();
					var image = sameTypeImages.ElementAtOrDefault (index);
					if (image != null)
					{
						((ImageFieldContext)context).NewUniqueId = image.Id;
					}
				}
			}
			else if (field is SummaryField)
			{
				context = new SummaryFieldContext ();
			}
			else if (field is TableField)
			{
				context = new TableFieldContext ();
			}
			else
			{
				// Unrecognized field types get no context and nothing is added to the group.
				return null;
			}

			var grouppedFieldContext = context as GrouppedFieldContext;
			if (grouppedFieldContext != null)
			{
				grouppedFieldContext.GroupContext = groupContext;
			}

			// The template field is assigned before Initialize, so initialization can read it.
			context.TemplateField = field;
			context.Initialize ();
			if (groupContext != null)
			{
				groupContext.FieldContexts.Add (context);
			}
			return context;
		}		
	}
}
