/*
 * Routes application lookups to two registered callbacks, one taking only the ID and one also
 * taking a keep-looking flag.
 */
using Jalmetro.Central.Common;

namespace Jalmetro.Central.Common
{
    public static class XMLCacheConnection
    {
        public delegate ApplicationInfoEx XMLCacheCallback(string ApplicationID);

        private static XMLCacheCallback Callback;

        public delegate ApplicationInfoEx XMLCacheCallback2(string ApplicationID, bool KeepLookingForValidRegistration);

        private static XMLCacheCallback2 Callback2;


        public static void Initalize(XMLCacheCallback CallbackFunction, XMLCacheCallback2 CallbackFunction2)
        {
            // Each callback is stored only if none is set yet, so later calls to Initalize cannot
            // replace it; passing null leaves that slot open for a later call.
            if(Callback == null)
            {
                Callback = CallbackFunction;
            }

            if (Callback2 == null)
            {
                Callback2 = CallbackFunction2;
            }
        }

        public static ApplicationInfoEx GetApplicationEx(string ApplicationID)
        {
            // Without a registered callback the caller gets a new, empty ApplicationInfoEx instead
            // of null.
            if (Callback == null) { return new ApplicationInfoEx(); }

            return Callback(ApplicationID);
        }

        public static ApplicationInfoEx GetApplicationEx(string ApplicationID, bool KeepLookingForValidRegistration)
        {
            if (Callback2 == null) { return new ApplicationInfoEx(); }

            return Callback2(ApplicationID, KeepLookingForValidRegistration);
        }
    }
}
