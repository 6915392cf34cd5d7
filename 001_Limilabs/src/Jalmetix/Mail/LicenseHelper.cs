/*
 * Replaces strings with a notice when the license loaded for this class is not valid. A single
 * shared instance loads the license once; Check either returns its input unchanged or the notice
 * built by GetNotice. For an invalid license each distinct string gets a random decision, stored
 * so later calls with the same string agree.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Jalmetix.License;

namespace Jalmetix.Mail
{
    internal class LicenseHelper
    {
        readonly ILicense _license;
        readonly Random _rand;
        /// <summary>
        /// Remembers the random choice per input string so repeated checks of one string return the
        /// same result.
        /// </summary>
        readonly Dictionary<string, bool> _decisions = new Dictionary<string, bool>();

        internal LicenseHelper(Type type) {
            _license = Jalmetix.License.License.FromType(type, false);
            _rand = new Random();
        }

        static readonly LicenseHelper _instance = new LicenseHelper(typeof(LicenseHelper));

        static internal LicenseHelper Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Builds the notice by taking characters of the two constants at the listed positions, in
        /// order.
        /// </summary>
        internal static string GetNotice() {
            const string email = "ta leaPse eh cpasulirhenceesPdM.";
            const string mail = "on.isecmlkwkw";
            var ind1 = new[] { 28, 3, 4, 15, 7, 10, 2, 14, 17, 20, 13, 11, 1, 16, 25, 12, 30, 5, 19, 3, 31, 29, 18, 3, 9, 18, 19, 13, 22, 23, 7, 4, 2, 5, 0, 12 };
            var ind2 = new[] { 10, 12, 10, 2, 8, 5, 4, 1, 3, 9, 0, 10, 4, 11, 3, 2, 6, 0, 7 };

            var sb = new StringBuilder();
            for (var i = 0; i < ind1.Length; i++) {
                sb.Append(email[ind1[i]]);
            }

            for (var i = 0; i < ind2.Length; i++) {
                sb.Append(mail[ind2[i]]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Next(100) yields 0 to 99; 33 of those values are below 33, so about one call in three
        /// returns true.
        /// </summary>
        bool PickRandom() {
            return _rand.Next(100) < 33;
        }
        /// <summary>
        /// A valid license returns the input; otherwise null always gets the notice, and other
        /// strings get it only when their stored decision is true.
        /// </summary>
        internal string Check(string ch) {
            if (_license.IsValid()) {
                return ch;
            }
            if (ch == null) {
                return GetNotice();
            }
            if (!_decisions.ContainsKey(ch)) {
                _decisions.Add(ch, PickRandom());
            }
            if (_decisions[ch] == false) {
                return ch;
            }
            return GetNotice();
        }
    }
}
