/*
 * Stateless conversions between metric and imperial units, each a single multiply or divide by a
 * fixed factor, so pairs such as ConvertHPToKW and ConvertKWToHP invert each other up to rounding.
 * getInchDimension combines ConvertMMToInch with the shared ConvertToDouble parser to rewrite a
 * bracketed pitch.
 */
using System;

namespace PTChainCalc.Classes
{
    public static class UnitConverter
    {
        public static double ConvertFToC(double f)
        {
            return (f - 32) * 5 / 9;
        }

        public static double ConvertHPToKW(double hp)
        {
            return hp * 0.745699872;
        }

        public static double ConvertKWToHP(double kw)
        {
            return kw / 0.745699872;
        }

        public static double ConvertInchToMM(double inch)
        {
            return inch * 25.4;
        }

        public static double ConvertMMToInch(double mm)
        {
            return mm / 25.4;
        }

        public static double ConvertMPaToPsi(double mpa)
        {
            return mpa * 145.0377;
        }

        public static double ConvertMdivideSToFootdevideMin(double mps)
        {
            // Example: 1 m/s / 0.3048 = 3.2808 ft/s, times 60 gives about 196.85 ft/min.
            return mps / 0.3048 * 60;
        }

        public static double ConvertNToLB(double n)
        {
            return n / 4.4482216;
        }

        public static double ConvertNmToLBFT(double nm)
        {
            return nm / 1.3558179;
        }

        /// <summary>
        /// Replaces the pitch in mm inside the brackets of a dimension name, e.g. "40-1 (12.7)",
        /// with the pitch in inches.
        /// </summary>
        public static string getInchDimension(string metricDimensionName)
        {
            // The name must contain "(" followed by ")"; without "(" start is -1 and the next
            // IndexOf throws.
            int start = metricDimensionName.IndexOf("(");
            int end = metricDimensionName.IndexOf(")", start);
            // For "40-1 (12.7)", start is 5 and end is 10, so the substring is "12.7", which gives
            // 0.5 in and the result "40-1 (0.5)"; ToString uses the current culture's decimal
            // separator.
            double inch = Math.Round(ConvertMMToInch(Utilities.Utilities.ConvertToDouble(metricDimensionName.Substring(start + 1, end - start - 1))), 3);
            return metricDimensionName.Substring(0, start + 1) + inch.ToString() + metricDimensionName.Substring(end);
        }
    }
}
