/*
 * Named alarm action values; Display and Audio are shared instances, and Alarm parsing creates new
 * instances from header text.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    [Serializable]
    public class AlarmAction : BasicConstant
    {
        #region creation

        internal AlarmAction(string name) : base(name)
        {
        }

        #endregion

        #region Constants

        public static AlarmAction Display = new AlarmAction("Display");

        public static AlarmAction Audio = new AlarmAction("Audio");

        #endregion
    }
}
