/*
 * Connects a host to a resource tree and watches it from a background thread. RunScript parses a
 * camera script with ScriptParser into timed variables and then restarts the subscription thread.
 * That thread initializes subscription handling on the tree, repeatedly reads queued resource
 * updates and script variable values, and raises ResourceUpdated and ScriptVariablesUpdated from
 * that thread. Property and counter members forward to the tree and throw
 * InvalidOperationException once it has been released. Disposal stops the thread before the tree
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Threading;
using Valvobex.Cronos.Diagnostics.Log;


partial class ScriptParser
{
    /// <summary>
    /// Variables collected by ReadScriptLines, each built from a name, a counter, a value and an
    /// XML element.
    /// </summary>
    List<TimeoutWatch> ScriptVars;
    private XElement m_ScriptVars = null;

    public ScriptParser()
    {
        ScriptVars = new List<TimeoutWatch>();
    }

    public void ParseScript(StreamReader SR)
    {
        string[] Scriptlines = null;
        Scriptlines = LoadScriptLines(SR);
        this.ReadScriptLines(Scriptlines);
    }

    private void ReadScriptLines(string[] astrScriptLines)
    {
        String[] astrScriptLineParts;
        String strLine = null;
        String strRTreeVar = null;
        String strValue = null;
        astrScriptLineParts = null;

        // Each parse starts a new root and clears earlier variables, so only the latest script is
        // kept.
        m_ScriptVars = new XElement("CameraScript");
        this.ScriptVars.Clear();

        for (int i = 0; i < astrScriptLines.Length; i++)
        {
            strLine = astrScriptLines[i].Trim();
            // Only trimmed lines that begin with 'res ' and contain '=' are parsed. Example: for
            // res Cam.T="12.5,3"; removing 'res ' leaves the parts Cam.T and "12.5,3"; with ';' at
            // index 8.
            if (strLine.StartsWith("res ") && strLine.Contains("="))
            {
                strLine = strLine.Substring(4);
                astrScriptLineParts = strLine.Split('=');
                // Only the text before the first '=' names the variable, and only the text between
                // the first and second '=' is read as the value; the name is not trimmed.
                strRTreeVar = astrScriptLineParts[0];
                int nSemiColonIndex = astrScriptLineParts[1].IndexOf(';');
                // Requires at least four characters before ';', so a missing ';' (index -1) or a
                // very short value skips the line.
                if (nSemiColonIndex > 3)
                {
                    strValue = astrScriptLineParts[1].Substring(0, nSemiColonIndex);
                    strValue = strValue.Trim().Trim('"');

                    // Continuing the example, the value 12.5,3 splits into 12.5 and 3. A line is
                    // kept only with exactly two parts and an integer second part, which here
                    // gives value 12.5 and counter 3.
                    astrScriptLineParts = strValue.Split(',');
                    strValue = astrScriptLineParts[0];
                    int Counter = 0;

                    if (astrScriptLineParts.Length == 2 && int.TryParse(astrScriptLineParts[1], out Counter))
                    {
                        XElement VarElement = new XElement("Variable");
                        VarElement.SetAttributeValue("Name", strRTreeVar);
                        m_ScriptVars.Add(VarElement);
                        this.ScriptVars.Add(new TimeoutWatch(strRTreeVar, Counter, strValue.Trim('"'), VarElement));
                    }
                }
            }
        }
    }


    private static string[] LoadScriptLines(StreamReader SR)
    {
        String strLine = null;
        List<String> astrLines = null;
        String strParsedLine = null;

        strLine = null;
        strParsedLine = null;

        astrLines = new List<String>();

        while ((strLine = SR.ReadLine()) != null)
        {
            // Lines whose first non-space characters are // are dropped. Other lines lose their
            // leading spaces and slashes, so ' /res a=...' becomes 'res a=...', and lines left
            // empty are skipped.
            if (!strLine.TrimStart(' ').StartsWith("//"))
            {
                strParsedLine = strLine.TrimStart(' ', '/');
                if (!string.IsNullOrEmpty(strParsedLine))
                {
                    astrLines.Add(strParsedLine);
                }
            }
        }
        return astrLines.ToArray();
    }
}

namespace Valvobex.Cronos.Net.Communication
{
    public class ScriptEventArgs : EventArgs
    {
        public XElement m_xml;
        public ScriptEventArgs(XElement xml)
        {
            // The XElement copy constructor makes a deep copy, so handlers get a snapshot that
            // later changes to the parser's element do not affect.
            m_xml = new XElement(xml);
        }
    }

    // implements the communication between Host PC and RTree
    public class RTreeCommunication : IDisposable
    {
        public event EventHandler<ResourceEventArgs> ResourceUpdated;
        public event EventHandler<ScriptEventArgs> ScriptVariablesUpdated;


        /// <summary>
        /// Tree used by all forwarding members; it is set to null on disposal, which is what the
        /// 'RTree is disposed' checks detect.
        /// </summary>
        private IResourceTree m_RTree;
        private ScriptParser m_scriptReader;
        private bool m_bDisposed = false;
        private bool m_bIsMatrix = false;
        private Thread m_SubscriptionThread = null;
        private bool m_CloseSubsciptionThread = false;
        public RTreeCommunication() : base()
        {
        }

        private void DisposeAllResources()
        {
            this.Disposing(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeInternalResources()
        {
            this.Disposing(false);
        }

        public virtual void Disconnect()
        {
            StopSubscriptionThread();
            if (m_RTree != null)
            {
                m_RTree.Disconnect();
            }
        }

        public virtual bool IsConnected()
        {
            if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
            bool b = m_RTree.IsConnected();
            return b;
        }

        protected void raise_ResourceUpdated(object sender, ResourceEventArgs args)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException. The subscription thread calls this
            // method, so handlers run on that thread.
            EventHandler<ResourceEventArgs> handler = ResourceUpdated;
            if (handler != null) handler(sender, args);
        }

        protected void raise_ScriptVariablesUpdated(object sender, ScriptEventArgs args)
        {
            EventHandler<ScriptEventArgs> handler = ScriptVariablesUpdated;
            if (handler != null) handler(sender, args);
        }

        public virtual IGrab GetGrabber()
        {
            // A direct cast: it throws InvalidCastException when the tree does not implement
            // IGrab, and returns null when the tree is null.
            IGrab grabber = (IGrab)m_RTree;
            return grabber;
        }


        public void RunScript(StreamReader script)
        {
            // The parser is created once and reused; each run replaces its variables and restarts
            // the subscription thread so that the thread reads the new script.
            if (m_scriptReader == null) m_scriptReader = new ScriptParser();
            m_scriptReader.ParseScript(script);
            StartSubscription();
        }

        #region RTreeImplementation
        public int TimeOutGetValue
        {
            get
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                int i = m_RTree.TimeOutGetValue;
                return i;
            }

            set
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                m_RTree.TimeOutGetValue = value;
            }
        }

        public int TimeOutSetValue
        {
            get
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                int i = m_RTree.TimeOutSetValue;
                return i;
            }

            set
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                m_RTree.TimeOutSetValue = value;
            }
        }

        public void ResetCommandCounter()
        {
            if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
            m_RTree.ResetCommandCounter();
        }

        public int CommandSentCount
        {
            get
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                int i = m_RTree.CommandSentCount;
                return i;
            }
        }

        public int CommandErrorCount
        {
            get
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                int i = m_RTree.CommandErrorCount;
                return i;
            }
        }

        public int CommandRetryCount
        {
            get
            {
                if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
                int i = m_RTree.CommandRetryCount;
                return i;
            }
        }
        #endregion RTreeImplementation


        #region ExtendedRTreeImplementation
        protected bool IsMatrix()
        {
            return m_bIsMatrix;
        }

        #endregion ExtendedRTreeImplementation


        #region InternalImplementation

        // free resources
        protected virtual void Dispose(bool bDisposing)
        {
            // Managed disposal stops the thread and disposes the tree; the finalizer path only
            // marks the object as disposed.
            if (bDisposing)
            {
                this.DisposeAllResources();
            }
            else
            {
                this.DisposeInternalResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_bDisposed becomes true even when bDisposing is false, so a later Dispose(true) no
        /// longer stops the thread or disposes the tree.
        /// </summary>
        private void Disposing(bool bDisposing)
        {
            if (!m_bDisposed)
            {
                if (bDisposing)
                {
                    // The thread is stopped before the tree is disposed, because its loop calls
                    // the tree on every pass.
                    StopSubscriptionThread();
                    if (m_RTree != null)
                    {
                        IDisposable spRToDispose = m_RTree as IDisposable;
                        if (spRToDispose != null)
                        {
                            spRToDispose.Dispose();
                        }
                        m_RTree = null;
                    }
                }
            }
            m_bDisposed = true;
        }
        #endregion InternalImplementation

        private void throwIfDisposed()
        {
            if (m_RTree == null) throw new InvalidOperationException("RTree is disposed");
            if (!IsConnected()) throw new InvalidOperationException("Not connected");
        }

        #region ThreadImplementation

        private void StartSubscription()
        {
            // An earlier thread is stopped before the close flag is cleared; otherwise, clearing
            // the flag would keep the old loop running.
            StopSubscriptionThread();
            m_CloseSubsciptionThread = false;
            m_SubscriptionThread = new Thread(this.Subscriber);
            m_SubscriptionThread.Priority = ThreadPriority.Highest;
            m_SubscriptionThread.Name = "VALVOBEX Monitoring Subscribers Thread";
            m_SubscriptionThread.Start();
        }

        private void StopSubscriptionThread()
        {
            if (m_SubscriptionThread != null)
            {
                // Signals the loop through the flag, waits 5 seconds, then aborts the thread.
                // Exceptions from Join or Abort are ignored, and the field is cleared either way.
                m_CloseSubsciptionThread = true;
                try
                {
                    if (!m_SubscriptionThread.Join(5000))
                    {
                        m_SubscriptionThread.Abort();
                    }
                }
                catch (Exception)
                {
                }
                m_SubscriptionThread = null;
            }
        }

        private void Subscriber(object init)
        {
            XElement ScriptVars = null;
            ResourceEventArgs args = null;
            ScriptVars = null;
            // If there is no tree or initialization fails, an error is logged and the thread ends
            // without calling CloseSubscriptionHandling.
            if (m_RTree == null || !(m_RTree.InitializeSubscriptionHandling()))
            {
                Logger.TraceError("RTreeComm: Failed to initialize subscription handling");
                return;
            }

            while (!m_CloseSubsciptionThread)
            {
                try
                {
                    // Each pass forwards one queued resource update, if there is one, and then the
                    // script variables the parser reads from the tree, if it returns any.
                    args = m_RTree.ReadSubscriptions();
                    if (args != null)
                    {
                        this.raise_ResourceUpdated(this, args);
                    }
                    if (m_scriptReader != null)
                    {
                        ScriptVars = m_scriptReader.Read(this.m_RTree);
                        if (ScriptVars != null)
                        {
                            this.raise_ScriptVariablesUpdated(this, new ScriptEventArgs(ScriptVars));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the loop; CloseSubscriptionHandling still runs
                    // afterwards.
                    Logger.TraceError("RTreeComm: Subscription thread closed", ex);
                    break;
                }
            }
            m_RTree.CloseSubscriptionHandling();
        }
        #endregion ThreadImplementation
    }
}
