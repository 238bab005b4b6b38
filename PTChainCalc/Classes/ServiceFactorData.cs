using System.Collections;

namespace PTChainCalc.Classes
{
    /// <summary>
    /// The last choices of the service-factor dialog, kept while the program runs.
    /// </summary>
    static class ServiceFactorData
    {
        public static string sf;
        public static ArrayList addsf = new ArrayList();
    }
}
