/*
 * Runs, at most once per instance, a background thread that keeps invoking the onInvalid callback
 * with the license reader until GetLicenseStatus returns Valid. The status is checked again after
 * each call.
 */
using System;
using System.Threading;

[___0__(128)]
internal class LicenseStatusWatcher
{
  	private readonly ILicenseReader _license;

  	private readonly Action<ILicenseReader> _onInvalid;

  	private volatile bool _started;

  	public LicenseStatusWatcher(ILicenseReader license, Action<ILicenseReader> onInvalid)
	{
		this._license = license;
		this._onInvalid = onInvalid;
	}

  	internal void Start()
	{
		// Double-checked start: volatile lets the unlocked read see the flag, and the static
		// SyncRoot serializes starts across all instances.
		if (!this._started)
		{
			lock (LicenseStatusWatcher.SyncRoot)
			{
				if (!this._started)
				{
					this._started = true;
					LicenseStatusWatcher.StartBackgroundThread(new ThreadStart(this.Run));
				}
			}
		}
	}

  	private static void StartBackgroundThread(ThreadStart start)
	{
		new Thread(start)
		{
			// A background thread doesn't keep the process alive on exit.
			IsBackground = true
		}.Start();
	}

  	private void Run()
	{
		while (this._license.GetLicenseStatus() != LicenseStatus.Valid)
		{
			this._onInvalid(this._license);
		}
	}

  	private static readonly object SyncRoot = new object();
}
