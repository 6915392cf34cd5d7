using System;
using System.Diagnostics;
using System.IO;
using System.Security;

internal class LicenseUI
{
	private readonly IStatusDisplay view;
	private readonly ILicenseReader loader;

	public LicenseUI(IStatusDisplay view, ILicenseReader loader)
	{
		this.view = view;
		this.loader = loader;
	}

	[SecuritySafeCritical]
	public void OpenUrl(string url)
	{
		try {
            StartProcess(url);
		}
		catch (Exception e) {
			view.ShowError(e.ToString());
		}
	}

	[SecurityCritical]
	private static void StartProcess(string url)
	{
		Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
	}

	public void InstallLicense(string path)
	{
		try {
            string licenseFileName = loader.GetLicensePath();
            File.Copy(path, licenseFileName, true);

            LicenseStatus status = loader.Load();
            string message = "License file installed at : " + licenseFileName + " status : " + (Limilabs.Mail.Licensing.LicenseStatus)status;
            if (status == LicenseStatus.Valid) {
                view.ShowInfo(message);
                view.Close();
            }
            else {
                view.ShowError(message);
            }
		}
		catch (Exception e){
			view.ShowError(e.ToString());
		}
	}

	[SecuritySafeCritical]
	public void TryShowProcessName()
	{
		try {
            Process process = Process.GetCurrentProcess();
            if (!string.IsNullOrEmpty(process.ProcessName)) {
                view.ShowProcessName(process.ProcessName);
            }
		} catch {
		}
	}
}
