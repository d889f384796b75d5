/*
 * Orders deltas by their integer Identifier, casting both sides to DeltaT, so identifier gaps can
 * be found.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.IR.Formats;
using Valvobex.GALVEFEN.IR.Formats;

internal class IdentityComparer : IComparer<IDeltaT>
{
	#region IComparer<IDeltaT> Members

	public int Compare(IDeltaT x, IDeltaT y)
	{
		return (x as DeltaT).Identifier.CompareTo((y as DeltaT).Identifier);
	}

	#endregion
}
