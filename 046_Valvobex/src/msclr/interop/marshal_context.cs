/*
 * Gathers objects in _clean_up_list and, on Dispose, disposes each entry that implements
 * IDisposable, in list order. Entries that do not implement IDisposable are skipped.
 */
using Valvobex.Cronos.IR;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace msclr.interop
{
	internal class marshal_context : IDisposable
	{
		public marshal_context()
		{
		}

		private void CleanUp()
		{
			LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					IDisposable tmpIDisposable = (enumerator.Current as IDisposable);
					if (tmpIDisposable != null)
					{
						tmpIDisposable.Dispose();
					}
				}
				while (enumerator.MoveNext() == true);
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only an explicit dispose runs the cleanup; the false path does nothing.
			if (disposing == true)
			{
				this.CleanUp();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();
	}
}
