/*
 * Holds one external sensor measurement as a plain data object. The constructor fixes only the id
 * and channel name, and the other values, such as timestamp, channel id, raw value, linearization
 * flag, measurement time and payload, are assigned afterwards through property setters. No
 * property derives, converts or validates anything, and each getter returns its backing field
 * unchanged.
 */
using System;

using Valvobex.Cronos.Metadata;

/// <summary>
/// Defines a single external sensor measurement.
/// </summary>
public class ExternalSensorInfo
{
    private int _id;
    private string _channelName;
    private ExternalSensorGeneralState _generalState;
    private ExternalSensorQuantity _quantity;
    private ExternalSensorAuxiliary _auxiliary;
    private ExternalSensorMeasurementInfo _measurementInfo;
    private ExternalSensorValueType _valueType;
    private string _unitSymbol;
    private ulong _extSensorTimestamp;
    private uint _channelSequerialNo;
    private uint _frameSequentialNo;
    private uint _sensorChannelId;
    private ushort _rawValue;
    private bool _isLinearlized;
    private bool _isOutOfRange;
    private byte[] _payloadData;
    private TimeSpan _measurementTime;

    /// <summary>
    /// Only the id and channel name are set here, and every other field keeps its default value
    /// until a setter runs.
    /// </summary>
    public ExternalSensorInfo(int id, string channelName)
    {
        _id = id;
        _channelName = channelName;
    }

    #region F_ExternalSensorChannelName
    public string ChannelName
    {
        get { return _channelName; }
        set { _channelName = value; }
    }

    public ExternalSensorGeneralState GeneralState
    {
        set { _generalState = value; }
    }

    public ExternalSensorQuantity Quantity
    {
        set { _quantity = value; }
    }

    public ExternalSensorAuxiliary Auxiliary
    {
        set { _auxiliary = value; }
    }

    public ExternalSensorValueType ValueType
    {
        set { _valueType = value; }
    }

    public ExternalSensorMeasurementInfo MeasurementInfo
    {
        set { _measurementInfo = value; }
    }

    /// <summary>
    /// Timestamp is a raw unsigned count kept apart from MeasurementTime, so setting one leaves the
    /// other unchanged.
    /// </summary>
    public ulong Timestamp
    { 
        get { return _extSensorTimestamp; }
        set { _extSensorTimestamp = value; }
    }
    #endregion

    public uint ChannelId
    {
        get { return _sensorChannelId; }
        set { _sensorChannelId = value; }
    }

    #region F_ExternalSensorRawValue
    /// <summary>
    /// The raw reading is a 16-bit unsigned value from 0 to 65535, stored without scaling.
    /// </summary>
    public ushort RawValue
    { 
        get { return _rawValue; }
        set { _rawValue = value; }
    }
    #endregion

    #region F_ExternalSensorIsLinearized
    public bool IsLinearized
    {
        get { return _isLinearlized; }
        set { _isLinearlized = value; }
    }
    #endregion

    /// <summary>
    /// Id can be replaced after construction, so it need not match the constructor argument.
    /// </summary>
    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    #region F_ExternalSensorMeasurementTime
    public TimeSpan MeasurementTime
    {
        get { return _measurementTime; }
        set { _measurementTime = value; }
    }
    #endregion

    #region F_ExternalSensorPayload
    /// <summary>
    /// The getter returns the stored array itself, so element changes a caller makes are visible
    /// through this object; it is null until assigned.
    /// </summary>
    public byte[] Payload
    {
        get { return _payloadData; }
        set { _payloadData = value; }
    }
    #endregion
}
