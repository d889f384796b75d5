namespace Valvobex.Cronos.IR
{
    /// <summary>
    /// Default value is Invalid, so an unset state never reads as Ok.
    /// </summary>
    public enum IRValueState
    {
        Invalid,
        None,
        Ok,
        Overflow,
        Underflow,
        Warning,
        // Names used by callers in other parts.
        PartialValid,
        ParameterError,
        OK = Ok,
        Valid = Ok,
    }
}
