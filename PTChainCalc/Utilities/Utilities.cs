/*
 * Shared helpers: lookups against the Access file beside the program, number parsing that accepts
 * a comma or a point as the decimal separator, null-tolerant emptiness checks, and a focus helper
 * for forms.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Windows.Controls;

namespace PTChainCalc.Utilities
{
    public static class Utilities
    {
        public static DataView getMessages(int lngId)
        {
            OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            OleDbDataAdapter da = new OleDbDataAdapter("select * from Messages where lng_id = ?", conn);
            da.SelectCommand.Parameters.AddWithValue("@lng_id", lngId);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0].DefaultView;
        }

        public static string getOneDatabaseValue(string sql, string columnName)
        {
            DataView view = Calculation.Calculation.getViewForCalculation(sql);
            // An empty string stands for "no row", so a caller cannot tell a missing row from an
            // empty value.
            return view.Count == 0 ? "" : view[0][columnName].ToString();
        }

        public static double ConvertToDouble(string s)
        {
            // Commas become points before an invariant-culture parse, so " 12,7" and "12.7" both
            // give 12.7 on any system culture. A grouped number such as "1,234.5" becomes
            // "1.234.5" and fails to parse.
            return double.Parse(s.Trim().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static bool isNumeric(string s)
        {
            double d;
            // Uses the same normalization as ConvertToDouble, so any string this accepts parses
            // there without throwing; null gives false instead of an exception.
            return s != null && double.TryParse(s.Trim().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        public static bool isEmptyString(string s)
        {
            return s == null || s.Trim().Length == 0;
        }

        public static bool isNonEmptyArrayList(ArrayList list)
        {
            return list != null && list.Count > 0;
        }

        public static void moveFocus(TextBox[] tbs, ComboBox[] cmbs)
        {
            // Every control is focused in turn and tbs[0] last, so focus ends on the first text
            // box; an empty tbs array makes tbs[0] throw.
            for (int i = 0; i < tbs.Length; i++)
                tbs[i].Focus();
            for (int i = 0; i < cmbs.Length; i++)
                cmbs[i].Focus();
            tbs[0].Focus();
        }
    }
}
