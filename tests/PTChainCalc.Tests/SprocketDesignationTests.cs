/*
 * xUnit tests for sprocket designation lookup and the sprocket-exists check, run against a two-row
 * in-memory catalogue of 19-tooth, 12.7 mm sprockets. Results depend on the static option flags
 * cbA, cbB, cbC, cbTB and cbH in Settings and on the static Calc.numRows. Every test therefore
 * starts from option A alone, and Dispose restores that state and sets numRows back to 0.
 */
using System;
using System.Data;
using PTChainCalc.Properties;
using Xunit;
using Calc = PTChainCalc.Calculation.Calculation;

namespace PTChainCalc.Tests
{
    public class SprocketDesignationTests : IDisposable
    {
        private readonly DataView vSprockets;

        public SprocketDesignationTests()
        {
            options(true, false, false, false, false);
            DataTable t = new DataTable();
            t.Columns.Add("pitch", typeof(double));
            t.Columns.Add("noteeth", typeof(int));
            t.Columns.Add("type", typeof(string));
            t.Columns.Add("pbtb", typeof(string));
            t.Columns.Add("chaintype", typeof(string));
            t.Columns.Add("numrows", typeof(int));
            t.Columns.Add("dsgn", typeof(string));
            t.Rows.Add(12.7, 19, "A", "PB", "A,B", 1, "PHS 40-1A19");
            t.Rows.Add(12.7, 19, "B", "TB", "A,B", 1, "PHS 40-1TB19");
            vSprockets = t.DefaultView;
        }

        public void Dispose()
        {
            options(true, false, false, false, false);
            Calc.numRows = 0;
        }

        private static void options(bool a, bool b, bool c, bool tb, bool h)
        {
            Settings.Default.cbA = a;
            Settings.Default.cbB = b;
            Settings.Default.cbC = c;
            Settings.Default.cbTB = tb;
            Settings.Default.cbH = h;
        }

        [Fact]
        public void CatalogueDesignationIsTakenAndTheFilterCleared()
        {
            // A catalogue hit on chain id, strands, pitch, type and teeth returns its dsgn, and
            // RowFilter is expected to be cleared afterwards so the shared view can be queried
            // again.
            Assert.Equal("PHS 40-1A19", Calc.getCALNORASprocketDesignation("40-1", 1, 12.7, "A", 19, vSprockets));
            Assert.Equal("", vSprockets.RowFilter);
            options(true, true, false, true, true);
            // With B, TB and H set, the expected text differs from the catalogue's "PHS 40-1TB19"
            // by an H placed before the teeth count.
            Assert.Equal("PHS 40-1TBH19", Calc.getCALNORASprocketDesignation("40-1", 1, 12.7, "A", 19, vSprockets));
        }

        [Fact]
        public void DesignationIsBuiltWhenTheCatalogueHasNone()
        {
            // Chain id "x" matches no catalogue row, so the expected name is composed from pitch,
            // strands, type letter and teeth, and cbH adds an H before the teeth count.
            Assert.Equal("PHS 40-1A21", Calc.getCALNORASprocketDesignation("x", 1, 12.7, "A", 21, vSprockets));
            options(true, false, false, false, true);
            Assert.Equal("PHS 40-1AH21", Calc.getCALNORASprocketDesignation("x", 1, 12.7, "A", 21, vSprockets));
            options(true, false, false, false, false);
            // Two strands with only option A set and no catalogue row are expected to give "No
            // data".
            Assert.Equal("No data", Calc.getCALNORASprocketDesignation("x", 2, 12.7, "A", 21, vSprockets));
            options(false, true, false, false, false);
            // Type D with option B is expected under the 08B name with a B suffix; at 19 teeth an
            // H appears even though cbH is off, while at 30 teeth it does not.
            Assert.Equal("PHS 08B-2BH19", Calc.getCALNORASprocketDesignation("x", 2, 12.7, "D", 19, vSprockets));
            Assert.Equal("PHS 08B-2B30", Calc.getCALNORASprocketDesignation("x", 2, 12.7, "D", 30, vSprockets));
            options(false, false, true, true, false);
            Assert.Equal("PHS 40-3TB30", Calc.getCALNORASprocketDesignation("x", 3, 12.7, "A", 30, vSprockets));
            options(false, false, false, false, false);
            // With no option set, the expected designation is empty.
            Assert.Equal("", Calc.getCALNORASprocketDesignation("x", 1, 12.7, "A", 30, vSprockets));
        }

        [Fact]
        public void SprocketExistsOnlyForTheSelectedOptionsAndStrands()
        {
            // A 19-tooth row exists for the selected option, but a 20-tooth row does not.
            Assert.True(Calc.isCALNORASprockets(12.7, "B", 19, vSprockets));
            Assert.False(Calc.isCALNORASprockets(12.7, "B", 20, vSprockets));
            Calc.numRows = 2;
            // With numRows at 2, the one-strand catalogue rows no longer count as a match.
            Assert.False(Calc.isCALNORASprockets(12.7, "B", 19, vSprockets));
            Calc.numRows = 0;
            options(true, false, false, true, false);
            // Type A with cbA and cbTB set is found, and the filter is again left empty.
            Assert.True(Calc.isCALNORASprockets(12.7, "A", 19, vSprockets));
            Assert.Equal("", vSprockets.RowFilter);
        }
    }
}
