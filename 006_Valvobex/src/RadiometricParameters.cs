public partial class RadiometricParameters : Valvobex.Cronos.IR.Formats.IRadiometricData
{
    /// <summary>
    /// Plain stored value backed by scaleValue; no range checks apply.
    /// </summary>
    public virtual double Reflected
    {
get
{
return scaleValue;
}
set
{
scaleValue = value;
}
      }
    public virtual bool IsMarshaled
    {
get
{
return enabledFlag;
}
set
{
enabledFlag = value;
}
      }
}
