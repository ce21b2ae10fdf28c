/*
 * Records one registration: the application and network it belongs to, the account email, serial
 * number and type, the period it covers, and flags for validity and private beta access. Three of
 * its string setters lowercase their input. Values read back may therefore differ in case from
 * what was assigned.
 */
using System;

namespace Jalmetro.Central.Common
{
    [Serializable()]  
    public sealed class RegistrationInfo
    {
        private string _ApplicationID = string.Empty;
        private long _ApplicationNetworkID;
        /// <summary>
        /// Convert.ToDateTime(null) gives DateTime.MinValue, the same as an unassigned DateTime.
        /// </summary>
        private DateTime _BeginDate = Convert.ToDateTime(null);
        private DateTime _EndDate = Convert.ToDateTime(null);
        private string _Email = string.Empty;
        private string _NetworkID = string.Empty;
        private bool _PrivateBetaAccess;
        private int _RegistrationID;
        private RegistrationTypes _RegistrationType;
        private string _SerialNumber = string.Empty;
        private bool _Valid;

        /// <summary>
        /// Application ID (example ImpulsePC)
        /// </summary>
        public string ApplicationID
        {
            get { return (_ApplicationID); }
            // Stored lowercased with the current culture, so "Abc" is kept as "abc"; assigning
            // null throws a NullReferenceException because ToLower is called on it.
            set { _ApplicationID = value.ToLower(); }
        }

        /// <summary>
        /// Application Network ID
        /// </summary>
        public long ApplicationNetworkID
        {
            get { return (_ApplicationNetworkID); }
            set { _ApplicationNetworkID = value; }
        }

        public DateTime BeginDate
        {
            get { return (_BeginDate); }
            set { _BeginDate = value; }
        }

        public DateTime EndDate
        {
            get { return (_EndDate); }
            set { _EndDate = value; }
        }

        public string Email
        {
            get { return (_Email); }
            // Lowercased like ApplicationID, with the same throw on null.
            set { _Email = value.ToLower(); }
        }


        public string NetworkID
        {
            get { return (_NetworkID); }
            // Also lowercased; SerialNumber, by contrast, is stored exactly as given.
            set { _NetworkID = value.ToLower(); }
        }

        public bool PrivateBetaAccess
        {
            get { return (_PrivateBetaAccess); }
            set { _PrivateBetaAccess = value; }
        }

        public int RegistrationID
        {
            get { return (_RegistrationID); }
            set { _RegistrationID = value; }
        }

        public RegistrationTypes RegistrationType
        {
            get { return (_RegistrationType); }
            set { _RegistrationType = value; }
        }

        public string SerialNumber
        {
            get { return (_SerialNumber); }
            set { _SerialNumber = value; }
        }

        public bool Valid
        {
            get { return (_Valid); }
            set { _Valid = value; }
        }
    }
}
