/*
 * Provides the chain calculator's numeric and lookup routines as static methods. Tables come from
 * the Jet database file PTChainsCalc.mdb in the application folder, loaded into DataViews by
 * getViewForCalculation. CAprox and tblAprox turn a semicolon-separated point list or a
 * two-dimensional table into knot arrays and hand them to Linear, the shared piecewise-linear
 * interpolator. The power, center distance, link count and torque formulas read
 * Settings.Default.ImperialUnits to pick units or constants. The sprocket methods set RowFilter on
 * the caller's DataView and read the first match. numRows is static state that isCALNORASprockets
 * reads on every call.
 */
using System;
using System.Linq;
using System.Data;
using PTChainCalc.Utilities;
using PTChainCalc.Properties;
using System.Data.OleDb;

namespace PTChainCalc.Calculation
{
    public static class Calculation
    {
        /// <summary>
        /// Token separator for CAprox. It is also appended to the input so that the last token ends
        /// like the others.
        /// </summary>
        private static string SEMICOLON = ";";
        /// <summary>
        /// This method creates a data view based on the parameter query
        /// </summary>
        /// <param name="query">The query used for filling the DataView object</param>
        /// <returns>A DataView object filled accordine to the query parameter</returns>
        public static DataView getViewForCalculation(string query)
        {
            // Jet 4.0 OLE DB connection to PTChainsCalc.mdb in the executable's folder. It is not
            // opened here because DataAdapter.Fill opens a closed connection itself and closes it
            // again after filling.
            OleDbConnection dbConn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                                                         AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            // The query text runs exactly as passed in; no parameters are bound.
            OleDbDataAdapter dadap = new OleDbDataAdapter(query, dbConn);
            DataSet recordset = new DataSet();
            dadap.Fill(recordset);
            // Only the first table of the filled DataSet is returned, as its default view, so
            // RowFilter values set by later methods apply to this view.
            return recordset.Tables[0].DefaultView;
        }

        /// <summary>
        /// This method calculates the wished parameter using aproximation
        /// </summary>
        /// <param name="InputList">The given values of sthe inout and output parameter</param>
        /// <param name="ReqVal">The wished value of the input or output parameter</param>
        /// <param name="inverse">The parameter that tell us if the given parameter is input or output</param>
        public static double CAprox(string InputList, double ReqVal, bool inverse)
        {
            string list;
            // Knot arrays for Linear. Index 0 is left at 0, so every curve gets an extra knot at
            // (0,0). Parsed pairs fill indices 1 to 99, so a list with more than 99 pairs would
            // run past the end.
            double[] x = new double[100];
            double[] y = new double[100];
            int i = 0;
            for (i = 0; i < 100; i++)
            {
                x[i] = 0;
                y[i] = 0;
            }
            // Example: "10;5;20;8" becomes "10;5;20;8;", so the final 8 is converted too.
            list = InputList + SEMICOLON;
            double Input;
            int tokenLength;
            int n = 1;
            int m = 1;
            tokenLength = 0;
            x[0] = 0;
            y[0] = 0;
            for (i = 0; i < list.Length; i++)
            {
                if (SEMICOLON.Equals(list.Substring(i, 1)))
                {
                    // tokenLength counts the characters since the last separator, so this substring is
                    // the token just ended.
                    Input = Utilities.Utilities.ConvertToDouble(list.Substring(i - tokenLength, tokenLength));
                    // n == m means an x value is expected: it goes into x[n] and n moves one
                    // ahead. The next token goes into y[m] and m catches up to n. For "10;5;20;8"
                    // this gives x[1]=10, y[1]=5, x[2]=20, y[2]=8 and ends with n = m = 3.
                    if (n == m)
                    {
                        x[n] = Input;
                        n = (n + 1);
                    }
                    else
                    {
                        y[m] = Input;
                        m = n;
                    }
                    tokenLength = 0;
                }
                else
                {
                    tokenLength = tokenLength + 1;
                }
            }
            // After parsing, m is one past the last pair index, so Linear gets m - 1 as its last
            // knot.
            if (inverse)
            {
                // inverse swaps the arrays, so ReqVal is located among the y values, which must
                // then be ascending, and the matching x is returned. With knots
                // (0,0),(10,5),(20,8), ReqVal 6.5 returns 10 + (10/3) * 1.5 = 15.
                return Linear(m - 1, y, x, ReqVal);
            }
            else
            {
                // Forward lookup: with the same knots, ReqVal 15 falls between 10 and 20 and gives
                // 5 + 0.3 * 5 = 6.5.
                return Linear(m - 1, x, y, ReqVal);
            }
        }

        /// <summary>
        /// This method calculates the lineare interpolation for a point in a given plane
        /// </summary>
        public static double Linear(int i, double[] x, double[] Y, double inputx)
        {
            // i is the index of the last knot, and x[0..i] must be ascending for the segment
            // search to find a bracket. Below x[0] and above x[i] the end segments are extended;
            // inside, the bracketing segment is interpolated. At least two knots (i >= 1) are
            // needed, because each end reads its neighbour.
            double a;
            // Stays 0 when no branch assigns it, for example when inputx is NaN and every
            // comparison is false.
            double outputy = 0;
            if (inputx < x[0])
            {
                // Extrapolates backwards along the first segment. With knots (0,0),(10,5), inputx
                // -4 gives 0 - 0.5 * 4 = -2.
                a = (Y[1] - Y[0]) / (x[1] - x[0]);
                outputy = Y[0] - a * (x[0] - inputx);
                return outputy;
            }
            else
            {
                // Segments are half-open, [x[j], x[j+1]). A value equal to an inner knot is taken
                // by the segment that starts there, and the last knot x[i] is handled after the
                // loop. A zero-width segment from a repeated x value never matches.
                for (int j = 0; j <= i - 1; j++)
                {
                    if (x[j] <= inputx & inputx < x[j + 1])
                    {
                        if (inputx == x[j])
                        {
                            outputy = Y[j];
                        }
                        else
                        {
                            a = (Y[j + 1] - Y[j]) / (x[j + 1] - x[j]);
                            outputy = Y[j] + a * (inputx - x[j]);
                        }
                        return outputy;
                    }
                }
                // An exact hit on the last knot returns its stored value. Larger inputs
                // extrapolate along the last segment: knots (10,5),(20,8) and inputx 30 give 8 +
                // 0.3 * 10 = 11.
                if (inputx == x[i])
                {
                    outputy = Y[i];
                    return outputy;
                }
                else if (inputx > x[i])
                {
                    a = (Y[i] - Y[i - 1]) / (x[i] - x[i - 1]);
                    outputy = Y[i] + a * (inputx - x[i]);
                }
                return outputy;
            }
        }

        /// <summary>
        /// This method using a doage plot calculates a table
        /// </summary>
        public static double tblAprox(string TblRange, double Xval, double Yval, string AproxType, DataView v)
        {
            // Reduces a two-dimensional table to one value with two passes of Linear. Each table
            // row is first interpolated at Xval across the column headings, then the resulting
            // column of values is interpolated at Yval against the row headings.
            double ReqVal = 0;
            double[,] Range1 = new double[100, 100];
            double[] XinputList = new double[100];
            double[] tmpList = new double[100];
            double[] Range2 = new double[100];
            double[] StressLst = new double[100];
            int nrcol = 0;
            int nrrow = 0;
            int i, j;
            // The table name fixes how much of v is read. nrcol and nrrow include the heading
            // column and heading row, so SafetyS gives a 4 by 4 grid of values. Any other name
            // leaves both counts at 0.
            switch (TblRange)
            {
                case "SafetyS":
                    nrcol = 5;
                    nrrow = 5;
                    break;
                case "SafetyD":
                    nrcol = 8;
                    nrrow = 11;
                    break;
                case "BPressure":
                    nrcol = 10;
                    nrrow = 23;
                    break;
                case "PFriction":
                    nrcol = 6;
                    nrrow = 5;
                    break;
                default: break;
            }
            // Row 0, columns C2 to Cnrcol, holds the X headings. They are stored from index 1, so
            // index 0 stays 0 and each row curve starts at the knot (0,0). v must have columns C1
            // to Cnrcol and at least nrrow rows.
            for (i = 2; i <= nrcol; i++)
            {
                XinputList[i - 1] = Utilities.Utilities.ConvertToDouble(v[0]["C" + i.ToString()].ToString());
            }
            // Column C1 of rows 1 to nrrow-1 holds the Y headings, stored in Range2 at the same
            // row index. Range2[0] stays 0 as the origin knot of the second pass.
            for (i = 2; i <= nrrow; i++)
            {
                Range2[i - 1] = Utilities.Utilities.ConvertToDouble(v[i - 1]["C1"].ToString());
            }
            for (i = 2; i <= nrrow; i++)
            {
                for (j = 2; j <= nrcol; j++)
                {
                    // Range1[i, j] holds DataView row i, column C(j+1), so the indices line up
                    // with the heading arrays.
                    Range1[i - 1, j - 1] = Utilities.Utilities.ConvertToDouble(v[i - 1]["C" + j.ToString()].ToString());
                }
            }
            // First pass: StressLst[1..nrcol-1] takes row i, and StressLst[0] stays 0. For
            // example, X headings 1 and 2 with cells 10 and 20 and Xval 1.5 give 15 for that row.
            for (i = 1; i <= nrrow - 1; i++)
            {
                for (j = 1; j <= nrcol - 1; j++)
                {
                    StressLst[j] = Range1[i, j];
                }
                tmpList[i] = Linear(nrcol - 1, XinputList, StressLst, Xval);
            }
            // Second pass over the per-row results against the Y headings. tmpList[0] is 0 and
            // pairs with Range2[0] = 0.
            ReqVal = Linear(nrrow - 1, Range2, tmpList, Yval);
            return ReqVal;
        }

        /// <summary>
        /// Returns the trimmed text between "[delimitator][VALUE]" and "[/VALUE][/delimitator]".
        /// Only the first occurrence of each tag counts. A missing tag or a null s makes Substring
        /// throw, and the catch then returns an empty string.
        /// </summary>
        public static string getStringFromFile(string s, string delimitator, bool number)
        {
            string data = "";
            try
            {
                // The substring runs from the start of the opening tag up to the closing tag, so
                // it still holds the opening tag, which Replace removes. Example: "[P][VALUE] 12.7
                // [/VALUE][/P]" with delimitator "P" yields " 12.7 ", then "12.7" after Trim.
                data = s.Substring(s.IndexOf("[" + delimitator + "][VALUE]"),
                                   s.IndexOf("[/VALUE][/" + delimitator + "]") -
                                   s.IndexOf("[" + delimitator + "][VALUE]")).Replace(
                                   "[" + delimitator + "][VALUE]", "");
                data = data.Trim();
                if (number == false)
                    return data;
                else
                    return data;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Computes two power limits, p1W and p2W, from the smaller tooth count and the higher
        /// speed of the pair, and returns the smaller one. The chain type decides how the pitch is
        /// scaled. The C and K arguments are exponents and factors supplied by the caller.
        /// </summary>
        public static double getTransfferedPower(double z1, double z2, double n1, double n2, string ChainType, double C1, double C2, double C3, double C4, double C5, double C6, double C7, double K1, double K2, double pitch, double Life)
        {
            double z;
            // z is the lower tooth count and n the higher speed. For teeth 17 and 51 at 1450 and
            // 483 rpm, the formulas use z = 17 and n = 1450.
            if (z1 > z2)
                z = z2;
            else z = z1;
            double n;
            if (n1 > n2) n = n1;
            else n = n2;
            double p1W;
            double p2W;
            double p;
            switch (ChainType)
            {
                case "A":
                case "B":
                case "D":
                case "E":
                case "I":
                case "J":
                case "K":
                case "L":
                case "M":
                case "N":
                    // pitch / 25.4 converts millimetres to inches, so a 12.7 mm pitch enters as
                    // 0.5 for these chain types.
                    p1W = K1 * Math.Pow(z, C1) * Math.Pow(n, C2) * Math.Pow(pitch / 25.4, C3 - C4 * pitch / 25.4) * 0.7454;
                    // Life enters as 15000 / Life raised to C4. A Life of 15000 leaves this factor
                    // at 1, and with a positive C4 a longer life lowers p2W.
                    p2W = 1000 * K2 * Math.Pow(z / n, C5) * Math.Pow(pitch / 25.4, C6) * Math.Pow(15000 / Life, C4) * 0.7454;
                    break;
                default:
                    // Every other chain type uses half the pitch, so 12.7 mm enters as 0.25.
                    p1W = K1 * Math.Pow(z, C1) * Math.Pow(n, C2) * Math.Pow(pitch / 2 / 25.4, C3 - C4 * pitch / 2 / 25.4) * 0.7454;
                    p2W = 1000 * K2 * Math.Pow(z / n, C5) * Math.Pow(pitch / 2 / 25.4, C6) * Math.Pow(15000 / Life, C4) * 0.7454;
                    break;
            }
            if (p1W > p2W)
                p = p2W;
            else p = p1W;
            return p;
        }

        public static double getCenterDistance(double ChLinks, double z1, double z2, double pitch)
        {
            double dc = 0;
            // With imperial units the pitch is converted to inches first, so the result is in
            // inches; otherwise it keeps the unit of pitch.
            if (Settings.Default.ImperialUnits)
                pitch = Classes.UnitConverter.ConvertMMToInch(pitch);
            // Solves the chain-length relation for the center distance: (L - (z1+z2)/2 + sqrt((L -
            // (z1+z2)/2)^2 - 8((z2-z1)/2π)^2)) * pitch / 4. Example: 100 links, 20 and 20 teeth
            // and pitch 12.7 give 0.25 * (80 + 80) * 12.7 = 508. Too few links make the root's
            // argument negative and the result NaN.
            dc =
                        0.25 * (ChLinks - (z2 + z1) / 2 +
                                Math.Pow(Math.Pow(ChLinks - (z2 + z1) / 2, 2) - 8 * Math.Pow(z2 - z1, 2) / (4 * Math.Pow(Math.PI, 2)), 0.5)) * pitch;
            return dc;
        }

        public static double getMotorTorque(double mp, double speed)
        {
            double mt = 0;
            // The constant depends on the unit setting. getMotorPower uses the same constants, so
            // each method undoes the other. Metric example: 10 * 9550 / 1450 ≈ 65.86. A speed of 0
            // does not throw; the double division yields infinity or NaN.
            if (Settings.Default.ImperialUnits)
                mt = mp * 5252 / speed;
            else mt = mp * 9550 / speed;
            return mt;
        }

        public static double getMotorPower(double mt, double speed)
        {
            double mp = 0;
            // Metric example: torque 65.86 at 1450 gives 65.86 * 1450 / 9550 ≈ 10.
            if (Settings.Default.ImperialUnits)
                mp = mt * speed / 5252;
            else mp = mt * speed / 9550;
            return mp;
        }

        public static double getChainLinks(double cd, double driver, double driven, double pitch)
        {
            // Only the center distance is converted back to millimetres; pitch is used as given.
            if (Settings.Default.ImperialUnits)
                cd = Classes.UnitConverter.ConvertInchToMM(cd);
            double oChLinks = 0;
            // Link count for a center distance: 2C/p + (z1+z2)/2 + ((z2-z1)/2π)^2 * p/C. With C
            // 508, pitch 12.7 and 20 and 20 teeth it gives 80 + 20 + 0 = 100, which returns the
            // example in getCenterDistance.
            double a = 2 * cd / pitch + (driver + driven) / 2 + Math.Pow((driven - driver) / (2 * Math.PI), 2) * pitch / cd;
            // Adding 0.5 before truncating rounds to the nearest whole link, with halves going up:
            // 99.5 becomes 100 and 99.49 becomes 99.
            oChLinks = Math.Truncate(a + 0.5);
            return oChLinks;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal of a RowFilter
        /// expression. null passes through unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a sprocket designation for the given pitch, tooth count, chain type and strand
        /// count. If vSprockets has a matching row, the first row's dsgn is used. Otherwise the
        /// designation is composed from a pitch-based chain number and the type check boxes in
        /// Settings.
        /// </summary>
        public static string getCALNORASprocketDesignation(string number, int nostrands, double pitch, string chaintype, double z, DataView vSprockets)
        {
            String r;
            string filter;

            // A decimal comma produced by the culture becomes a point, because RowFilter
            // expressions read a point as the decimal separator.
            filter = "pitch = " + pitch.ToString().Replace(",", ".") + " and noteeth = " + z;
            filter += " and type in ('A', 'B', 'C')";
            // Unchecked types are removed from the A, B, C set. With no box checked, no row can
            // match and the fallback runs.
            if (Settings.Default.cbA == false) filter += " and type <> 'A'";
            if (Settings.Default.cbB == false) filter += " and type <> 'B'";
            if (Settings.Default.cbC == false) filter += " and type <> 'C'";
            if (Settings.Default.cbTB == true) filter += " and pbtb = 'TB'";
            else filter += " and pbtb = 'PB'";
            // chaintype is matched as a substring, so rows whose chaintype contains it anywhere
            // qualify.
            filter = filter + " and chaintype like '%" + EscapeFilterValue(chaintype) + "%'";
            filter = filter + " and numrows = " + nostrands;
            vSprockets.RowFilter = filter;
            if (vSprockets.Count > 0)
            {
                // With H checked, the stored designation is rewritten. For TB rows, TB becomes
                // TBH; for other rows, H is added after A, after a strand B such as -2B, and after
                // C. The final HH replacement undoes doubling, so "-2BH" stays "-2BH" instead of
                // "-2BHH".
                if (Settings.Default.cbH)
                {
                    if (Settings.Default.cbTB)
                        r = vSprockets[0]["dsgn"].ToString().Replace("TB", "TBH").Replace("HH", "H");
                    else r = vSprockets[0]["dsgn"].ToString().Replace("A", "AH").Replace("-1B", "-1BH").Replace("-2B", "-2BH").Replace("-3B", "-3BH").Replace("C", "CH").Replace("HH", "H");
                }
                else
                    r = vSprockets[0]["dsgn"].ToString();
            }
            else
                r = "";
            // Cleared before returning or falling back, so the caller's view shows all rows again.
            vSprockets.RowFilter = "";

            if (r != "")
                return r;
            else
            {
                r = "";
                // Fallback: the pitch's text picks a chain number and overwrites the number
                // argument. Both point and comma spellings are listed because double.ToString
                // follows the current culture. A pitch that is not listed keeps the caller's
                // number.
                switch (chaintype)
                {
                    case "A":
                    case "B":
                    case "C":
                    case "I":
                    case "L":
                        switch (pitch.ToString())
                        {
                            case "4.673":
                            case "4,673":
                                number = "15-1";
                                break;
                            case "6.35":
                            case "6,35":
                                number = "25-1";
                                break;
                            case "9.525":
                            case "9,525":
                                number = "35-1";
                                break;
                            case "12.7":
                            case "12,7":
                                number = "40-1";
                                break;
                            case "15.88":
                            case "15,88":
                                number = "50-1";
                                break;
                            case "19.05":
                            case "19,05":
                                number = "60-1";
                                break;
                            case "25.4":
                            case "25,4":
                                number = "80-1";
                                break;
                            case "31.75":
                            case "31,75":
                                number = "100-1";
                                break;
                            case "38.1":
                            case "38,1":
                                number = "120-1";
                                break;
                            case "44.45":
                            case "44,45":
                                number = "140-1";
                                break;
                            case "50.8":
                            case "50,8":
                                number = "160-1";
                                break;
                            case "57.15":
                            case "57,15":
                                number = "180-1";
                                break;
                            case "63.5":
                            case "63,5":
                                number = "200-1";
                                break;
                            case "76.2":
                            case "76,2":
                                number = "240-1";
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        // All other chain types use this table; for example, 12.7 gives "08B-1".
                        // Pitches 6 and 8 are also listed without decimals because whole doubles
                        // print without them.
                        switch (pitch.ToString())
                        {
                            case "6":
                            case "6.0":
                            case "6,0":
                                number = "04B-1";
                                break;
                            case "8":
                            case "8.0":
                            case "8,0":
                                number = "05B-1";
                                break;
                            case "9.525":
                            case "9,525":
                                number = "06B-1";
                                break;
                            case "12.7":
                            case "12,7":
                                number = "08B-1";
                                break;
                            case "15.88":
                            case "15,88":
                                number = "10B-1";
                                break;
                            case "19.05":
                            case "19,05":
                                number = "12B-1";
                                break;
                            case "25.4":
                            case "25,4":
                                number = "16B-1";
                                break;
                            case "31.75":
                            case "31,75":
                                number = "20B-1";
                                break;
                            case "38.1":
                            case "38,1":
                                number = "24B-1";
                                break;
                            case "44.45":
                            case "44,45":
                                number = "28B-1";
                                break;
                            case "50.8":
                            case "50,8":
                                number = "32B-1";
                                break;
                            case "63.5":
                            case "63,5":
                                number = "40B-1";
                                break;
                            case "76.2":
                            case "76,2":
                                number = "48B-1";
                                break;
                            case "88.9":
                            case "88,9":
                                number = "56B-1";
                                break;
                            case "101.6":
                            case "101,6":
                                number = "64B-1";
                                break;
                            case "114.3":
                            case "114,3":
                                number = "72B-1";
                                break;
                            default:
                                break;
                        }
                        break;
                }
                // The first matching rule returns, so the order of these blocks matters. With only
                // A checked and one strand, the suffix is A or TB, plus H when cbH is set, and the
                // digit after the dash is replaced by nostrands. Example: "40-1", one strand, TB,
                // no H and 18 teeth give "PHS 40-1TB18".
                if (Settings.Default.cbA && Settings.Default.cbB == false && Settings.Default.cbC == false && nostrands == 1)
                {
                    if (Settings.Default.cbH)
                    {
                        if (Settings.Default.cbTB)
                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                        else
                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "AH";
                    }
                    else
                    {
                        if (Settings.Default.cbTB)
                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TB";
                        else
                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "A";
                    }
                    r += z.ToString();
                    // Collapses any doubled B produced by joining the number and the suffix.
                    r = r.Replace("BB", "B");
                    return r;

                }
                // With only A checked and more than one strand, the fixed text "No data" is
                // returned instead of a designation.
                if (Settings.Default.cbA && Settings.Default.cbB == false && Settings.Default.cbC == false && nostrands > 1)
                {
                    r = "No data";
                    return r;
                }

                // With TB and any type checked, the suffix is TBH when H is checked or the
                // sprocket has 25 teeth or fewer, and TB otherwise. Example: "08B-1", two strands,
                // 30 teeth and no H give "PHS 08B-2TB30".
                if ((Settings.Default.cbA || Settings.Default.cbB || Settings.Default.cbC) && Settings.Default.cbTB == true)
                {
                    if (Settings.Default.cbH)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                    else if (z <= 25)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                    else
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TB";
                    r += z.ToString();
                    r = r.Replace("BB", "B");
                    return r;
                }

                // Without TB, B alone (with or without A) gives B or BH, C alone gives C or CH,
                // and B with C gives B or BH. H is added when checked or for 25 teeth or fewer.
                if (Settings.Default.cbB && Settings.Default.cbC == false)
                {
                    if (Settings.Default.cbH)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                    else if (z <= 25)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                    else
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "B";
                    r += z.ToString();
                    r = r.Replace("BB", "B");
                    return r;
                }
                if (Settings.Default.cbB == false && Settings.Default.cbC == true)
                {
                    if (Settings.Default.cbH)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "CH";
                    else if (z <= 25)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "CH";
                    else
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "C";
                    r += z.ToString();
                    r = r.Replace("BB", "B");
                    return r;

                }
                if (Settings.Default.cbB && Settings.Default.cbC)
                {
                    if (Settings.Default.cbH)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                    else if (z <= 25)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                    else
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "B";
                    r += z.ToString();
                    r = r.Replace("BB", "B");
                    return r;
                }
                // Empty result, for example when no type box is checked.
                return r;

            }
        }



        /// <summary>
        /// Performs the same database lookup as getCALNORASprocketDesignation, with a simpler
        /// fallback. It keeps the caller's number apart from the strand digit, checks A first, and
        /// does not look at the strand count for A.
        /// </summary>
        public static string getCALNORASprocketDesignation_old(string number, int nostrands, double pitch, string chaintype, double z, DataView vSprockets)
        {
            String r;
            string filter;

            filter = "pitch = " + pitch.ToString().Replace(",",".") + " and noteeth = " + z;
            filter += " and type in ('A', 'B', 'C')";
            if (Settings.Default.cbA == false) filter += " and type <> 'A'";
            if (Settings.Default.cbB == false) filter += " and type <> 'B'";
            if (Settings.Default.cbC == false) filter += " and type <> 'C'";
            if (Settings.Default.cbTB == true) filter += " and pbtb = 'TB'";
            else filter += " and pbtb = 'PB'";
            filter = filter + " and chaintype like '%" + EscapeFilterValue(chaintype) + "%'";
            filter = filter + " and numrows = " + nostrands;
            vSprockets.RowFilter = filter;
            if (vSprockets.Count > 0)
            {
                if (Settings.Default.cbH)
                {
                    if (Settings.Default.cbTB)
                        r = vSprockets[0]["dsgn"].ToString().Replace("TB", "TBH").Replace("HH", "H");
                    else r = vSprockets[0]["dsgn"].ToString().Replace("A", "AH").Replace("-1B","-1BH").Replace("-2B","-2BH").Replace("-3B","-3BH").Replace("C", "CH").Replace("HH", "H");
                }
                else
                    r = vSprockets[0]["dsgn"].ToString();
            }
            else 
                r = "";
            vSprockets.RowFilter = "";

            if (r != "")
                return r;
            else
            {
                // This bare "PHS" plus number, with no suffix or tooth count, is returned only
                // when no type box is checked, since every other combination reaches a branch
                // below.
                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands);
                if (Settings.Default.cbA)
                {
                    if (Settings.Default.cbH)
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "AH";
                    else
                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "A";
                    // With TB, every A in r becomes TB, turning the A or AH suffix into TB or TBH:
                    // "PHS 40-1AH" becomes "PHS 40-1TBH".
                    if (Settings.Default.cbTB)
                    {
                        r = r.Replace("A", "TB");
                    }
                    r += z.ToString();
                    return r;
                }
                else
                    if (!Settings.Default.cbA && Settings.Default.cbB && Settings.Default.cbC)
                    {
                        // The B and C branches share one pattern: TB takes precedence over the
                        // type letter, and H is appended when checked or for 25 teeth or fewer.
                        if (Settings.Default.cbTB == true)
                        {
                            if (Settings.Default.cbH)
                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                            else
                                if (z <= 25)
                                    r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                                else
                                    r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TB";
                        }
                        else
                        {
                            if (Settings.Default.cbH)
                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                            else if (z <= 25)
                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                            else
                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "B";
                        }
                        r += z.ToString();
                        return r;
                    }
                    else
                            if (!Settings.Default.cbA && Settings.Default.cbB && !Settings.Default.cbC)
                            {
                                if (Settings.Default.cbTB == true)
                                {
                                    if (Settings.Default.cbH)
                                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                                    else
                                        if (z <= 25)
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                                        else
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TB";
                                }
                                else
                                {
                                    if (Settings.Default.cbH)
                                        r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                                    else
                                        if (z <= 25)
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "BH";
                                        else
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "B";
                                }

                                r += z.ToString();
                                return r;
                            }
                            else
                                if (!Settings.Default.cbA && !Settings.Default.cbB && Settings.Default.cbC)
                                {
                                    if (Settings.Default.cbTB == true)
                                    {
                                        if (Settings.Default.cbH)
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                                        else
                                            if (z <= 25)
                                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TBH";
                                            else
                                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "TB";
                                    }
                                    else
                                    {
                                        if (Settings.Default.cbH)
                                            r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "CH";
                                        else
                                            if (z <= 25)
                                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "CH";
                                            else
                                                r = "PHS " + number.Replace("-1", "-" + nostrands).Replace("-2", "-" + nostrands).Replace("-3", "-" + nostrands) + "C";
                                    }                                    
                                    r += z.ToString();
                                    return r;
                                }
                return r;

            }
        }

        /// <summary>
        /// Optional strand-count filter for isCALNORASprockets. A value of 0 means any of 1–3
        /// strands.
        /// </summary>
        private static int numRowsFilter;

        /// <summary>
        /// Static, so a value set before one check stays in effect for every later
        /// isCALNORASprockets call until it is set back to 0.
        /// </summary>
        public static int numRows
        {
            get { return numRowsFilter; }
            set { numRowsFilter = value; }
        }

        /// <summary>
        /// This method verifies if there is the sprocket for those conditions
        /// </summary>
        public static bool isCALNORASprockets(double pitch, string chaintype, double z, DataView vSprockets)
        {
            // Builds a filter similar to the designation lookup, reports whether any row matches,
            // and clears the filter again without reading the rows.
            bool result = true;
            string filter;
            filter = "pitch = " + pitch.ToString().Replace(",", ".") + " and noteeth = " + z;
            filter += " and type in ('A', 'B', 'C')" ;
            if (Settings.Default.cbA == false) filter += " and type <> 'A'";
            // Here unchecked B and C are excluded only when TB is off. With TB on, B and C rows
            // count even if their boxes are unchecked.
            if (Settings.Default.cbB == false && Settings.Default.cbTB == false) filter += " and type <> 'B'";
            if (Settings.Default.cbC == false && Settings.Default.cbTB == false) filter += " and type <> 'C'";
            if (Settings.Default.cbTB == true) filter += " and pbtb = 'TB'";
            else filter += " and pbtb = 'PB'";
            filter = filter + " and chaintype like '%" + EscapeFilterValue(chaintype) + "%'";
            // The strand condition comes from the static numRows, not from a parameter.
            if (numRows != 0)
                filter = filter + " and numrows=" + numRows;
            else
                filter += " and numrows in (1, 2, 3)";
            vSprockets.RowFilter = filter;
            if (vSprockets.Count == 0)
            {
                result = false;
            }
            vSprockets.RowFilter = "";
            return result;
        }

        public static bool isCALNORASprocketsDsgn(string dsgn, DataView vSprockets)
        {
            bool result = true;
            // Exact designation match. The filter stays in place after the method returns, so the
            // caller's view shows only matching rows until RowFilter is reset.
            vSprockets.RowFilter = "dsgn='" + EscapeFilterValue(dsgn) + "'";
            if (vSprockets.Count == 0)
            {
                result = false;
            }
            return result;
        }

        public static DataView getLubrication(int type)
        {
            DataView oDVLubrication = null;
            // The SQL text is built from type and the language id setting. type is an int, so only
            // its digits reach the query. Each call reads the database again.
            oDVLubrication = getViewForCalculation("select * from Lubrication where type=" + type +" and lng_id = " + Settings.Default.lngId);
            return oDVLubrication;
        }
    }
}
