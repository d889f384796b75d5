/*
 * Quits the Word application without saving by default, retrying while the COM server reports that
 * it is busy.
 */
using Valvobex.Atlas.DocXEngine.Maintenance;
using Microsoft.Office.Interop.Word;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valvobex.Template.Editor.Extensions
{
    public static class WordApplicationExtensions
    {
        /// <summary>
        /// COM HResult meaning the server is busy and the call should be retried later.
        /// </summary>
        const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)(0x8001010A));

        public static void Exit(this Application app, WdSaveOptions saveOption = WdSaveOptions.wdDoNotSaveChanges)
        {
            object missing = System.Type.Missing;
            // Retries every 200 ms for as long as Quit fails with the busy HResult, with no upper
            // limit. Any other COM error is logged and ends the loop.
            while (true)
            {
                try
                {
                    ((_Application)app).Quit(saveOption, ref missing, ref missing);
                }
                catch (COMException cex)
                {
                    if (!(cex.HResult == RPC_E_SERVERCALL_RETRYLATER))
                    {
                        Log.Exception(cex);
                        break;
                    }
                    Thread.Sleep(200);
                    continue;
                }
                catch (Exception e)
                {
                    // Non-COM exceptions are logged and also end the loop through the break below,
                    // which is the same exit a successful Quit takes.
                    Log.Exception(e);
                }
                break;
            }
        }
    }
}
