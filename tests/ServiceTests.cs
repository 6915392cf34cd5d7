/*
 * Runs the notifier service in-process against a registry key, a licence data file and the
 * loopback SMTP server, then checks the mails, the next run date and the files it leaves behind.
 * The constructor gives each test a fresh work directory and data file. Seed writes the full
 * settings set to the key before each Start, so a later Seed in the same test resets every value
 * it does not override. TestService exposes OnStart and the private timer, and Dispose stops that
 * timer before the server goes away. Tests share one registry key, one environment variable and
 * the static GlobalVar settings, so parallel runs are switched off for the assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using WinService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The KFX Notifier service as mono-service runs it: settings in the registry key, licence data
    /// from the Kofax stand-in, mail to a scripted SMTP server.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        private const string Key = "SOFTWARE\\KFX Notifier";
        /// <summary>
        /// A unique folder per test instance keeps one test's LicFile.txt and LogFile.txt out of
        /// another test's assertions.
        /// </summary>
        private readonly string _workDir = Path.Combine(Path.GetTempPath(), "kfx-test-" + Guid.NewGuid().ToString("N"));
        private readonly SmtpServer _server = new SmtpServer();
        private readonly TestService _service = new TestService();

        private class TestService : Service1
        {
            public void Start()
            {
                OnStart(new string[0]);
            }

            public System.Timers.Timer Timer
            {
                // Reads the base class's private timer1 field by reflection, so tests can check
                // and stop the timer the service started itself.
                get { return (System.Timers.Timer)typeof(Service1).GetField("timer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
            }
        }

        public ServiceTests()
        {
            Directory.CreateDirectory(_workDir);
            string data = Path.Combine(_workDir, "licenses.txt");
            // The report test expects each row as remaining then total: 10000 − 9600 = 400 of
            // 10000, and from the second pair 50000 − 12000 = 38000 of 50000; the all-zero row is
            // left out.
            File.WriteAllLines(data, new[]
            {
                "serial=SN-TEST-1",
                "Scan Volume|10000|9600|0|0",
                "Page Volume|0|0|50000|12000",
                "Unused|0|0|0|0",
            });
            Environment.SetEnvironmentVariable("KOFAX_LICENSE_DATA", data);
            // With the percent trigger off and no next run date, Start is expected to mail on its
            // first check.
            Seed("CountReachedProcent", "Unchecked", "NextRunDateLicense", "");
        }

        private void Seed(params string[] overrides)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
            {
                // Passwords are stored encrypted with EncryptPassword, and the service is expected
                // to hand them back decrypted in GlobalVar.
                string[] values =
                {
                    "WorkDir", _workDir, "CompanyName", "Test Company", "SMTPserver", "127.0.0.1",
                    "SMTPport", _server.Port.ToString(), "SMTPencryption", "None", "SMTPauthentication", "Unchecked",
                    "SMTPusername", "user", "SMTPpassword", MyFunctions.EncryptPassword("secret"),
                    "SMTPFromAddress", "notifier@example.com", "LicSendMailTo", "admin@example.com",
                    "LicSendMailCC", "ops@example.com", "BMdefaultemail", "batch@example.com", "BMenable", "Checked",
                    "LUenable", "Checked", "BMdiffemailEnable", "Unchecked", "UserProfileUser", "operator",
                    "UserProfilePass", MyFunctions.EncryptPassword("profile"), "TimerInterval", "3600000",
                    "PercentFullCount", "90", "CountReachedProcent", "Checked", "LUsendWeekMail", "Checked",
                    "LUsendMonthMail", "Unchecked", "NextRunDateLicense", "", "Logging", "0",
                };
                for (int i = 0; i < values.Length; i += 2)
                    key.SetValue(values[i], values[i + 1]);
                // Overrides come as name, value pairs and are written after the defaults, so the
                // later SetValue wins for a repeated name.
                for (int i = 0; i < overrides.Length; i += 2)
                    key.SetValue(overrides[i], overrides[i + 1]);
            }
        }

        private static string NextRunDate()
        {
            return MyFunctions.GetRegistry(Key, "NextRunDateLicense");
        }

        private string LicFile
        {
            get { return _workDir + "\\LicFile.txt"; }
        }

        public void Dispose()
        {
            // Stops the timer first so no elapsed check starts against a disposed service or
            // server.
            _service.Timer.Stop();
            _service.Dispose();
            _server.Dispose();
        }

        [Fact]
        public void StartReadsTheSettingsStartsTheTimerAndChecksAtOnce()
        {
            _service.Start();

            Assert.Equal(3600000, _service.Timer.Interval);
            Assert.True(_service.Timer.Enabled);
            Assert.Equal("secret", GlobalVar.SMTPpassword);
            Assert.Equal("profile", GlobalVar.UserProfilePass);
            Assert.Equal(90, GlobalVar.Percent);
            // One message means OnStart ran a check at once rather than waiting for the first
            // hour-long tick.
            Assert.Single(_server.Messages);
        }

        [Fact]
        public void LicenceReportMailsTheTableWithTheLicFileAttached()
        {
            _service.Start();

            string message = _server.Messages[0];
            Assert.Contains("Subject: Kofax license report from Test Company", message);
            Assert.Contains("MAIL FROM:<notifier@example.com>", _server.Commands);
            Assert.Contains("RCPT TO:<admin@example.com>", _server.Commands);
            // The CC recipient appears both as its own RCPT command and in the Cc header.
            Assert.Contains("RCPT TO:<ops@example.com>", _server.Commands);
            Assert.Contains("Cc: \"ops@example.com\" <ops@example.com>", message);
            string html = Unfold(message);
            // Cells are matched only after unfolding, because quoted-printable splits long lines
            // and encodes the equals sign in each style attribute.
            Assert.Contains(">Scan Volume</th><th style=\"width: 200px;text-align: left;\">400</th><th style=\"width: 200px;text-align: left;\">10000</th>", html);
            Assert.Contains(">Page Volume</th><th style=\"width: 200px;text-align: left;\">38000</th><th style=\"width: 200px;text-align: left;\">50000</th>", html);
            Assert.DoesNotContain(">Unused<", html);
            Assert.Contains("filename=LicFile.txt", message);
            // The attachment repeats the rows in pipe-separated form, and the file itself is
            // expected to be gone once it has been mailed.
            Assert.Contains("|Scan Volume|400|10000", html);
            Assert.False(File.Exists(LicFile));
        }

        /// <summary>
        /// The quoted-printable body without its soft line breaks and with "=3D" read back as "=".
        /// </summary>
        private static string Unfold(string message)
        {
            // Soft breaks are removed first, because decoding =3D earlier could turn an encoded
            // equals sign at a line end into a false soft break.
            return message.Replace("=\r\n", "").Replace("=3D", "=").Replace("=0A", "\n");
        }

        [Fact]
        public void EachTimerIntervalRunsTheCheckAgain()
        {
            // A 200 ms interval gives about five ticks during the one-second sleep below.
            Seed("TimerInterval", "200");
            _service.Start();
            Assert.Single(_server.Messages);

            Thread.Sleep(1000);

            // After the mail, the next run waits for next Monday, so the later checks only add to
            // LicFile.txt.
            Assert.True(File.ReadAllLines(LicFile).Length >= 4);
            Assert.Single(_server.Messages);
            // Stopping and then waiting lets a tick already in progress finish before Dispose
            // runs.
            _service.Timer.Stop();
            Thread.Sleep(500);
        }

        [Fact]
        public void BatchErrorMailAndItsFailureInLogFile()
        {
            _service.Start();
            // The batch mail is read as Messages[1] because Start has already sent the licence
            // report as Messages[0].
            _service.SendBMerrorMail("batchowner@example.com", "Batch 7", "Invoices", "2026-12-01");

            string message = Unfold(_server.Messages[1]);
            Assert.Contains("Subject: Kofax Batch Manager Error", message);
            Assert.Contains("RCPT TO:<batchowner@example.com>", _server.Commands);
            Assert.Contains("Batch Name: Batch 7\nBatch Class: Invoices\nBatch Date: 2026-12-01", message);

            // Port 1 is expected to refuse the connection, and the failure is expected in
            // LogFile.txt under the method name, recipient and batch name run together.
            GlobalVar.SMTPport = 1;
            _service.SendBMerrorMail("batchowner@example.com", "Batch 8", "Invoices", "2026-12-02");
            string log = File.ReadAllText(_workDir + "\\LogFile.txt");
            Assert.Contains("SendMailbatchowner@example.comBatch 8", log);
            Assert.Contains("refused", log, StringComparison.OrdinalIgnoreCase);
        }

        [Theory]
        [InlineData(0, 100, 0)]
        [InlineData(5, 0, 0)]
        [InlineData(9600, 10000, 96)]
        [InlineData(1, 3, 33)]
        [InlineData(2, 3, 67)]
        public void GetPercentage(int current, int full, int expected)
        {
            // The cases expect rounding to nearest and 0 for a zero full count: 1 of 3 is 33.3,
            // giving 33, and 2 of 3 is 66.7, giving 67.
            Assert.Equal(expected, Service1.GetPercentage(current, full));
        }

        [Fact]
        public void NextRunDateIsNextMondayTheFirstOfNextMonthOrTomorrowWhenAPercentIsReached()
        {
            DateTime today = DateTime.Today;

            // Each Seed also resets NextRunDateLicense to empty, so all three Starts send a mail,
            // which the final count of 3 confirms.
            Seed("LUsendWeekMail", "Checked", "LUsendMonthMail", "Unchecked", "CountReachedProcent", "Unchecked");
            _service.Start();
            DateTime monday = DateTime.ParseExact(NextRunDate(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            Assert.Equal(DayOfWeek.Monday, monday.DayOfWeek);
            // When today is a Monday the next Monday is seven days away, hence the range 1 to 7.
            Assert.InRange((monday - today).Days, 1, 7);

            Seed("LUsendWeekMail", "Unchecked", "LUsendMonthMail", "Checked", "CountReachedProcent", "Unchecked");
            _service.Start();
            Assert.Equal(new DateTime(today.Year, today.Month, 1).AddMonths(1).ToString("yyyy-MM-dd"), NextRunDate());

            // Scan Volume at 9600 of 10000 is 96 percent, past PercentFullCount 90, so the percent
            // trigger moves the next run to tomorrow.
            Seed("LUsendWeekMail", "Checked", "LUsendMonthMail", "Unchecked", "CountReachedProcent", "Checked");
            _service.Start();
            Assert.Equal(today.AddDays(1).ToString("yyyy-MM-dd"), NextRunDate());
            Assert.Equal(3, _server.Messages.Count);
        }

        [Fact]
        public void NoMailGoesBeforeTheNextRunDateOrWithoutADateToSchedule()
        {
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            Seed("NextRunDateLicense", tomorrow);
            _service.Start();

            Assert.Empty(_server.Messages);
            Assert.Equal(tomorrow, NextRunDate());
            // The check still writes one line per non-zero licence row, 2 here, even though no
            // mail goes out.
            Assert.Equal(2, File.ReadAllLines(LicFile).Length);

            // Without an override, NextRunDateLicense is empty and CountReachedProcent is back to
            // Checked. But 96 is below 99 and the month mail is off, so nothing is due and no date
            // is written.
            Seed("LUsendWeekMail", "Unchecked", "PercentFullCount", "99");
            _service.Start();
            Assert.Empty(_server.Messages);
            Assert.Equal("", NextRunDate());
        }
    }
}
