// Stand-in for the CarlosAg.ExcelXmlWriter library (not served by any registry here). It holds
// only the members PTChainCalc calls; Workbook.Save writes the rows, cells, columns and styles it
// was given as an Excel 2003 XML spreadsheet (SpreadsheetML).
using System.Collections.Generic;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    public enum DataType { String, Number }

    public enum StyleInteriorPattern { Solid }

    public class WorksheetStyleFont
    {
        public bool Bold { get; set; }
    }

    public class WorksheetStyleInterior
    {
        public string Color { get; set; }
        public StyleInteriorPattern? Pattern { get; set; }
    }

    public class WorksheetStyle
    {
        public WorksheetStyle(string id)
        {
            ID = id;
            Font = new WorksheetStyleFont();
            Interior = new WorksheetStyleInterior();
        }

        public string ID { get; private set; }
        public string NumberFormat { get; set; }
        public WorksheetStyleFont Font { get; private set; }
        public WorksheetStyleInterior Interior { get; private set; }
    }

    public class WorksheetStyleCollection : List<WorksheetStyle>
    {
    }

    public class WorksheetCell
    {
        public WorksheetCell(string text) : this(text, DataType.String, null)
        {
        }

        public WorksheetCell(string text, DataType type, string styleID)
        {
            Text = text;
            Type = type;
            StyleID = styleID;
        }

        public string Text { get; set; }
        public DataType Type { get; set; }
        public string StyleID { get; set; }
    }

    public class WorksheetCellCollection : List<WorksheetCell>
    {
    }

    public class WorksheetRow
    {
        public WorksheetRow()
        {
            Cells = new WorksheetCellCollection();
        }

        public WorksheetCellCollection Cells { get; private set; }
    }

    public class WorksheetRowCollection : List<WorksheetRow>
    {
        public new WorksheetRow Add()
        {
            WorksheetRow row = new WorksheetRow();
            base.Add(row);
            return row;
        }
    }

    public class WorksheetColumn
    {
        public int Index { get; set; }
        public int Width { get; set; }
    }

    public class WorksheetColumnCollection : List<WorksheetColumn>
    {
    }

    public class WorksheetTable
    {
        public WorksheetTable()
        {
            Rows = new WorksheetRowCollection();
            Columns = new WorksheetColumnCollection();
        }

        public WorksheetRowCollection Rows { get; private set; }
        public WorksheetColumnCollection Columns { get; private set; }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
            Table = new WorksheetTable();
        }

        public string Name { get; private set; }
        public WorksheetTable Table { get; private set; }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(name);
            base.Add(sheet);
            return sheet;
        }
    }

    public class Workbook
    {
        private const string ss = "urn:schemas-microsoft-com:office:spreadsheet";

        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            Styles = new WorksheetStyleCollection();
        }

        public WorksheetCollection Worksheets { get; private set; }
        public WorksheetStyleCollection Styles { get; private set; }

        public void Save(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter w = XmlWriter.Create(path, settings))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", ss);
                w.WriteAttributeString("xmlns", "ss", null, ss);
                w.WriteStartElement("Styles", ss);
                foreach (WorksheetStyle style in Styles)
                    writeStyle(w, style);
                w.WriteEndElement();
                foreach (Worksheet sheet in Worksheets)
                    writeSheet(w, sheet);
                w.WriteEndElement();
                w.WriteEndDocument();
            }
        }

        private static void writeStyle(XmlWriter w, WorksheetStyle style)
        {
            w.WriteStartElement("Style", ss);
            w.WriteAttributeString("ID", ss, style.ID);
            if (style.Font.Bold)
            {
                w.WriteStartElement("Font", ss);
                w.WriteAttributeString("Bold", ss, "1");
                w.WriteEndElement();
            }
            if (style.Interior.Color != null || style.Interior.Pattern != null)
            {
                w.WriteStartElement("Interior", ss);
                if (style.Interior.Color != null)
                    w.WriteAttributeString("Color", ss, style.Interior.Color);
                if (style.Interior.Pattern != null)
                    w.WriteAttributeString("Pattern", ss, style.Interior.Pattern.ToString());
                w.WriteEndElement();
            }
            if (style.NumberFormat != null)
            {
                w.WriteStartElement("NumberFormat", ss);
                w.WriteAttributeString("Format", ss, style.NumberFormat);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        private static void writeSheet(XmlWriter w, Worksheet sheet)
        {
            w.WriteStartElement("Worksheet", ss);
            w.WriteAttributeString("Name", ss, sheet.Name);
            w.WriteStartElement("Table", ss);
            foreach (WorksheetColumn column in sheet.Table.Columns)
            {
                w.WriteStartElement("Column", ss);
                if (column.Index > 0)
                    w.WriteAttributeString("Index", ss, column.Index.ToString());
                w.WriteAttributeString("Width", ss, column.Width.ToString());
                w.WriteEndElement();
            }
            foreach (WorksheetRow row in sheet.Table.Rows)
            {
                w.WriteStartElement("Row", ss);
                foreach (WorksheetCell cell in row.Cells)
                {
                    w.WriteStartElement("Cell", ss);
                    if (cell.StyleID != null)
                        w.WriteAttributeString("StyleID", ss, cell.StyleID);
                    w.WriteStartElement("Data", ss);
                    w.WriteAttributeString("Type", ss, cell.Type.ToString());
                    // SpreadsheetML numbers always use a decimal point.
                    w.WriteString(cell.Type == DataType.Number ? (cell.Text ?? "").Replace(",", ".") : cell.Text);
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();
        }
    }
}
