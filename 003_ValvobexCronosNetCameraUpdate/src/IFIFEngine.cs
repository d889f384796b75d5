/*
 * Contract through which update tools drive the camera-update engine. Results arrive as events for
 * log lines, progress, engine questions, state changes, completion, version responses and the
 * current operation. Properties expose the opened archive's status, the files and commands it
 * holds, and the connection string.
 */
using System;
using System.Collections.Generic;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// The camera-update engine as the update tools use it; <see cref="FIFEngine"/> implements it.
    /// </summary>
    public interface IFIFEngine
    {
        event EventHandler<LogEventArgs> LogEvent;
        event EventHandler<ProgressEventArgs> ProgressEvent;
        event EventHandler<CommandIndexChangedEventArgs> CommandIndexChangedEvent;
        event EventHandler<EngineEventArgs> EngineEvent;
        event EventHandler<StateChangedEventArgs> StateChanged;
        event EventHandler<ExecutionCompletedEventArgs> ExecutionCompleted;
        event EventHandler<VersionsResponseEventArgs> VersionsResponse;
        event EventHandler<CurrentOperationEventArgs> CurrentOperation;

        States CurrentState { get; }
        OpenStatus OpenStatus { get; }
        string BackUpFileName { get; }
        string FIFCommandFileName { get; }
        string ConnectionString { get; set; }
        IEnumerable<string> FIFCommands { get; }
        IEnumerable<string> FIFFileFiles { get; }
        string Logfile { get; }

        /// <summary>
        /// Returns OK (0) on success; the archive's state is read through OpenStatus.
        /// </summary>
        ReturnCode Open(string fileName);
        void Execute();
        /// <summary>
        /// Returns nothing; the versions arrive through the VersionsResponse event.
        /// </summary>
        void GetVersions();
        void SetForceGetHwTypeExe(bool force);
        void CheckInstallation();
        string GetResource(string command);
    }
}
