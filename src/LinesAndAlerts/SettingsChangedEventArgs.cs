/*
 * Carries the result of a settings edit: whether it was confirmed, whether the line is global, and
 * whether alerts are on and with which sound. All of these are set at construction and read-only
 * afterwards.
 */
using System;

namespace LinesAndAlerts
{
	public delegate void SettingsChangedEventHandler(object sender, SettingsChangedEventArgs e);

	public class SettingsChangedEventArgs : EventArgs
    {
        //Private Data Members
        //
        private bool fIsOK;
        private bool fIsGlobalLine;
        private bool fAlertsEnabled;
        private string fAlertSound;

        //Accessors
        //
        public bool IsGlobalLine
        {
            get { return fIsGlobalLine; }
        }
        public bool AlertsEnabled
        {
            get { return fAlertsEnabled; }
        }
        public string AlertSound
        {
            get { return fAlertSound; }
        }

        public bool OK
        {
            get { return fIsOK; }
        }
        
        public SettingsChangedEventArgs(bool ok, bool global, bool alertsEnabled, string alertFile)
        {
            fIsOK = ok;
            fIsGlobalLine = global;
            fAlertsEnabled = alertsEnabled;
            // When alerts are off, the sound is stored as an empty string, so AlertSound never
            // returns the file passed in for a disabled alert.
            if (alertsEnabled)
                fAlertSound = alertFile;
            else
                fAlertSound = "";
        }
    }
}
