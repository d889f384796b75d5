using System;

namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Event arguments that can contain a reference
    /// to the isotherm that is affected by an event.
    /// </summary>
    public class IsothermEventArgs : EventArgs 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermEventArgs"/> class.
        /// </summary>
        /// <param name="isotherm">
        /// Isotherm reference.
        /// </param>
        public IsothermEventArgs(Isotherm isotherm)
        {
            Isotherm = isotherm;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermEventArgs"/> class.
        /// </summary>
        private IsothermEventArgs()
        {
            // Used only for the shared Empty instance, whose Isotherm stays null. The Empty field
            // hides EventArgs.Empty, so callers get the derived type.
            Isotherm = null;
        }

        /// <summary>
        /// An empty event args reference object.
        /// </summary>
        public static readonly new IsothermEventArgs Empty = new IsothermEventArgs();

        /// <summary>
        /// Gets reference to the isotherm that was
        /// affected by the event.
        /// </summary>
        public Isotherm Isotherm { get; private set; }
    }
}
