/*
 * Fixes one license file path at construction, under the application base directory. It reports
 * whether that file exists and hands the path to ___00_0__0._0 on Load.
 */
using System;
using System.IO;
using System.Security;

[___0__(92)]
internal class FileLicenseProvider : ILicenseLoader
{
  	private readonly string _path;

  	public FileLicenseProvider(string fileName, string folder = null)
	{
        string text = fileName;
		if (!string.IsNullOrEmpty(folder))
		{
			text = Path.Combine(folder, text);
		}
		// Folder "lic" and file "a.xml" give base\lic\a.xml; an absolute file name replaces the
		// base, because Path.Combine keeps a rooted second part.
		text = Path.Combine(FileLicenseProvider.GetBaseDirectory(), text);
		this._path = text;
	}

  	private static string GetBaseDirectory()
	{
		string result;
		try
		{
			result = (AppDomain.CurrentDomain.BaseDirectory ?? "");
		}
		catch (Exception)
		{
			// If the base directory can't be read, it becomes empty, which leaves the path
			// relative to the current directory.
			result = "";
		}
		return result;
	}

  	public bool IsLicensePresent()
	{
		try
		{
			return File.Exists(this._path);
		}
		catch (Exception ex)
		{
			global::Limilabs.Client.Log.Write(ex.Message);
			return false;
		}
	}

  	[SecuritySafeCritical]
	public string Load()
	{
		return ___00_0__0._0(this._path);
	}

  	public string GetPath()
	{
		return this._path;
	}
}
