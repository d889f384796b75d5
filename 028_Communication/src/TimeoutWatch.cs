/*
 * Keeps a resource path, a description string and an XML element together with a millisecond
 * interval and a stopwatch. A new watch counts as expired until Restart starts it. After that,
 * IsExpired turns true once the elapsed time reaches the interval: with 500, it is false at 499 ms
 * and true at 500.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Linq;

internal class TimeoutWatch
{
	private XElement m_xmlDescr;
	private int m_nInterval;
	private string m_sDescr;
	private string m_sPath;
	private Stopwatch m_timer;

	public TimeoutWatch(string path, int interval, string xmlDescr, XElement xmlDoc)
	{
		this.m_xmlDescr = xmlDoc;
		this.m_sPath = path;
		this.m_sDescr = xmlDescr;
		this.m_nInterval = interval;
		this.m_timer = new Stopwatch();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsExpired()
	{
		bool result;
		if (!this.m_timer.IsRunning || this.m_timer.ElapsedMilliseconds >= (long)this.m_nInterval)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void Restart()
	{
		this.m_timer.Reset();
		this.m_timer.Start();
	}

	public string ResourcePath
	{
		get
		{
			return this.m_sPath;
		}
	}

	public string Descr
	{
		get
		{
			return this.m_sDescr;
		}
	}

	public XElement xDoc
	{
		get
		{
			return this.m_xmlDescr;
		}
	}
}
