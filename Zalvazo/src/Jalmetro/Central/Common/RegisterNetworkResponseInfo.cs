/*
 * Extends ResponseInfo with a begin and end date, both DateTime.MinValue until set; nothing here
 * checks their order.
 */
using System;
using System.Xml.Serialization;

namespace Jalmetro.Central.Common
{
    public sealed class RegisterNetworkResponseInfo : ResponseInfo
    {

        private DateTime _BeginDate;
        private DateTime _EndDate;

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
    }
}
