/*
 * Keeps one static flag, true until some caller sets it otherwise, exposed through the
 * CheckForUpdateNeeded property.
 */
namespace PTChainCalc.Classes
{
    class CheckForUpdate
    {
        private static bool _CheckForUpdateNeeded = true;

        public static bool CheckForUpdateNeeded
        {
            get { return _CheckForUpdateNeeded; }
            set { _CheckForUpdateNeeded = value; }
        }
    }
}
