/*
 * Exception raised when a device command reports failure; the failed device command is exposed as
 * a public Command built from it.
 */
using System;
using Valvobex.Atlas.Live.DeviceProtocols.Common;

namespace Valvobex.Atlas.Live.Remote
{
    public class CommandFailedException : Exception
    {
        internal CommandFailedException(DeviceCommand command)
        {
            Command = new Command(command);
        }

        public Command Command { get; private set; }
    }
}
