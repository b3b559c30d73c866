/*
 * Forwards log, warning and error messages to tGame's matching methods, either as given plus a
 * newline or prefixed with the sender's name.
 */
using UnityEngine;

namespace Quamebex
{
    public static class tLogger 
    {
        public static void fLog(string log)
        {
            tGame.fLog(log + "\n");
        }

        /// <summary>
        /// For a GameObject named Player and log "Hit" this sends "(Player): Hit", with no trailing
        /// newline added.
        /// </summary>
        public static void fLog(GameObject sender, string log)
        {
            tGame.fLog("(" + sender.name + "): " + log);
        }

        public static void fLogWarning(string log)
        {
            tGame.fWarning(log + "\n");
        }

        public static void fLogWarning(GameObject sender, string log)
        {
            tGame.fWarning("(" + sender.name + "): " + log);
        }

        public static void fLogError(string log)
        {
            tGame.fError(log + "\n");
        }

        public static void fLogError(GameObject sender, string log)
        {
            tGame.fError("(" + sender.name + "): " + log);
        }
    }
}
