/*
 * Computes the difference between two measurement values, each read through GetMeasurementValue
 * using its own delta type and value member. Reading Value runs Update, which writes into one
 * IRValue allocated in the constructor, so every read reflects the current operands. CheckForCycle
 * walks nested IDeltaT operands and throws when any of them refers back to this tracker.
 */
using System;
using Valvobex.Cronos.IR.Formats;

public partial class DeltaTracker : Valvobex.Cronos.IR.Formats.IDeltaT
{
    /// <summary>
    /// Both operands start as Transmission with LeftTarget and no measurement; a new Guid gives
    /// each tracker its own identity for UtilityCompareGuid.
    /// </summary>
    public DeltaTracker(Valvobex.Cronos.IR.Formats.IRadiometric radiometric)
    {
        this.radiometricSource = radiometric;
        this.valueType1 = ValueMember.Transmission;
        this.deltaType1 = DeltaType.LeftTarget;
        this.measurement1Field = null;
        this.valueType2 = ValueMember.Transmission;
        this.deltaType2 = DeltaType.LeftTarget;
        this.measurement2Field = null;
        this.identifierValue = Guid.NewGuid();
        this.isDirty = true;
        this.resultValue = new Valvobex.Cronos.IR.IRValue();
    }
    
    #region IDeltaT Members

    public virtual Valvobex.Cronos.IR.Formats.IMeasurement Measurement1
    {
get
{
return measurement1Field;
}
      }
    public virtual Valvobex.Cronos.IR.Formats.IMeasurement Measurement2
    {
get
{
return measurement2Field;
}
      }
    public virtual Valvobex.Cronos.IR.IRValue Value
    {
get
{
// Recomputes on every read and returns the same resultValue instance, updated in place, so a
// caller that keeps it sees later changes.
Update();
return resultValue;
}
      }

    public virtual System.Guid UtilityCompareGuid
    {
get
{
return identifierValue;
}
set
{
identifierValue = value;
}
      }
    public virtual string Name
    {
get
{
return labelText;
}
set
{
labelText = value;
}
      }
    public virtual Valvobex.Cronos.IR.Formats.IRadiometric Radiometric { set { } }
    public virtual Valvobex.Cronos.IR.Formats.IRadiometricData RadiometricData {
      get { return null; }
      set { }
    }
    public virtual void SetRotateFlip(System.Drawing.Rectangle adjustedSourceRect, System.Nullable<Valvobex.Cronos.IR.RotateFlipType> rotateFlipType, Valvobex.Cronos.IR.MirrorMode mirrorMode) { }



    #endregion

    #region Protected, Internal and Private Methods

    public virtual void Update() {
      #region calculations

      Valvobex.Cronos.IR.IRValue value1, value2;

      value1= GetMeasurementValue(deltaType1, valueType1, measurement1Field);
      value2 = GetMeasurementValue(deltaType2, valueType2, measurement2Field);

      // A difference is produced only when both operands reach at least Maximum; for example, 30
      // and 25, both at Maximum, give 5 with state Maximum. Otherwise the state becomes
      // NotApplicable and Value keeps the previous difference.
      if (value1.State >= Valvobex.Cronos.IR.IRValueState.Maximum 
          && value2.State >= Valvobex.Cronos.IR.IRValueState.Maximum)
      {
        // Good.
        resultValue.State = value1.State;
        resultValue.Value = value1.Value - value2.Value;
        // Either operand above Maximum downgrades the result to Partial, even though the
        // subtraction has already run.
        if (value1.State > Valvobex.Cronos.IR.IRValueState.Maximum 
            || value2.State > Valvobex.Cronos.IR.IRValueState.Maximum) 
        {
          resultValue.State = Valvobex.Cronos.IR.IRValueState.Partial;
        }
      }
      else 
        resultValue.State = Valvobex.Cronos.IR.IRValueState.NotApplicable;

      #endregion
    }

    public virtual Valvobex.Cronos.IR.IRValue[] GetValues() { return null; }

    internal int DeltaTVersion
    {
get
{
return orderValue;
}
set
{
orderValue = value;
}
      }

    #endregion

    #region Members

    #region Private Members

    private void OnDirty() { isDirty = true; }

    private void CheckForCycle(Valvobex.Cronos.IR.Formats.IMeasurement measurement)
    {
      Valvobex.Cronos.IR.Formats.IDeltaT deltaT = null;

      // A null or non-delta measurement yields null here, which ends the recursion.
      deltaT = measurement as Valvobex.Cronos.IR.Formats.IDeltaT;
      if (deltaT != null)
      {
        if (deltaT.Measurement1 == this || deltaT.Measurement2 == this)
          throw new InvalidOperationException("recursive function not allowed");
        CheckForCycle(deltaT.Measurement1);
        CheckForCycle(deltaT.Measurement2);
      }
    }

    #endregion

    #endregion
}
