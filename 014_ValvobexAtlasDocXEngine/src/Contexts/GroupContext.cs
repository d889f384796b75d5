using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    /// <summary>
    /// Group context
    /// </summary>
    public class GroupContext
    {
        public GroupContext()
        {

        }

        /// <summary>
        /// Gets or sets the template group.
        /// </summary>
        public FieldGroup TemplateGroup { get; set; }

        /// <summary>
        /// Gets or sets the group number (index).
        /// </summary>
        public int GroupNumber { get; set; }

        #region Proxy
        /// <summary>
        /// Cached type of contextObject. It is reset whenever a different object is assigned to
        /// Proxy, and filled on demand by GetContextObjectType.
        /// </summary>
        private object contextObject;
        private Type contextObjectType;

        /// <summary>
        /// Gets or sete the proxy for the various image types.
        /// </summary>
        public object Proxy
        {
            get
            {
                return contextObject;
            }
            private set
            {
                // Assigning the same reference again keeps the cached type. Any other value,
                // including null, clears it.
                if (contextObject == value)
                {
                    return;
                }

                contextObject = value;
                contextObjectType = null;
            }
        }

        /// <summary>
        /// Gets the context object.
        /// </summary>
        /// <returns>The context object.</returns>
        public object GetContextObject()
        {
            return contextObject;
        }

        /// <summary>
        /// Gets the context object's type.
        /// </summary>
        /// <returns>The context object's type type.</returns>
        public Type GetContextObjectType()
        {
            // Computed at most once per assigned object, and stays null while no object is
            // assigned.
            if (contextObjectType == null && contextObject != null)
            {
                contextObjectType = contextObject.GetType();
            }

            return contextObjectType;
        }

        /// <summary>
        /// Fills the context with a proxy.
        /// </summary>
        /// <param name="proxy">Proxy object to use. May be <c>null</c>.</param>
        /// <returns>Returns itself (fluent support).</returns>
        public GroupContext Fill(object proxy)
        {
            Proxy = proxy;
            return this;
        }

        /// <summary>
        /// Fills the context with an image group.
        /// </summary>
        /// <param name="group">Group to use. May be <c>null</c>.</param>
        /// <returns>Returns itself (fluent support).</returns>
        public GroupContext Fill(GroupState group)
        {
            ImageGroup = group;
            if (group == null)
            {
                return this;
            }

            ImageState ir;
            // The IR image is used when there is no template group or when the template has an IR
            // field. An IR match replaces any proxy already set; otherwise an earlier proxy stays
            // in place.
            if (TemplateGroup == null || (TemplateGroup != null && TemplateGroup.IRField != null))
            {
                //Grab IR
                ir = group.Images.Where(x => x.ImageType == "IR").FirstOrDefault();
                if (ir != null && ir.Proxy != null)
                {
                    Proxy = ir.Proxy.Thermal;
                }
            }

            // Visible and profile images are only a fallback. They are consulted only when no
            // proxy is set yet, and only when there is no template group or it has DC fields. A
            // photo is preferred over a profile.
            if (Proxy == null)
            {
                //Grab visible
                if (TemplateGroup == null || (TemplateGroup != null && TemplateGroup.DCFields.Any()))
                {
                    ImageState photo = group.Images.Where(x => x.ImageType == "PHOTO").FirstOrDefault();
                    if (photo != null && photo.Proxy != null)
                    {
                        Proxy = photo.Proxy.Photo;
                    }

                    if (Proxy == null)
                    {
                        ImageState profile = group.Images.Where(x => x.ImageType == "PROFILE").FirstOrDefault();
                        if (profile != null && profile.Proxy != null)
                        {
                            Proxy = profile.Proxy.Profile;
                        }
                    }
                }
            }

            // A proxy that carries an image number receives the group's order, so numbering
            // follows group order.
            IWithImageNumber iwin = Proxy as IWithImageNumber;
            if (iwin != null)
            {
                iwin.ImageNumber = group.Order;
            }

            return this;
        }

        /// <summary>
        /// Gets or sets the group state.
        /// </summary>
        public GroupState ImageGroup { get; set; }

        /// <summary>
        /// Close the context group. Should disposed underlying proxy.
        /// </summary>
        public void Close()
        {
            // Only proxies implementing IDisposable are disposed, and the reference itself is
            // kept.
            if (Proxy != null)
            {
                IDisposable d = Proxy as IDisposable;
                if (d != null)
                {
                    d.Dispose();
                }
            }
        }
        #endregion

        private List<FieldContext> fieldContexts;

        /// <summary>
        /// Gets the field contexts.
        /// </summary>
        public List<FieldContext> FieldContexts
        {
            get
            {
                // Created on first access, so this never returns null.
                return fieldContexts ?? (fieldContexts = new List<FieldContext>());
            }
        }
    }
}
