/*
 * Holds the outcome of a service call, a numeric code with its message, and any authentication
 * token issued with its expiry time.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using Jalmetro.Central.Common.Utils;

namespace Jalmetro.Central.Common
{
    public class ResponseInfo
    {
        #region Variables

        /// <summary>
        /// Until a caller assigns them, the code and message stay at 999999999 and "Unknown Error",
        /// so a response that was never filled in reports an error.
        /// </summary>
        long _ResponseCode = 999999999;
        string _ResponseMessage = "Unknown Error";
        /// <summary>
        /// DateTime.MinValue and an empty string mean no token has been assigned yet.
        /// </summary>
        DateTime _TokenExpiration = DateTime.MinValue;
        string _Token = string.Empty;

        #endregion

        #region Public Properties

        public long ResponseCode
        {
            get { return _ResponseCode; }
            set { _ResponseCode = value; }
        }

        public string ResponseMessage
        {
            get { return _ResponseMessage; }
            set { _ResponseMessage = value; }
        }

        /// <summary>
        /// The authentication token used when calling SDN methods.
        /// </summary>
        public string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        /// <summary>
        /// The date/time that the token expires.
        /// </summary>
        public DateTime TokenExpiration
        {
            get { return _TokenExpiration; }
            set { _TokenExpiration = value; }
        }
        #endregion
    }

}
