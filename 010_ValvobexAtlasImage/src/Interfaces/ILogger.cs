using System;

namespace Valvobex.Atlas.Image.Interfaces
{
    /// <summary>
    /// Describes level of messages to be logged.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Error messages
        /// </summary>
        Error,
        /// <summary>
        /// Fatal errors
        /// </summary>
        Fatal,
        /// <summary>
        /// Warnings
        /// </summary>
        Warning,
        /// <summary>
        /// Information messages
        /// </summary>
        Information,
        /// <summary>
        /// Debug messages
        /// </summary>
        Debug
    }

    /// <summary>
    /// Describes a logging service
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs a message at a specific level.
        /// </summary>
        /// <param name="level">Log level</param>
        /// <param name="formatString">Message</param>
        /// <param name="args">Message arguments</param>
        void Log(LogLevel level, string formatString, params object[] args);

        /// <summary>
        /// Logs a message at a specific level, also specifying the exception.
        /// </summary>
        /// <param name="exc">The exception to log.</param>
        /// <param name="level">Log level</param>
        /// <param name="formatString">Message</param>
        /// <param name="args">Message arguments</param>
        void Log(Exception exc, LogLevel level, string formatString, params object[] args);
    }
}
