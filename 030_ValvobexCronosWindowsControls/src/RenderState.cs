/*
 * String constants naming two state groups and five states, kept in one place so every user spells
 * them the same way.
 */
namespace Valvobex.Cronos.Windows.Controls
{
    internal class StateGroups
    {
        internal const string SelectionStates = "SelectionStates";
        internal const string MouseStates = "MouseStates";
    }

    internal class States
    {
        internal const string Normal        = "Normal";
        internal const string MouseOver     = "MouseOver";
        internal const string Selected      = "Selected";
        internal const string UnSelected    = "UnSelected";
        internal const string MouseCaptured = "MouseCaptured";
    }
}
