/*
 * Builds a pl-PL culture and installs it as the current thread's formatting culture.
 */
using System.Globalization;
using System.Threading;

namespace CALSANIX.Engine
{
    public static class CALSANIXCultureManager
    {
        public static CultureInfo CreateCALSANIXCulture()
        {
            // Passing false for useUserOverride ignores the machine's regional settings, so the
            // formats are the stock Polish ones.
            CultureInfo culture = new CultureInfo("pl-PL",false);

            return culture;
        }

        public static void InitCulture()
        {
            // Only CurrentCulture is set; CurrentUICulture is left as it was.
            Thread.CurrentThread.CurrentCulture = CreateCALSANIXCulture();
        }
    }
}
