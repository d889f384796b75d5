using System;
using Valvobex.Cronos.Metadata;

namespace Valvobex.Cronos.IR.Formats
{
    ///// <summary>
    ///// Information about an external sensor value.
    ///// </summary>
    public interface IExternalSensorValue
    {
        ///// <summary>
        ///// Gets the precision.
        ///// </summary>
        ///// <value>Precision.</value>
        ushort Precision { get; }

        ///// <summary>
        ///// Gets a value indicating whether the values is differential.
        ///// </summary>
        ///// <value>IsDifferential.</value>
        bool IsDifferential { get; }

        ///// <summary>
        ///// Gets a value indicating whether this instance is valid.
        ///// </summary>
        ///// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        bool IsValid { get; }

        ///// <summary>
        ///// Gets the quantity.
        ///// </summary>
        ///// <value>The quantity.</value>
        ExternalSensorQuantity Quantity { get; }

        ///// <summary>
        ///// Gets the auxiliary.
        ///// </summary>
        ///// <value>The auxiliary.</value>
        ExternalSensorAuxiliary Auxiliary { get; }

        ///// <summary>
        ///// Gets the type.
        ///// </summary>
        ///// <value>The type.</value>
        ExternalSensorValueType Type { get; }

        ///// <summary>
        ///// Gets the measurement info.
        ///// </summary>
        ///// <value>MeasurementInfo</value>
        ExternalSensorMeasurementInfo MeasurementInfo { get; }

        ///// <summary>
        ///// Gets the unit.
        ///// </summary>
        ///// <value>The unit.</value>
        string Unit { get; }

        ///// <summary>
        ///// Gets the value.
        ///// </summary>
        ///// <value>Value.</value>
        object Value { get; }
    }
    ///// <summary>
    ///// Extra information that a sensor has given.
    ///// </summary>
    public interface IExternalSensor
    {
        ///// <summary>
        ///// Gets the label.
        ///// </summary>
        ///// <value>The label.</value>
        string Label { get; }

        ///// <summary>
        ///// Gets the time.
        ///// </summary>
        ///// <value>The time.</value>
        TimeSpan Time { get; }

        ///// <summary>
        ///// Gets the name.
        ///// </summary>
        ///// <value>The name.</value>
        string Name { get; }

        ///// <summary>
        ///// Gets the state.
        ///// </summary>
        ///// <value>The state.</value>
        ExternalSensorGeneralState State { get; }

        ///// <summary>
        ///// Gets the id.
        ///// </summary>
        ///// <value>The id.</value>
        ulong Id { get; }

        ///// <summary>
        ///// Gets the loop counter.
        ///// </summary>
        ///// <value>The loop counter.</value>
        ulong LoopCounter { get; }

        ///// <summary>
        ///// <para>Dependant of "Index".</para>
        ///// <para>Says how many values are available to the current external sensor "Value".</para></summary>
        ///// <value>The count.</value>
        int Count { get; }

        ///// <summary>
        ///// Gets or sets the index.
        ///// Explains what entry is been used as "the" value..
        ///// </summary>
        ///// <value ></value>
        int Index { get; set; }

        ///// <summary>
        ///// Retrieve the meta value.
        ///// </summary>
        ///// <value >The meta value.</value>
        IExternalSensorValue Value { get; }

        ///// <summary>
        ///// Gets or sets the output unit.
        ///// </summary>
        ///// <value>The output unit.</value>
        OutputUnit OutputUnit { get; set; }
    }
}
