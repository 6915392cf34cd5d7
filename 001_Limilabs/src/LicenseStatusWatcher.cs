using System;
using System.Threading;

[___0__(128)]
internal class LicenseStatusWatcher
{
  	private readonly __0_00____ _license;

  	private readonly Action<__0_00____> _onInvalid;

  	private volatile bool _started;

  	public LicenseStatusWatcher(__0_00____ license, Action<__0_00____> onInvalid)
	{
		this._license = license;
		this._onInvalid = onInvalid;
	}

  	internal void Start()
	{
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
			IsBackground = true
		}.Start();
	}

  	private void Run()
	{
		while (this._license.GetLicenseStatus() != __0_0_0000.____)
		{
			this._onInvalid(this._license);
		}
	}

  	private static readonly object SyncRoot = new object();
}
