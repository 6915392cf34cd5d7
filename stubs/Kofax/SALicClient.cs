// Stand-in for Kofax Capture's licensing client (Kofax.SAL.Client), which can't be had here.
// It serves the serial number and each licence's name and volume counts from a plain data file that
// a user writes: the path comes from the KOFAX_LICENSE_DATA environment variable, by default
// KofaxLicenses.txt beside this assembly. It grants and refuses nothing.
//   serial=<serial number>
//   <licence name>|<periodic max>|<periodic current>|<absolute max>|<absolute current>
using System;
using System.Collections.Generic;
using System.IO;

namespace Kofax.SAL.Client
{
    public class SALicClientInfo
    {
        public string Name { get; internal set; }
        public int PeriodicVolumeMax { get; internal set; }
        public int PeriodicVolumeCurrent { get; internal set; }
        public int AbsoluteVolumeMax { get; internal set; }
        public int AbsoluteVolumeCurrent { get; internal set; }
    }

    public class SALicClientConnection
    {
        private string _serial = string.Empty;
        private readonly List<SALicClientInfo> _licenses = new List<SALicClientInfo>();

        public SALicClientConnection()
        {
            string path = Environment.GetEnvironmentVariable("KOFAX_LICENSE_DATA");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetDirectoryName(typeof(SALicClientConnection).Assembly.Location), "KofaxLicenses.txt");

            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("serial=", StringComparison.OrdinalIgnoreCase))
                {
                    _serial = line.Substring("serial=".Length).Trim();
                    continue;
                }
                string[] f = line.Split('|');
                if (f.Length != 5)
                    throw new FormatException("Expected name|periodic max|periodic current|absolute max|absolute current: " + line);
                _licenses.Add(new SALicClientInfo
                {
                    Name = f[0].Trim(),
                    PeriodicVolumeMax = int.Parse(f[1]),
                    PeriodicVolumeCurrent = int.Parse(f[2]),
                    AbsoluteVolumeMax = int.Parse(f[3]),
                    AbsoluteVolumeCurrent = int.Parse(f[4]),
                });
            }
        }

        public string GetDisplayProductSerialNumber()
        {
            return _serial;
        }

        public int GetLicenseCount()
        {
            return _licenses.Count;
        }

        public SALicClientInfo GetLicenseInfoFromIndex(int index)
        {
            return _licenses[index];
        }
    }
}
