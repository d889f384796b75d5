namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// A Word document variable (name and text value) as the editor keeps it. The first value set is
    /// the original one; IsModified tells whether the value differs from it since.
    /// </summary>
    public class DocumentVariable
    {
        private string value;
        private string originalValue;
        private bool isValueSet;

        public string Name { get; set; }

        public string Value
        {
            get { return value; }
            set
            {
                if (!isValueSet)
                {
                    originalValue = value;
                    isValueSet = true;
                }
                this.value = value;
            }
        }

        public bool IsModified
        {
            get { return isValueSet && value != originalValue; }
        }
    }
}
