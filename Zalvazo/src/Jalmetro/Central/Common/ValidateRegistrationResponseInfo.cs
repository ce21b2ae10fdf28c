/*
 * Extends ResponseInfo with a RegistrationInfo that starts as a new instance, so Registration is
 * non-null unless set to null.
 */
namespace Jalmetro.Central.Common
{
    public sealed class ValidateRegistrationResponseInfo : ResponseInfo
    {
        private RegistrationInfo _Registration = new RegistrationInfo();

        public RegistrationInfo Registration
        {
            get { return _Registration; }
            set { _Registration = value; }
        }
    }
}
