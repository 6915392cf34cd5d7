/*
 * Process-wide settings and run state kept as static fields, so the service's classes share one
 * copy without passing values around. Service1.OnStart fills most of them from the registry once
 * at start, and each license check then reads them and updates SerialNo and SendMail.
 */
namespace WinService
{
    public class GlobalVar
    {
        public static string SerialNo;
        public static string CompanyName;
        public static int Percent;

        public static string SMTPserver;
        public static int SMTPport;
        public static string SMTPencryption;
        public static string SMTPFromAddress;
        public static string SMTPtoAddress;
        public static string SMTPtoLicAddress;
        public static string SMTPccLicAddress;
        public static string SMTPauthentication;
        public static string SMTPusername;
        public static string SMTPpassword;
        public static string BMdefaultemail;
        public static string BMenable;
        public static string LUenable;
        public static string BMdiffemailEnable;

        public static string UserProfileEnable;
        public static string UserProfileUser;
        public static string UserProfilePass;

        /// <summary>
        /// RunLicenseCheck compares these options and CountReachedProcent with the string
        /// "Checked"; any other value counts as off.
        /// </summary>
        public static string LUsendDayMail;
        public static string LUsendWeekMail;
        public static string LUsendMonthMail;
        public static string CountReachedProcent;

        public static string SendMail;

        public static string WorkDir;

        public static int TimerInterval;

        public static string Busy;

        public static string NextRunDateLicense;
        public static string NextRunDateBatch;
    }
}
