/*
 * Combines license loaders into one. A license is present if any loader reports one, and Load
 * returns what the first reporting loader loads, in constructor order.
 */
using System;
using System.Collections.Generic;
using __0_00___0 = ILicenseLoader;

[___0__(122)]
internal class CompositeLicenseProvider : __0_00___0
{
  	private readonly List<__0_00___0> _providers;

  	public List<__0_00___0> Providers
	{
        get
		{
			return this._providers;
		}
	}

  	public CompositeLicenseProvider(params __0_00___0[] providers)
	{
        // An empty loader array fails this guard.
        Guard.IsTrue(providers.Length > 0, "providers");
		this._providers = new List<__0_00___0>(providers);
	}

  	public bool IsLicensePresent()
	{
		return this.Providers.Exists((__0_00___0 x) => x.IsLicensePresent());
	}

  	public string Load()
	{
        foreach (__0_00___0 provider in this.Providers)
		{
			if (provider.IsLicensePresent())
			{
				return provider.Load();
			}
		}
		// Reached when no loader reports a license, so calling Load with none present throws.
		throw new NotSupportedException();
	}
}
