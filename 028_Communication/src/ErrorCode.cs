/// <summary>
/// Result codes of the camera message protocol; GetErrorText names each one.
/// </summary>
public enum ErrorCode
{
    errFailed = -1,
    errOk = 0,
    errRejected = 1,
    errDisabled = 2,
    errMessageCorrupt = 3,
    errTimeout = 4,
    errRecievedUnableToProcess = 5,
    errWriteFailed = 6,
    errReadFailed = 7,
    errMessageTooBig = 8,
    errBadAddrOrID = 9,
    errBadReturnedData = 10,
    errBadMessageLength = 12,
    errMessageTimeout = 13
}
