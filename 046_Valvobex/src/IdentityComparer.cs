/*
 * Orders delta items by integer identifier; both arguments must be DeltaT, since the cast result
 * is dereferenced.
 */
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Collections.Generic;


public class IdentityComparer : IComparer<IDeltaT>
{

	public virtual int Compare(IDeltaT x, IDeltaT y)
	{
		return (x as DeltaT).Identifier.CompareTo((y as DeltaT).Identifier);
	}

}
