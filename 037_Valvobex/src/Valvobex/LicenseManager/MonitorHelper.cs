/*
 * Scoped mutex lock: the constructor blocks in WaitOne until it owns the mutex, and Dispose
 * releases it, so a using block holds the lock for exactly its body. The static factories create
 * the mutex, either named after a license file or unnamed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;


namespace Valvobex.LicenseManager
{
	internal class MonitorHelper : IDisposable
	{
		private Mutex m_mutex;

		public MonitorHelper(Mutex mutex)
		{
			this.m_mutex = mutex;
			mutex.WaitOne();
		}

		public static Mutex CreateMutexW(string licenseFile)
		{
			return new Mutex(false, licenseFile);
		}

		public static Mutex CreateMutexW()
		{
			return new Mutex(false);
		}

		private void ReleaseLock()
		{
			this.m_mutex.ReleaseMutex();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				this.m_mutex.ReleaseMutex();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
