namespace Valvobex.Cronos.Net.Communication {
    /// <summary>
    /// Defines the mode for focus
    /// </summary>
    public enum FOCUSMODE {
        /// <summary>
        /// Stop is a focus mode value alongside the two directions Far and Near.
        /// </summary>
        Far = 0,
        Near = 1,
        Stop = 2,
    }
}
