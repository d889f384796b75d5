using System;

namespace Valvobex.Template.Editor.ControlFlow
{
    /// <summary>
    /// The steps of the add-in's start; the start is over once all three have happened.
    /// </summary>
    [Flags]
    public enum StartStates
    {
        None = 0,
        RibbonLoaded = 1,
        AddInStarted = 2,
        WindowActivated = 4
    }
}
