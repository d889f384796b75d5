namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Engine state; returned by the engine as a 32-bit value.
    /// </summary>
    public enum States
    {
        IDLE = 0,
        RUN_STATE,
        READY_STATE,
        EXIT_STATE
    }

    /// <summary>
    /// State of the opened FIF archive (the engine returns it as an int).
    /// </summary>
    public enum OpenStatus
    {
        UNKNOWN = 0,
        ARCHIVE_OPEN,
        ARCHIVE_WRONG_MIME,
        ARCHIVE_FORMAT_ERROR,
        ARCHIVE_FAILED_OPEN
    }

    /// <summary>
    /// Result of engine calls and exit code of an execution; OK (0) is success.
    /// </summary>
    public enum ReturnCode
    {
        OK = 0,
        FAILED,
        NO_CONNECTION,
        ABORTED
    }

    /// <summary>
    /// Events on which the engine asks its host how to continue.
    /// </summary>
    public enum FIFEngineEvents
    {
        RECONNECT,
        FAIL,
        FTP_SAVE,
        FTP_ADD,
        SHOW,
        BACKUP,
        FIF_RETSTRING,
        FIF_SWAPINFO,
        FIF_CANTOPEN,
        FIF_NOSUCHFILE,
        FIF_RESERVED,
        FIF_RESPONSE_NO_OSIMG,
        FIF_RESPONSE_TIMEOUT,
        FIF_RESPONSE_UNKNOWN
    }

    /// <summary>
    /// Kind of answer an engine event expects.
    /// </summary>
    public enum FIFEngineEventsResult
    {
        YESNO,
        FAILED
    }

    /// <summary>
    /// Id of a status log message; the ids are the engine's own and none is used by name here.
    /// </summary>
    public enum StatusLogMessages
    {
    }

    /// <summary>
    /// Operation the engine is performing (see <see cref="CurrentOperationEventArgs"/>).
    /// </summary>
    public enum Operation
    {
        MCPUCmdOperationNUC,
        MCPUCmdOperationAddFile,
        MCPUCmdOperationSaveFile,
        MCPUCmdOperationCommand
    }
}
