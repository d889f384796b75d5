/*
 * Carries an error code and message to event handlers; the three subclasses add no members and
 * differ only by type, so a handler can tell non-recoverable, device and stream errors apart by
 * their event argument.
 */
using System;

namespace Valvobex.Atlas.Live.Interfaces
{
	public class BaseErrorEventArgs : EventArgs
	{
		public BaseErrorEventArgs(int code, string message)
		{
			ErrorCode = code;
			ErrorMessage = message;
		}

		public int ErrorCode { get; }
		public string ErrorMessage { get; }
	}
	public class NonRecoverableErrorEventArgs : BaseErrorEventArgs
	{
		public NonRecoverableErrorEventArgs(int code, string message) : base(code, message) { }
	}

	public class DeviceErrorEventArgs : BaseErrorEventArgs
	{
		public DeviceErrorEventArgs(int code, string message) : base(code, message) { }
	}
	public class StreamErrorEventArgs : BaseErrorEventArgs
	{
		public StreamErrorEventArgs(int code, string message) : base(code, message) { }
	}
}
