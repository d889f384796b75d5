using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valvobex.Atlas.Live.Remote.Script
{
    /// <summary>
    /// Class for running stored <see cref="RemoteControl"/> scripts (CTS files).
    /// </summary>
    /// <remarks>
    /// <para>
    /// Parses a text received from a TextReader line by line, and executes the parsed commands. Words are
    /// separated by single spaces, empty lines and lines starting with '#' are skipped.
    /// </para>
    /// <code class="SampleCode">
    /// remote GET path="Root.Image.Temperature.PaletteSpan" -i
    /// <br />
    /// remote SET path="Root.Image.Temperature.PaletteSpan" 5
    /// <br />
    /// sleep 500
    /// </code>
    /// <para>
    /// GET reads the value as integer (-i), boolean (-b), floating point (-f) or string (-s).
    /// SET writes a boolean, integer or floating point value; any other value is written as a string,
    /// where a trailing -u disables the check of the value by the camera.
    /// sleep waits the given number of milliseconds.
    /// </para>
    /// </remarks>
    public class RunScript
    {
        /// <summary>
        /// Initializes a RunScript instance.
        /// </summary>
        /// <param name="remoteControl">Object of class that implements IRemote interface, like an object of camera object. </param>
        public RunScript(RemoteControl remoteControl)
        {
            RemoteControl = remoteControl;
        }
 

        private RemoteControl RemoteControl { get; }            


        /// <summary>
        /// Parses a text received from a StreamReader, and executes the parsed commands. 
        /// </summary>
        /// <param name="textReader">A StreamReader object from which a text to be parsed is read.</param>
        /// <param name="onExecuted">A callback that is executed when a command has been executed.</param>
        /// <param name="onError">A callback that is executed when an erroneous command has been executed.</param>
        /// <returns> A task that returns a list of RemoteValue objects when it's completed.</returns>
        public Task<List<RemoteValue>> Run(TextReader textReader, Action<RemoteValue> onExecuted, Action<string> onError)
        {
            // Everything below runs synchronously on the caller's thread, including sleeps and
            // camera calls, and the returned task is always already completed.
            var taskCompletionSource = new TaskCompletionSource<List<RemoteValue>>();
            var result = new List<RemoteValue>();


            while (true)
            {
                string line = textReader.ReadLine();

                // Reading stops at the end of the reader; the reader is not closed here.
                if (line == null)
                    break;

                if (line == String.Empty)
                    continue;

                // Split on single spaces, so double spaces create empty words and a quoted path
                // containing a space breaks into separate words.
                var parameters = line.Split(' ');

                // Lines with fewer than two words, such as a lone command, are skipped without
                // calling onError.
                if (parameters == null || parameters.Length < 2)
                    continue;

                string command = parameters[0].Trim(' ');
                if (command.Length == 0)
                    continue;

                if (command.First() == '#')
                    continue;

                RemoteValue rv = null;

                switch (command)
                {
                    case ("remote"):
                        // A substring match, so any second word containing "SET" is a write, and
                        // "SET" is tested before "GET".
                        if (parameters[1].Contains("SET"))
                            rv = Set(parameters);
                        else if (parameters[1].Contains("GET"))
                            rv = Get(parameters);
                        break;
                    case ("sleep"):
                        Sleep(parameters);
                        continue;
                    default:
                        break;
                }     

                // Every handled line that yields no value reaches onError; sleep lines yield no
                // value and skip this step.
                if(rv != null)
                {
                    if(onExecuted != null) onExecuted(rv);
                    result.Add(rv);
                }
                else
                {
                    if(onError != null) onError(line);
                }
            }

            taskCompletionSource.SetResult(result);

            return taskCompletionSource.Task;
        }

        private RemoteValue Get(string[] parameters)
        {
            try
            {
                RemoteValue remoteValue = null;

                // Needs a fourth word for the value type; without it or without "path" in the
                // third word the line counts as an error.
                if (parameters.Length < 4 || !parameters[2].Contains("path"))
                    return null;            

                var str = parameters[2].Trim(' ');
                // The path must look like path="...": text before '=', then the value between the
                // first two double quotes after it, for example path="Root.A.B" gives Root.A.B.
                int equalsIndex = str.IndexOf('=');
                if (equalsIndex <= 0)
                    return null;

                // When no opening quote exists openQuoteIndex is -1, so the second search starts at 0; the
                // later check on both indexes still rejects the line.
                int openQuoteIndex = str.IndexOf('"', (equalsIndex + 1));
                int closeQuoteIndex = str.IndexOf('"', (openQuoteIndex + 1));

                if (openQuoteIndex < 0 || closeQuoteIndex < 0)
                    return null;

                string path = str.Substring(openQuoteIndex + 1, closeQuoteIndex - openQuoteIndex - 1);
                var valuetype = parameters[3].Trim(' ');

                // Unknown type flags leave remoteValue null, so the line is reported as an error.
                if (valuetype.Contains("-i")) //Integer
                {
                    int val;
                    RemoteControl.GetValue(path, out val);
                    remoteValue = new RemoteInt(val);                    
                }
                else if (valuetype.Contains("-b")) //Boolean
                { 
                    bool val;
                    RemoteControl.GetValue(path, out val);
                    remoteValue = new RemoteBool(val);
                }               
                else if (valuetype.Contains("-f")) //Float
                {
                    double val;
                    RemoteControl.GetValue(path, out val);
                    remoteValue = new RemoteDouble(val);
                }
                else if (valuetype.Contains("-s")) //String
                {
                    string val;
                    // Only string reads pass a third argument to GetValue.
                    RemoteControl.GetValue(path, out val, true);
                    remoteValue = new RemoteString(val);
                }

                return remoteValue;
            }
            catch (Exception)
            {
                return null;  
            }
        }

        private void Sleep(string[] parameters)
        {
            if (parameters.Length < 2)
                return;

            int sleepTime;
            // A non-numeric time is ignored; a negative value other than -1 makes Thread.Sleep
            // throw, which this method does not catch.
            if (Int32.TryParse((parameters[1].Trim(' ')), out sleepTime))
                Thread.Sleep(sleepTime);    
        }

        private RemoteValue Set(string[] parameters)
        {
            try
            {
                if (parameters.Length < 3 || !parameters[2].Contains("path"))
                    return null;                             

                var path = parameters[2].Trim(' ');
                int equalsIndex = path.IndexOf('=');
                if (equalsIndex <= 0)
                    return null;

                int openQuoteIndex = path.IndexOf('"', (equalsIndex + 1));
                int closeQuoteIndex = path.IndexOf('"', (openQuoteIndex + 1));

                if (openQuoteIndex < 0 || closeQuoteIndex < 0)
                    return null;

                string sPath = path.Substring(openQuoteIndex + 1, closeQuoteIndex - openQuoteIndex - 1);
                

                // Throws when only three words are present; the catch turns this into null, so the
                // later length check never fails.
                string sValue = parameters[3].Trim(' ');

                // The parse order decides the written type: "true" or "false" as bool, then whole
                // numbers as int, then doubles with a decimal point whatever the culture, and only
                // the rest as strings.
                bool boolVal;
                if (Boolean.TryParse(sValue, out boolVal))
                {                    
                    RemoteControl.SetValue(sPath, boolVal);
                    return new RemoteBool(boolVal);
                }

                int intVal;
                if (Int32.TryParse(sValue, out intVal))
                {
                    RemoteControl.SetValue(sPath, intVal);
                    return new RemoteInt(intVal);
                }

                double doubleVal;
                if (Double.TryParse(sValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleVal))
                {
                    RemoteControl.SetValue(sPath, doubleVal);
                    return new RemoteDouble(doubleVal);
                }

                if (parameters.Length < 4)
                    return null;

                bool enableCheck = true;
                // The "-u" flag only matters for string values; numeric and boolean writes ignore
                // a fifth word.
                if (parameters.Length > 4 && parameters[4].Contains("-u"))                
                    enableCheck = false;                
                               
                RemoteControl.SetValue(sPath, sValue, enableCheck);                
                return new RemoteString(sValue);
            }
            catch (Exception)
            {
                return null;  
            }
        }


    }
}
