/*
 * Decides from an activation object whether trial behaviour applies, and supplies the trial hint
 * and the trial text. The static constructor builds the single instance. When unlicensed,
 * AddTrialText swaps a given string for the trial text about one time in three, and it remembers
 * the choice for each distinct string, so repeated inputs get the same answer. StartTrialCheck
 * calls into a checker that was built with OnCheck as its callback. OnCheck waits five minutes and
 * then throws if the activation reports an old trial.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.MIME
{
    [___0__(252)]
    internal class LicenseProvider
    {
        internal static string TrialHint;
        internal static string TrialText;
        internal static string TrialExpiredMessage;

        #region License checker

        internal static LicenseProvider Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        static LicenseProvider()
        {
            TrialHint = ____00._0("");
            TrialText = ____00._0("");
            TrialExpiredMessage = ____00._0("");
            Instance = new LicenseProvider(__0_0_0_0_.__000_);
        }

        private readonly __0_00____ _activation;
        private readonly __0_00_0_0 _checker;
        private static LicenseProvider _instance;
        private readonly Random _random = new Random();
        #endregion
        #region Backend
        private readonly Dictionary<string, bool> _trialTextDecisions = new Dictionary<string, bool>();
        private readonly object _lock = new Object();

        #endregion
        #region Misc.

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseProvider"/> class.
        /// </summary>
        /// <param name="activation">Activation.</param>
        public LicenseProvider(__0_00____ activation)
        {
            _activation = activation;
            _checker = new __0_00_0_0(_activation, OnCheck);
        }

        private void ThrowIfOldTrial()
        {
            if (_activation.IsOldTrial())
                throw new Exception(TrialExpiredMessage);
        }
        #endregion
        #region Code

        private bool IsLicensed()
        {
            return _activation.GetLicenseStatus() == __0_0_0000.____;
        }

        /// <summary>
        /// Startup hint.
        /// </summary>
        public string GetStartupHint()
        {
            if (!IsLicensed())
                return TrialHint;

            return ____00._0("");
        }

        private bool ShouldShowTrialText()
        {
            // Next(100) yields 0 to 99, so the values 0 to 32 give true: a 33 in 100 chance.
            return _random.Next(100) < 33;
        }

        /// <summary>
        /// Add trial text if needed.
        /// Never return null.
        /// Never throws.
        /// </summary>
        public string AddTrialText(String str)
        {
            if (IsLicensed())
                return str;

            // A null string cannot be a dictionary key, so it goes straight to the trial text.
            if (str == null)
                return TrialText;

            // Double-checked locking: the unlocked ContainsKey skips the lock once a decision
            // exists. The second check inside the lock stops Add from throwing on a duplicate key
            // when two threads race.
            if (!_trialTextDecisions.ContainsKey(str))
            {
                lock(_lock)
                {
                    if (! _trialTextDecisions.ContainsKey(str))
                    {
                        _trialTextDecisions.Add(str, ShouldShowTrialText());
                    }
                }
            }

            // The key is present by this point because it was added above if it was missing.
            if (!_trialTextDecisions[str])
                return str;

            return TrialText;
        }

        internal void StartTrialCheck()
        {
            if (IsLicensed())
                return;

            _checker._0();
        }

        private void OnCheck(__0_00____ activation)
        {
            System.Threading.Thread.Sleep(TimeSpan.FromMinutes(5));
            ThrowIfOldTrial();
        }
        #endregion
    }
}
