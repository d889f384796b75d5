/*
 * Looks up localized strings through one shared instance, whose ResourceManager is built once from
 * the executing assembly's embedded resources.
 */
using System;
using System.Resources;
using System.Reflection;

/// <summary>
/// Provides a strongly-typed resource.
/// </summary>
internal class ResourceStrings
{
	public string GetString(string name)
	{
		// A null or empty name is rejected with ArgumentNullException before any lookup.
		if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

		return _resMgr.GetString( name );
	}

    public static readonly ResourceStrings Instance = new ResourceStrings();
	private ResourceManager _resMgr;

	private ResourceStrings()
	{
        _resMgr = new ResourceManager("IRSdkAdapter.Valvobex.IRSdk.Adapter", Assembly.GetExecutingAssembly());

		if (_resMgr == null) 
			throw new InvalidOperationException("Could not instanciate ResourceManager");
	}

}
