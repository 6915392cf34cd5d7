/*
 * Windows service that reports license volume usage by email on a schedule. OnStart copies
 * settings from the registry into GlobalVar, starts timer1 and runs RunLicenseCheck once straight
 * away; each timer tick runs it again. RunLicenseCheck reads the licenses from
 * SALicClientConnection and appends a row per limited volume to LicFile.txt and to the HTML table
 * in bodyHTML. It then works out the next report date. When the stored NextRunDateLicense is due,
 * SendLicSMTPmail mails the table with LicFile.txt attached, and the new date is saved so the
 * schedule survives restarts.
 */
using System;
using Kofax.DBLite;
using System.ServiceProcess;
using System.Text;
using System.Timers;
using Kofax.SAL.Client;

using Microsoft.Win32;
using System.Threading;
using System.IO;
using System.Diagnostics;

using Limilabs.Mail;
using Limilabs.Mail.Headers;

namespace WinService
{
    public partial class Service1 : ServiceBase
    {
        public Login m_oLogin;
        public RuntimeSession m_oRuntimeSession;
        public BatchCollection m_oBatches;
        public string m_oLatestDate;
        public string BodyLicInfo;
        string m_strUniqueID = "ops.exe";
        private StringBuilder bodyText = new StringBuilder();
        private StringBuilder bodyHTML = new StringBuilder();

        public Service1()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            MyFunctions.logToEvent("Service start");

            // Every string value read here must exist under the key, because ToString on a missing
            // value fails and stops the start. Convert.ToInt32 turns a missing number into 0
            // instead.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\KFX Notifier");
            GlobalVar.WorkDir = regKey.GetValue("WorkDir").ToString();
            GlobalVar.BMdefaultemail = regKey.GetValue("BMdefaultemail").ToString();
            GlobalVar.BMenable = regKey.GetValue("BMenable").ToString();
            GlobalVar.LUenable = regKey.GetValue("LUenable").ToString();
            GlobalVar.SMTPserver = regKey.GetValue("SMTPserver").ToString();
            GlobalVar.SMTPport = Convert.ToInt32(regKey.GetValue("SMTPport"));
            GlobalVar.BMdiffemailEnable = regKey.GetValue("BMdiffemailEnable").ToString();
            GlobalVar.SMTPusername = regKey.GetValue("SMTPusername").ToString();
            // Both passwords are stored as EncryptPassword output and decrypted once here;
            // GlobalVar then keeps the clear text for the SMTP login.
            GlobalVar.SMTPpassword = MyFunctions.DecryptPassword(regKey.GetValue("SMTPpassword").ToString());
            GlobalVar.SMTPencryption = regKey.GetValue("SMTPencryption").ToString();
            GlobalVar.SMTPauthentication = regKey.GetValue("SMTPauthentication").ToString();
            GlobalVar.SMTPFromAddress = regKey.GetValue("SMTPFromAddress").ToString();
            GlobalVar.SMTPtoLicAddress = regKey.GetValue("LicSendMailTo").ToString();
            GlobalVar.SMTPccLicAddress = regKey.GetValue("LicSendMailCC").ToString();
            GlobalVar.UserProfileUser = regKey.GetValue("UserProfileUser").ToString();
            GlobalVar.UserProfilePass = MyFunctions.DecryptPassword(regKey.GetValue("UserProfilePass").ToString());
            GlobalVar.TimerInterval = Convert.ToInt32(regKey.GetValue("TimerInterval"));
            GlobalVar.Percent = Convert.ToInt32(regKey.GetValue("PercentFullCount"));
            GlobalVar.CompanyName = regKey.GetValue("CompanyName").ToString();
            GlobalVar.CountReachedProcent = regKey.GetValue("CountReachedProcent").ToString();
            GlobalVar.LUsendWeekMail = regKey.GetValue("LUsendWeekMail").ToString();
            GlobalVar.LUsendMonthMail = regKey.GetValue("LUsendMonthMail").ToString();

            // The System.Timers.Timer interval is in milliseconds and must be positive, so a
            // TimerInterval of 0 or a missing value raises ArgumentException. For example, 3600000
            // gives an hourly tick.
            timer1.Interval = GlobalVar.TimerInterval;

            timer1.Start();
            // The first check runs now rather than waiting a full interval for the first tick.
            RunLicenseCheck();

            regKey.Close();
        }

        protected override void OnStop()
        {

        }

        /// <summary>
        /// Each tick rebuilds the report and appends rows to the files; mail goes out only when the
        /// date rules in RunLicenseCheck find it due.
        /// </summary>
        private void timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
            MyFunctions.logToEvent("Timer Elapsed");
            RunLicenseCheck();
        }



        /// <summary>
        /// Builds the report and then decides whether to send it. NextRundate is read from the
        /// registry before the option branches may overwrite NextRunDateLicense, so this run
        /// compares against the date stored previously.
        /// </summary>
        public void RunLicenseCheck()
        {

            SALicClientConnection client = new SALicClientConnection();
            GlobalVar.SerialNo = client.GetDisplayProductSerialNumber();
            // New builders on each run keep rows from the previous tick out of this report.
            bodyText = new StringBuilder();
            bodyText.AppendLine("Volume License Name|Remaining|Full Count" + Environment.NewLine);

            bodyHTML = new StringBuilder();
            bodyHTML.Append("<strong>Report from: </strong>" + GlobalVar.CompanyName + "<br>");
            bodyHTML.Append("<strong>Serialno: </strong>" + GlobalVar.SerialNo + "<br>");
            bodyHTML.Append("<strong>Report date: </strong>" + DateTime.Now.ToString("yyyy-MM-dd") + "<br>");
            bodyHTML.Append("<br><br>");
            bodyHTML.Append("<table>");
            bodyHTML.Append("<style>table, th, td {border: 1px solid black;border-collapse:collapse;font-weight: normal;}</style>");



            bodyText.AppendLine("Volume License Name|Remaining|Full Count" + Environment.NewLine);

            bodyHTML.Append("<tr style = \"background-color: #f2f2f2;\" >");
            bodyHTML.Append("<th style=\"width: 350px;text-align: left;\">Volume License Name</th>");
            bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">Remaining</th>");
            bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">Full Count</th>");
            bodyHTML.Append("</tr>");

            GlobalVar.SendMail = "0";
            // licenseCount is the last index, so the loop visits GetLicenseCount() licenses; a
            // count of 0 gives -1 and no iterations.
            Int32 licenseCount = client.GetLicenseCount() - 1;
            Int32 Percentage = 1;
            // ikaSkickaMail ends up holding the percentage of the last volume in the loop that met
            // GlobalVar.Percent, or 0 if none did; the percent rule below reads it.
            Int32 ikaSkickaMail = 0;
            for (int i = 0; i <= licenseCount; i++)
            {
                SALicClientInfo ActualLicense = client.GetLicenseInfoFromIndex(i);
                // Only volumes with a limit are reported. Example: PeriodicVolumeMax 1000 and
                // PeriodicVolumeCurrent 850 give Remaining 150 and Percentage 85; with Percent 80
                // that sets ikaSkickaMail to 85.
                if (ActualLicense.PeriodicVolumeMax > 0) {
                    Int64 Remaining = ActualLicense.PeriodicVolumeMax - ActualLicense.PeriodicVolumeCurrent;
                    Int64 FullCount = ActualLicense.PeriodicVolumeMax;
                    // Convert.ToInt32 raises OverflowException for counts outside the Int32 range.
                    Percentage = GetPercentage(Convert.ToInt32(ActualLicense.PeriodicVolumeCurrent), Convert.ToInt32(ActualLicense.PeriodicVolumeMax));
                    File.AppendAllText(GlobalVar.WorkDir + "\\LogFile.txt", Percentage.ToString() + "_" + GetPercentage(Convert.ToInt32(ActualLicense.PeriodicVolumeCurrent), Convert.ToInt32(ActualLicense.PeriodicVolumeMax)).ToString());
                    if (Percentage >= GlobalVar.Percent)
                    {
                        ikaSkickaMail = Percentage;
                    }

                    MyFunctions.logToEvent(ActualLicense.Name + "|" + Remaining.ToString() + "|" + FullCount.ToString());
                    // Rows written here accumulate in LicFile.txt, which becomes the mail
                    // attachment and is deleted after a successful send.
                    WriteToLicFile(ActualLicense.Name, Remaining.ToString(), FullCount.ToString());
                    bodyText.AppendLine(ActualLicense.Name + "|" + Remaining.ToString() + "|" + FullCount.ToString() + Environment.NewLine);

                    File.AppendAllText(GlobalVar.WorkDir + "\\LogFile.txt", ActualLicense.Name + " has reached " + GlobalVar.Percent.ToString() + "% of " + ActualLicense.PeriodicVolumeMax.ToString() + Environment.NewLine);

                    bodyHTML.Append("<tr>");
                    bodyHTML.Append("<th style=\"width: 350px;text-align: left;\">" + ActualLicense.Name + "</th>");
                    bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">" + Remaining.ToString() + "</th>");
                    bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">" + FullCount.ToString() + "</th>");
                    bodyHTML.Append("</tr>");
                
                }

                

                // Absolute volume is checked separately, so a license with both limits produces
                // two rows with the same name.
                if (ActualLicense.AbsoluteVolumeMax > 0)
                {
                    Int64 Remaining = ActualLicense.AbsoluteVolumeMax - ActualLicense.AbsoluteVolumeCurrent;
                    Int64 FullCount = ActualLicense.AbsoluteVolumeMax;
                    Percentage = GetPercentage(Convert.ToInt32(ActualLicense.AbsoluteVolumeCurrent), Convert.ToInt32(ActualLicense.AbsoluteVolumeMax));
                    if (Percentage >= GlobalVar.Percent) {
                        ikaSkickaMail = Percentage;
                    }
                        
                    WriteToLicFile(ActualLicense.Name, Remaining.ToString(), FullCount.ToString());
                    bodyText.AppendLine(ActualLicense.Name + "|" + Remaining.ToString() + "|" + FullCount.ToString() + Environment.NewLine);

                    File.AppendAllText(GlobalVar.WorkDir + "\\LogFile.txt", ActualLicense.Name + " has reached " + GlobalVar.Percent.ToString() + "% of " + ActualLicense.AbsoluteVolumeMax.ToString() + Environment.NewLine);

                    bodyHTML.Append("<tr>");
                    bodyHTML.Append("<th style=\"width: 350px;text-align: left;\">" + ActualLicense.Name + "</th>");
                    bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">" + Remaining.ToString() + "</th>");
                    bodyHTML.Append("<th style=\"width: 200px;text-align: left;\">" + FullCount.ToString() + "</th>");
                    bodyHTML.Append("</tr>");
                }



            }

            bodyHTML.Append("</table>");


            DateTime NextRundate;
            // GetRegistry needs NextRunDateLicense to exist. An empty stored value makes today the
            // due date, so the first run can send at once.
            if (MyFunctions.GetRegistry("SOFTWARE\\KFX Notifier", "NextRunDateLicense") == String.Empty)
            {
                NextRundate = DateTime.Today;
                MyFunctions.logToEvent("NextRundate = Empty");
            }
            else
            {
                // Convert.ToDateTime parses with the current culture; the dates this method stores
                // use the yyyy-MM-dd format.
                NextRundate = Convert.ToDateTime(MyFunctions.GetRegistry("SOFTWARE\\KFX Notifier", "NextRunDateLicense"));
                MyFunctions.logToEvent("NextRundate = " + NextRundate.ToString());
            }
            
            // d is today at midnight and the stored dates carry no time, so the comparison below
            // works in whole days.
            DateTime d = DateTime.Today;
            string newdate = string.Empty;
            // The schedule options run in order and each later one overwrites newdate: week beats
            // month, and the percent rule beats both when it fires. With none of them set, newdate
            // stays empty and nothing is sent or rescheduled.
            if (GlobalVar.LUsendMonthMail == "Checked")
            {
                MyFunctions.logToEvent("Send Month mail is checked");
                // Example: any day in March yields the first of April; AddMonths moves December to
                // January of the next year.
                DateTime firstDayOfNextMonth = new DateTime(d.Year, d.Month, 1).AddMonths(1);
                newdate = firstDayOfNextMonth.ToString("yyyy-MM-dd");
            }
            if (GlobalVar.LUsendWeekMail == "Checked")
            {
                MyFunctions.logToEvent("Send week mail is checked");
                // Days to the next Monday: for Wednesday (3), (1 - 3 + 7) % 7 = 5; for Sunday (0)
                // it is 1. On a Monday the result 0 becomes 7, so the next report is a week away
                // rather than today.
                int daysUntilMonday = ((int)DayOfWeek.Monday - (int)d.DayOfWeek + 7) % 7;
                if (daysUntilMonday == 0)
                {
                    daysUntilMonday = 7;
                }
                DateTime nextMonday = d.AddDays(daysUntilMonday);
                newdate = nextMonday.ToString("yyyy-MM-dd");
            }
            if (GlobalVar.CountReachedProcent == "Checked")
            {
                MyFunctions.logToEvent("Send mail when percent is checked");
                // When the threshold was met, the next date becomes tomorrow and is stored at
                // once, so a report can go out daily while usage stays high. This write does not
                // change NextRundate, which was read earlier.
                if (ikaSkickaMail >= GlobalVar.Percent)
                {
                    MyFunctions.logToEvent("Percent is higher than " + GlobalVar.Percent.ToString());
                    newdate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    MyFunctions.SetRegistry("SOFTWARE\\KFX Notifier", "NextRunDateLicense", newdate);
                }
            }
            

            MyFunctions.logToEvent("Send mail = " + GlobalVar.SendMail + " And Today = " + d.ToString() + " NextRunDateLicense = " + NextRundate.ToString());
            // Sends only when today has reached the stored date and some rule set newdate. The
            // mail goes out before the new date is saved, so if SendLicSMTPmail throws, the date
            // is not advanced and a later tick tries again.
            if (d >= NextRundate && newdate != string.Empty)
            {
                MyFunctions.logToEvent("SendMail = 1 & today is >= " + NextRundate.ToString());
                GlobalVar.SendMail = "0";
                SendLicSMTPmail();
                MyFunctions.SetRegistry("SOFTWARE\\KFX Notifier", "NextRunDateLicense", newdate);
            }
        }
        /// <summary>
        /// Sends a plain-text notice about one batch to the given address. Exceptions from creating
        /// the message onward are caught and their message is appended to LogFile.txt, so the
        /// caller is not interrupted.
        /// </summary>
        public void SendBMerrorMail(string emailaddress, string batchname, string batchclass, string batchdate)
        {
            File.AppendAllText(GlobalVar.WorkDir + "\\LogFile.txt", "SendMail" + emailaddress + batchname + batchclass + batchdate + Environment.NewLine);
            MailBuilder builder = new MailBuilder();
            builder.From.Add(new MailBox(GlobalVar.SMTPFromAddress, GlobalVar.SMTPFromAddress));
            builder.To.Add(new MailBox(emailaddress, emailaddress));
            builder.Subject = "Kofax Batch Manager Error";
            builder.Text = "There is an error with below batch" + Environment.NewLine +
            "Batch Name: " + batchname + Environment.NewLine +
            "Batch Class: " + batchclass + Environment.NewLine +
            "Batch Date: " + batchdate + Environment.NewLine;



            try
            {
                IMail email = builder.Create();
                using (Limilabs.Client.SMTP.Smtp smtp = new Limilabs.Client.SMTP.Smtp())
                {
                    

                    // The same connection choice is used in SendLicSMTPmail. With authentication
                    // "Checked", TLS connects in plain text and then upgrades with StartTLS, SSL
                    // connects encrypted from the start, and any other value connects without
                    // encryption; all three then log in. Without authentication the connection is
                    // plain and no login is made.
                    if (GlobalVar.SMTPauthentication == "Checked")
                    {
                        if (GlobalVar.SMTPencryption == "TLS")
                        {
                            smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                            smtp.StartTLS();
                            smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                        }
                            
                        else if (GlobalVar.SMTPencryption == "SSL")
                        {
                            smtp.ConnectSSL(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                            smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                        }
                        else
                        {
                            smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                            smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                        }
                        
                    }
                    else{
                        smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                    }



                    

                    smtp.SendMessage(email);
                    smtp.Close();
                    smtp.Dispose();
                    
                }
            }
            catch (Exception ex)
            {
                File.AppendAllText(GlobalVar.WorkDir + "\\LogFile.txt", ex.Message + Environment.NewLine);
            }
        }
    



        /// <summary>
        /// Returns usage as a whole-number percent. A zero for either argument returns 0, which
        /// also avoids dividing by zero. Example: 850 of 1000 gives 85; 1 of 8 gives 12.5, which
        /// Convert.ToInt32 rounds to the even 12. A Current above FullCount yields more than 100.
        /// </summary>
        public static int GetPercentage(int Current, int FullCount)
         {
            decimal getpercent;
            getpercent = 0;
            if (Current == 0 || FullCount == 0)
            {
                getpercent = 0;
            }
            else
            {
                getpercent = (Decimal.Divide(Current, FullCount) * 100);
            }           
         return Convert.ToInt32(getpercent);
        }


        /// <summary>
        /// Appends one dated, pipe-separated line to LicFile.txt in the work folder;
        /// RunLicenseCheck passes the remaining and full counts as Current and Max. If the append
        /// fails, the message goes to the event log as an error instead of propagating.
        /// </summary>
        public void WriteToLicFile(string LicenseName, string Current, string Max)
        {

            try
            {

                
                File.AppendAllText(GlobalVar.WorkDir + "\\LicFile.txt", DateTime.Now.ToString("yyyy-MM-dd") + "|" + LicenseName + "|" + Current + "|" + Max + Environment.NewLine);

            }
            catch (Exception ex)
            {
                EventLog Evlog = new EventLog("") { Source = "License Manager" };
                Evlog.WriteEntry(ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Mails the HTML table from the latest RunLicenseCheck to the license To and Cc addresses,
        /// so it must run after bodyHTML is filled. LicFile.txt must exist when AddAttachment reads
        /// it.
        /// </summary>
        public void SendLicSMTPmail()
        {
            MyFunctions.logToEvent("Start creating email");
            var builder = new MailBuilder
            {
                From = { new MailBox(GlobalVar.SMTPFromAddress, GlobalVar.SMTPFromAddress) },
                To = { new MailBox(GlobalVar.SMTPtoLicAddress, GlobalVar.SMTPtoLicAddress) },
                Cc = { new MailBox(GlobalVar.SMTPccLicAddress, GlobalVar.SMTPccLicAddress) },
                Subject = "Kofax license report from " + GlobalVar.CompanyName,
                Html = bodyHTML.ToString()
            };
            builder.AddAttachment(GlobalVar.WorkDir + "\\LicFile.txt");
            IMail email = builder.Create();
            using (Limilabs.Client.SMTP.Smtp smtp = new Limilabs.Client.SMTP.Smtp())
            {
                if (GlobalVar.SMTPauthentication == "Checked")
                {
                    if (GlobalVar.SMTPencryption == "TLS")
                    {
                        smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                        smtp.StartTLS();
                        smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                    }

                    else if (GlobalVar.SMTPencryption == "SSL")
                    {
                        smtp.ConnectSSL(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                        smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                    }
                    else
                    {
                        smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                        smtp.UseBestLogin(GlobalVar.SMTPusername, GlobalVar.SMTPpassword);
                    }
                }
                else
                {
                    smtp.Connect(GlobalVar.SMTPserver, GlobalVar.SMTPport);
                }
                smtp.SendMessage(email);
                smtp.Close();
                smtp.Dispose();

                try
                {
                    // Deleting the attachment after sending starts the next report's file empty,
                    // so each mail carries only rows written since the previous send. Errors here
                    // and in sending propagate to the caller.
                    File.Delete(GlobalVar.WorkDir + "\\LicFile.txt");
                }
                catch (System.Exception)
                {

                    throw;
                }

            }
        }
        public void SendDBlistErrorMail(string emailaddress, string batchname, string batchclass, string batchdate)
        {

        }
}
}
