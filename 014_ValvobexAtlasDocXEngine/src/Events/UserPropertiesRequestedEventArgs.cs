/*
 * Carries property and field lists for an event; only UserProperties is created by the
 * constructor, so TemplateProperties and WordFields stay null until someone assigns them.
 */
using System;
using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.TemplateParts;

namespace Valvobex.Atlas.DocXEngine.Events
{
    public class UserPropertiesRequestedEventArgs : EventArgs
    {

        public UserPropertiesRequestedEventArgs()
        {
            UserProperties = new List<UserProperty>();
        }
        public List<UserProperty> UserProperties { get; set; }
        public List<UserProperty> TemplateProperties { get; set; }
        public List<WordField> WordFields { get; set; }


    }
}
