/*
 * Extends ResponseInfo with account fields: a numeric ID and a GUID string, names, email, two
 * access flags, nickname, popular network, token booster and a list of registrations.
 */
using System.Xml.Serialization;

namespace Jalmetro.Central.Common
{
    public sealed class ValidateAccountResponseInfo : ResponseInfo
    {
        private int _AccountID;
        private string _AccountGuid = string.Empty;
        private string _Email = string.Empty;
        private string _FirstName = string.Empty;
        private string _LastName = string.Empty;
        private bool _EmailValidated;
        private bool _HasTestServerAccess;
        private string _PopularNetwork = string.Empty;
        /// <summary>
        /// Unlike the string fields, which start empty, this starts null, so callers must check it
        /// before walking the registrations.
        /// </summary>
        private RegistrationsList _Registrations;
        private string _NickName = string.Empty;
        private string _TokenBooster = string.Empty;


        public int AccountID
        {
            get { return (_AccountID); }
            set { _AccountID = value; }
        }

        public string AccountGuid
        {
            get { return (_AccountGuid); }
            set { _AccountGuid = value; }
        }

        public string FirstName
        {
            get { return (_FirstName); }
            set { _FirstName = value; }
        }

        public string LastName
        {
            get { return (_LastName); }
            set { _LastName = value; }
        }

        public string Email
        {
            get { return (_Email); }
            // Stored as given, without the lowercasing that RegistrationInfo applies to its Email.
            set { _Email = value; }
        }

        public bool EmailValidated
        {
            get { return (_EmailValidated); }
            set { _EmailValidated = value; }
        }

        /// <summary>
        /// Defaults to false, like EmailValidated, until set.
        /// </summary>
        public bool HasTestServerAccess
        {
            get { return (_HasTestServerAccess); }
            set { _HasTestServerAccess = value; }
        }

        public string PopularNetwork
        {
            get { return (_PopularNetwork); }
            set { _PopularNetwork = value; }
        }

        public RegistrationsList Registrations
        {
            get { return (_Registrations); }
            set { _Registrations = value; }
        }

        public string NickName
        {
            get { return (_NickName); }
            set { _NickName = value; }
        }
        public string TokenBooster
        {
            get { return (_TokenBooster); }
            set { _TokenBooster = value; }
        }
    }
}
