/*
 * xUnit tests that pin the numeric helpers of the calculation class to hand-checked values. They
 * cover strand-factor and table interpolation, centre distance and link count in both unit
 * systems, the power limit, motor torque and power, and reading tagged values from a saved text.
 * ImperialUnits is a process-wide setting, so each test starts and ends with it false, and
 * parallel runs are turned off for the whole assembly so tests cannot see each other's unit
 * choice.
 */
using System;
using System.Data;
using PTChainCalc.Properties;
using Xunit;
using Calc = PTChainCalc.Calculation.Calculation;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PTChainCalc.Tests
{
    public class CalculationTests : IDisposable
    {
        public CalculationTests()
        {
            Settings.Default.ImperialUnits = false;
        }

        public void Dispose()
        {
            Settings.Default.ImperialUnits = false;
        }

        [Fact]
        public void CAproxInterpolatesAndInverts()
        {
            // The strand multiplier list of a chain type: strands;factor pairs.
            Assert.Equal(1.35, Calc.CAprox("1;1;2;1.7;3;2.5", 1.5, false), 6);
            // Between the knots 1→1 and 2→1.7, the factor at 1.5 strands is 1 + 0.5·0.7 = 1.35;
            // exactly at a knot, the listed factor comes back unchanged.
            Assert.Equal(1.7, Calc.CAprox("1;1;2;1.7;3;2.5", 2, false), 6);
            Assert.Equal(2.5, Calc.CAprox("1;1;2;1.7;3;2.5", 3, false), 6);
            // With true the pairs are read the other way round, factor to strands, so 1.35 maps
            // back to 1.5.
            Assert.Equal(1.5, Calc.CAprox("1;1;2;1.7;3;2.5", 1.35, true), 6);
            // Above the last pair the last segment is extended.
            Assert.Equal(3.3, Calc.CAprox("1;1;2;1.7;3;2.5", 4, false), 6);
        }

        [Fact]
        public void LinearExtrapolatesOutsideTheKnots()
        {
            double[] x = { 10, 20, 30 };
            double[] y = { 100, 200, 400 };
            // Below 10 the first segment (slope 10) is extended: 100 − 5·10 = 50. Above 30 the
            // last segment (slope 20) is extended: 400 + 5·20 = 500.
            Assert.Equal(50, Calc.Linear(2, x, y, 5), 6);
            Assert.Equal(500, Calc.Linear(2, x, y, 35), 6);
        }

        private static DataView grid(int rows, int cols)
        {
            // Header row 0 holds the X knots in C2.., column C1 the Y knots; each body cell is X + Y.
            DataTable t = new DataTable();
            for (int c = 1; c <= cols; c++)
                t.Columns.Add("C" + c, typeof(double));
            for (int r = 0; r < rows; r++)
            {
                DataRow row = t.NewRow();
                for (int c = 1; c <= cols; c++)
                {
                    double x = c - 1, yv = 10 * r;
                    // X knots run 1..cols−1 and Y knots 10, 20, …; because each body cell is
                    // linear in X and Y, any bilinear interpolation inside the grid must return X
                    // + Y exactly.
                    row["C" + c] = r == 0 ? (c == 1 ? 0 : x) : (c == 1 ? yv : x + yv);
                }
                t.Rows.Add(row);
            }
            return t.DefaultView;
        }

        [Fact]
        public void tblAproxInterpolatesTheCoefficientGrids()
        {
            // X 2.5 lies between knots 2 and 3 and Y 25 between 20 and 30, so the expected value
            // is 2.5 + 25 = 27.5.
            Assert.Equal(27.5, Calc.tblAprox("SafetyS", 2.5, 25, "LILI", grid(5, 5)), 6);
        }

        [Fact]
        public void CenterDistanceAndLinksMetric()
        {
            // The expected values fit a = p/4·(L − (z1+z2)/2 + √((L − (z1+z2)/2)² −
            // 2·((z2−z1)/π)²)): for 120 links, 3.175·(86 + 84.627) ≈ 541.74 mm, and getChainLinks
            // turns that back into 120.
            Assert.Equal(541.741031, Calc.getCenterDistance(120, 17, 51, 12.7), 5);
            Assert.Equal(120, Calc.getChainLinks(541.741031, 17, 51, 12.7));
            // For 20 links, (−15)² − 2·(50/π)² is negative, so the root, and with it the distance,
            // is NaN.
            Assert.True(double.IsNaN(Calc.getCenterDistance(20, 10, 60, 12.7)));
        }

        [Fact]
        public void CenterDistanceAndLinksImperial()
        {
            Settings.Default.ImperialUnits = true;
            // With equal sprockets the root term is just L − z, giving 12.7/4·2·(100 − 20) = 508
            // mm, which is reported as 20 in when ImperialUnits is set.
            Assert.Equal(20, Calc.getCenterDistance(100, 20, 20, 12.7), 6);
            Assert.Equal(100, Calc.getChainLinks(20, 20, 20, 12.7));
        }

        [Fact]
        public void TransferredPowerTakesTheSmallerLimit()
        {
            // Below the crossing speed the link-plate limit rules, above it the roller limit.
            Assert.Equal(4.602029, power(19, 38, 1000, 500, "A", 12.7), 5);
            Assert.Equal(3.668283, power(19, 38, 3000, 1500, "A", 12.7), 5);
            // Swapping the driving and driven sprockets and speeds, and changing type A to B, is
            // expected to leave the power unchanged.
            Assert.Equal(power(19, 38, 1000, 500, "A", 12.7), power(38, 19, 500, 1000, "B", 12.7), 9);
            // Types that are not listed are rated at half their pitch.
            Assert.Equal(power(19, 38, 1000, 500, "A", 12.7), power(19, 38, 1000, 500, "F", 25.4), 9);
        }

        private static double power(double z1, double z2, double n1, double n2, string type, double pitch)
        {
            // Only teeth, speeds, type and pitch vary between calls; all other arguments are fixed
            // here.
            return Calc.getTransfferedPower(z1, z2, n1, n2, type, 1.08, 0.9, 3.0, 0.07, 1.5, 0.8, 0, 0.004, 17.0, pitch, 15000);
        }

        [Fact]
        public void MotorTorqueAndPower()
        {
            // Metric torque is 9550·10/1000 = 95.5; imperial uses 5252, giving 52.52, and
            // getMotorPower inverts each one back to 10.
            Assert.Equal(95.5, Calc.getMotorTorque(10, 1000), 6);
            Assert.Equal(10, Calc.getMotorPower(95.5, 1000), 6);
            Settings.Default.ImperialUnits = true;
            Assert.Equal(52.52, Calc.getMotorTorque(10, 1000), 6);
            Assert.Equal(10, Calc.getMotorPower(52.52, 1000), 6);
        }

        [Fact]
        public void StringFromFileReadsTaggedValues()
        {
            string file = "[RP][VALUE] 5.5 [/VALUE][/RP][SF][VALUE]1.2[/VALUE][/SF]";
            // The value between the VALUE tags inside the named tag is returned with its
            // surrounding spaces trimmed, and a tag that is absent gives "".
            Assert.Equal("5.5", Calc.getStringFromFile(file, "RP", true));
            Assert.Equal("1.2", Calc.getStringFromFile(file, "SF", false));
            Assert.Equal("", Calc.getStringFromFile(file, "CD", true));
        }
    }
}
