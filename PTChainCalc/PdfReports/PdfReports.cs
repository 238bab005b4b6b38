/*
 * Builds the two chain-drive PDF reports with iTextSharp, writes each to the same file in the
 * application folder and then opens that file with the shell. pdfListOfSolutions makes one page
 * with a header row and one row per calculated result. pdfSingleSolution makes two pages: a
 * label/value table first, then a grid of the layout picture, the chain, both sprockets and both
 * bushings, each with a data table and a drawing. Every visible text comes from the DataView v.
 * The code sets its RowFilter to an id and reads row 0's "txt", so the view stays filtered after
 * each call. Product data come from an Access database through OleDb: getDescr decides whether a
 * designation has data, getDatabaseTable and makeInnerDataTable turn it into label/value rows, and
 * getDrw loads its drawing file.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using PTChainCalc.Calculation;
using PTChainCalc.Properties;
using PTChainCalc.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PTChainCalc.PdfReports
{
    public class PdfReports
    {
        /// <summary>
        /// Shared by both report methods, which return void: set to false once the output stream
        /// and writer exist, and set to true when creating them throws, so callers read it after
        /// the call to learn whether a report was made.
        /// </summary>
        public static Boolean err = false;
        //
        // List of Solutions
        //
        public static void pdfListOfSolutions(IOrderedEnumerable<ResultsData> res, DataView v)
        {
            // One-page report; res supplies the rows in its own order and v supplies the title,
            // headers and footer texts.
            Document doc = new Document();
            doc.SetPageSize(PageSize.A4);
            // iTextSharp takes the margins in points in the order left, right, top, bottom.
            doc.SetMargins(96.4f, 14.3f, 68.35f, 10.0f);
            Phrase p; 
            
            PdfWriter writer = null;
            try
            {
                // The file name is fixed and shared with pdfSingleSolution, and FileMode.Create
                // truncates an existing file, so each report replaces the previous one. If the
                // file can't be opened, for example because a viewer still holds it, the exception
                // lands in the catch below.
                writer = PdfWriter.GetInstance(doc, new FileStream(AppDomain.CurrentDomain.BaseDirectory + "itextsharpList.pdf", FileMode.Create));
                err = false;
            }
            catch (Exception )
            {
                err = true;
                return;
            }
            doc.Open();

            BaseFont bf = getBaseFont();
            Font f8 = new Font(bf, 8);
            Font f7 = new Font(bf, 7);
            Font f12 = new Font(bf, 12);
            Font f8b = new Font(bf, 8, Font.BOLD);
            Font f8bred = new Font(bf, 8, Font.BOLD, BaseColor.Red );
            doc.PageCount = 1;
            // The background image is stretched to exactly the page width and height, so it is not
            // scaled proportionally.
            Image gif = Image.GetInstance(AppDomain.CurrentDomain.BaseDirectory + "images/BackGround.gif");
            gif.ScaleAbsoluteHeight(doc.PageSize.Height);
            gif.ScaleAbsoluteWidth(doc.PageSize.Width);
            PdfContentByte cb = writer.DirectContent;

            // The eight relative widths add up to 100. With WidthPercentage 100 they act as
            // percentages of the space between the margins, so the first column gets 29%.
            Int32[] widths = new int[] { 29, 17, 9, 9, 8, 9, 8, 11 };
            Int32[] widths2 = new int[] { 29, 17, 9, 9, 8, 9, 8, 11 };
            // The header and the data go into two separate tables with identical widths. Added one
            // after the other, their columns line up while each table keeps its own font size (8
            // for the header, 7 for the data).
            PdfPTable table = new PdfPTable(8);
            table.WidthPercentage = 100;
            table.SetWidths(widths);
            PdfPTable table2 = new PdfPTable(8);
            table2.WidthPercentage = 100;
            table2.SetWidths(widths2);

            // Setting RowFilter replaces any earlier filter. v[0] is the first matching row, and
            // indexing an empty view throws, so every id used in this file must exist in the text
            // table.
            v.RowFilter = "id = 116";
            p = new Phrase(v[0]["txt"].ToString(), f12);
            doc.Add(new Paragraph(p));

            p = new Phrase(" ", f12);
            doc.Add(new Paragraph(p));
            doc.Add(listTableHeader(table, f8, v));
            // The end index is inclusive. With an empty res it is -1, the loop in listTableData
            // doesn't run and only the header is shown.
            doc.Add(listTableData(0, res.Count() - 1, table2, f7, res));

            // The image is pinned at the page's bottom-left corner (0,0), which with the full-page
            // scaling above covers the whole page.
            gif.SetAbsolutePosition(0, 0);
            doc.Add(gif);
            // The footer is drawn on the writer's direct content of the current page, with the
            // fixed page label "1/1".
            writeCopyright(cb, bf, v, "1/1");
            doc.Close();

            // Starting the PDF path opens it in whatever application the system associates with
            // .pdf files.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + "itextsharpList.pdf");
        }

        /// <summary>
        /// Picks the report font. If c:\winnt exists, only that folder is searched, otherwise
        /// c:\windows. Arial Unicode is tried first with Identity-H encoding, which allows text
        /// beyond the Windows-1252 range. Verdana comes next with CP1252, and the built-in
        /// Helvetica, not embedded, is the last resort. Texts outside CP1252 therefore print
        /// correctly only with the first font.
        /// </summary>
        static BaseFont getBaseFont()
        {
            BaseFont bf;
            if (Directory.Exists(@"c:\winnt"))
            {
                if (File.Exists(@"c:\winnt\fonts\ARIALUNI.TTF"))
                {
                    bf = BaseFont.CreateFont(@"c:\winnt\fonts\ARIALUNI.TTF", BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                }
                else
                {
                    if (File.Exists(@"c:\winnt\fonts\verdana.ttf"))
                    {
                        bf = BaseFont.CreateFont(@"c:\winnt\fonts\verdana.ttf", BaseFont.CP1252, BaseFont.EMBEDDED);
                    }
                    else
                    {
                        bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    }
                }
            }
            else
            {
                if (File.Exists(@"c:\windows\fonts\ARIALUNI.TTF"))
                {
                    bf = BaseFont.CreateFont(@"c:\windows\fonts\ARIALUNI.TTF", BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                }
                else
                {
                    if (File.Exists(@"c:\windows\fonts\verdana.ttf"))
                    {
                        bf = BaseFont.CreateFont(@"c:\windows\fonts\verdana.ttf", BaseFont.CP1252, BaseFont.EMBEDDED);
                    }
                    else
                    {
                        bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    }
                }
            }
            return bf;
        }

        /// <summary>
        /// Adds one borderless, left-aligned header cell for each of text ids 10, 11, 12, 13, 14,
        /// 17, 18 and 19, in that order. The eight cells fill exactly one row of the eight-column
        /// table and match the column order written by listTableData.
        /// </summary>
        static PdfPTable listTableHeader(PdfPTable tbl, Font f, DataView v)
        {
            v.RowFilter = "id = 10";
            Phrase p = new Phrase(v[0]["txt"].ToString(), f );
            PdfPCell cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 11";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 12";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 13";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 14";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 17";
            // In imperial mode only the header text changes, with "[mm]" becoming "[in.]". The
            // matching data column (CenterDistance) is printed by listTableData with a plain
            // ToString and no unit handling here.
            if (Settings.Default.ImperialUnits)
            {
                p = new Phrase(v[0]["txt"].ToString().Replace("[mm]", "[in.]"), f);
            }
            else
            {
                p = new Phrase(v[0]["txt"].ToString(), f);
            }
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 18";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            v.RowFilter = "id = 19";
            p = new Phrase(v[0]["txt"].ToString(), f);
            cell = new PdfPCell();
            cell.Phrase = p;
            cell.BorderWidth = 0;
            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            tbl.AddCell(cell);

            return tbl;
        }

        /// <summary>
        /// For each index from start1 to end1 inclusive, adds eight cells in this order: chain
        /// type, dimension, teeth of drive R, teeth of drive N, speed of drive N, center distance,
        /// actual service factor and price index. ElementAt walks the ordered sequence from its
        /// start on each call, so rows appear in the order res defines. Numbers use the default
        /// ToString of the current culture, so decimal separators follow the machine's settings.
        /// </summary>
        static PdfPTable listTableData(int start1, int end1, PdfPTable tbl, Font f, IOrderedEnumerable<ResultsData> res)
        {
            for (int i = start1; i <= end1; i++)
            {
                ResultsData r = res.ElementAt(i);

                Phrase p = new Phrase(r.ChainType, f);
                PdfPCell cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell); 
                
                p = new Phrase(r.Dimension, f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.DriveRNoTeeth.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.DriveNNoTeeth.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.DriveNSpeed.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.CenterDistance.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.ActualServiceFactor.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tbl.AddCell(cell);

                p = new Phrase(r.PriceIndex.ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                // Only the price column is right-aligned; the others are left-aligned like their
                // headers.
                cell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tbl.AddCell(cell);            
            }
            return tbl;
        }
      
        //
        //  Single Solution
        //
        public static void pdfSingleSolution(DataTable tbl, string chainDsgn, string sprocket1Dsgn, string sprocket2Dsgn, string bushing1, string bushing2, DataView v)
        {
            // Two-page report. tbl must have the columns txt, value, fontbold and cellspan used by
            // singleTableData. The designations name the parts shown on page 2, and
            // bushing1/bushing2 are shaft diameters passed to getTaperLock.
            Document doc = new Document();
            doc.SetPageSize(PageSize.A4);
            doc.SetMargins(96.4f, 14.3f, 68.35f, 10.0f);
            Phrase p; 

            PdfWriter writer = null;
            try
            {
                // Same output file as the list report, so the two reports overwrite each other.
                writer = PdfWriter.GetInstance(doc, new FileStream(AppDomain.CurrentDomain.BaseDirectory + "itextsharpList.pdf", FileMode.Create));
                err = false;
            }
            catch (Exception )
            {
                err = true;
                return;
            }
            doc.Open();

            BaseFont bf = getBaseFont();
            Font f8 = new Font(bf, 8);
            Font f7 = new Font(bf, 7);
            Font f9 = new Font(bf, 9);
            Font f10 = new Font(bf, 10);
            Font f12 = new Font(bf, 12);
            Font f8b = new Font(bf, 8, Font.BOLD);
            Font f8bred = new Font(bf, 8, Font.BOLD, BaseColor.Red);
            doc.PageCount = 1;

            Image gif = Image.GetInstance(AppDomain.CurrentDomain.BaseDirectory + "images/BackGround.gif");
            gif.ScaleAbsoluteHeight(doc.PageSize.Height);
            gif.ScaleAbsoluteWidth(doc.PageSize.Width);
            PdfContentByte cb = writer.DirectContent;
            
            // Text id 77 is the title on page 1 and is used again as the caption above the layout
            // picture on page 2.
            v.RowFilter = "id = 77";
            p = new Phrase(v[0]["txt"].ToString(), f12);
            doc.Add(new Paragraph(p));

            p = new Phrase(" ", f12);
            doc.Add(new Paragraph(p));

            // Two equal columns hold the label/value pairs of tbl; singleTableData may span a
            // label over both.
            PdfPTable table5 = new PdfPTable(2);
            int[] widths6 = { 50, 50 };
            table5.SetWidths(widths6);
            table5.WidthPercentage = 100;
            table5.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            f8 = new Font(bf, 8);
            doc.Add(singleTableData(table5, f8, f8b, tbl));

            // Background and footer "1/2" must be added before NewPage, because writeCopyright
            // draws on the direct content of the page that is current at the time.
            gif.SetAbsolutePosition(0, 0);
            doc.Add(gif);                
            writeCopyright(cb, bf, v, "1/2");

            // 70/30 split used by the sprocket blocks: the data table gets 70% of the cell and the
            // drawing 30%. The bushing blocks don't set widths and keep equal columns.
            Int32[] widths5 = { 70, 30 };
            doc.NewPage();
            // The same background image object is added again; its absolute position of 0,0 puts
            // it on the new page as well.
            doc.Add(gif);            

            // outerTable receives exactly six cells in this order: layout, chain, sprocket 1,
            // bushing 1, sprocket 2 and bushing 2. That gives three full rows of two, with the
            // layout beside the chain and each sprocket beside its bushing.
            PdfPTable outerTable = new PdfPTable(2);
            PdfPTable left = new PdfPTable(2);
            PdfPTable right = new PdfPTable(2);

            int[] outerWidths = { 50, 50 };
            int[] rood = { 65, 35 };
            outerTable.SetWidths(outerWidths);
            outerTable.WidthPercentage = 100;
            outerTable.HorizontalAlignment = PdfPCell.ALIGN_LEFT ;

            // The layout block is a one-column table: the caption cell first, then the same cell
            // object with the layout image set on it.
            left = new PdfPTable(1);
            PdfPCell cellb = new PdfPCell();
            v.RowFilter = "id = 77";
            p = new Phrase(v[0]["txt"].ToString(), f10);
            cellb.Phrase = p;
            cellb.BorderWidth = 0;
            left.AddCell(cellb);
            
            Image img = Image.GetInstance(AppDomain.CurrentDomain.BaseDirectory + "images\\DriveLayout.png");
            // ScalePercent(30) shows the PNG at 30% of its native size.
            img.ScalePercent(30);
            cellb.BorderWidth = 0;
            cellb.Image = img;
            left.AddCell(cellb);
            outerTable.AddCell(left);
            
            cellb = new PdfPCell();
            left = new PdfPTable (2);
            // AddCell(PdfPTable) wraps the nested table in a copy of DefaultCell, so the blue
            // border set here applies to the inner data table's wrapper. The explicit PdfPCell
            // objects added below keep their own border width of 0.
            left.DefaultCell.BorderColor = BaseColor.Blue;
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            v.RowFilter = "id = 31";
            // Colons are removed from the heading, so a text such as "Name:" becomes "Name".
            p = new Phrase( v[0]["txt"].ToString().Replace(":",""), f12);
            cellb.Phrase = p;
            left.AddCell(cellb);

            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            p = new Phrase(chainDsgn, f10);
            cellb.Phrase = p;
            left.AddCell(cellb);
            
            // An empty description means getDescr found no table entry for the designation. That
            // case chooses the fallback block below instead of a data table and drawing.
            string txt = getDescr (chainDsgn);
            if (txt != "")
            {
                // In the two-column block the headings span both columns. The data table then
                // fills one column and the drawing cell the other, so they sit side by side.
                left.AddCell(makeInnerDataTable(chainDsgn, f7, f9));
                cellb = new PdfPCell();
                Image Drw = getDrw(chainDsgn);
                cellb = new PdfPCell();
                cellb.BorderWidth = 0;
                // Without a drawing an empty phrase cell is still added so that the row of left is
                // complete.
                if (Drw == null)
                {
                    p = new Phrase("", f7);
                    cellb.Phrase = p;
                }
                else
                {
                    Drw.ScalePercent(40);
                    cellb.Image = Drw;
                }
                left.AddCell(cellb);
                outerTable.AddCell(left);
            }
            else
            {
                // The fallback starts from a new table, dropping the heading and designation
                // already added to left, because makeEmptyInnerDataTable adds the heading and
                // designation itself and then the text id 81.
                left = new PdfPTable(2);
                v.RowFilter = "id = 31";
                makeEmptyInnerDataTable(left, chainDsgn, f10, f12, v[0]["txt"].ToString().Replace(":", ""), v);
                outerTable.AddCell(left);
            }

            right = new PdfPTable(2);
            right.DefaultCell.BorderColor = BaseColor.Blue;
            right.SetWidths(widths5);
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            v.RowFilter = "id = 42";
            p = new Phrase(v[0]["txt"].ToString().Replace(":", ""), f12);
            cellb.Phrase = p;
            right.AddCell(cellb);
            
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            p = new Phrase (sprocket1Dsgn, f10);
            cellb.Phrase = p;
            right.AddCell(cellb);
            
            txt = getDescr(sprocket1Dsgn);
            if (txt != "")
            {
                right.AddCell(makeInnerDataTable(sprocket1Dsgn, f7, f9));
                cellb = new PdfPCell();
                Image Drw = getDrw(sprocket1Dsgn);
                cellb = new PdfPCell();
                cellb.BorderWidth = 0;
                if (Drw == null)
                {
                    p = new Phrase("", f7);
                    cellb.Phrase = p;
                }
                else
                {
                    Drw.ScalePercent(40);
                    cellb.Image = Drw;
                }
                right.AddCell(cellb);
                outerTable.AddCell(right);
            }
            else
            {
                right = new PdfPTable(2);
                v.RowFilter = "id = 42";
                makeEmptyInnerDataTable(right, sprocket1Dsgn, f10, f12, v[0]["txt"].ToString().Replace(":", ""), v);
                outerTable.AddCell(right);
            }
            
            right = new PdfPTable(2);
            right.DefaultCell.BorderColor = BaseColor.Blue;
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            v.RowFilter = "id = 79";
            p = new Phrase( v[0]["txt"].ToString().Replace(":",""), f12);
            cellb.Phrase = p;
            right.AddCell(cellb);

            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            // The bushing designation is derived from sprocket 1's bush number and bushing1.
            // getTaperLock queries the database on each call, and this block calls it up to four
            // times with the same arguments.
            p = new Phrase( getTaperLock(sprocket1Dsgn, bushing1), f10);
            cellb.Phrase = p;
            right.AddCell(cellb);

            // When the sprocket has no bush number, getTaperLock returns that empty value
            // unchanged, and it is then looked up like any other designation.
            txt = getDescr(getTaperLock (sprocket1Dsgn, bushing1));
            if (txt != "")
            {
                right.AddCell(makeInnerDataTable(getTaperLock(sprocket1Dsgn, bushing1), f7, f9));
                cellb = new PdfPCell();
                Image Drw = getDrw(getTaperLock(sprocket1Dsgn, bushing1));
                cellb = new PdfPCell();
                cellb.BorderWidth = 0;
                if (Drw == null)
                {
                    p = new Phrase("", f7);
                    cellb.Phrase = p;
                }
                else
                {
                    Drw.ScalePercent(40);
                    cellb.Image = Drw;
                }
                right.AddCell(cellb);
                outerTable.AddCell(right);
            }
            else
            {
                right = new PdfPTable(2);
                v.RowFilter = "id = 79";
                makeEmptyInnerDataTable(right, getTaperLock(sprocket1Dsgn, bushing1), f10, f12, v[0]["txt"].ToString().Replace(":", ""), v);
                outerTable.AddCell(right);
            }

            right = new PdfPTable(2);
            right.DefaultCell.BorderColor = BaseColor.Blue;
            right.SetWidths(widths5);
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            v.RowFilter = "id = 49";
            p = new Phrase( v[0]["txt"].ToString().Replace(":",""), f12);
            cellb.Phrase = p;
            right.AddCell(cellb);
            
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            p = new Phrase( sprocket2Dsgn, f10);
            cellb.Phrase = p;
            right.AddCell(cellb);
            
            txt = getDescr(sprocket2Dsgn);
            if (txt != "")
            {
                right.AddCell(makeInnerDataTable(sprocket2Dsgn, f7, f9));
                cellb = new PdfPCell();
                Image Drw = getDrw(sprocket2Dsgn);
                cellb = new PdfPCell();
                cellb.BorderWidth = 0;
                if (Drw == null)
                {                    
                    p = new Phrase("", f7);
                    cellb.Phrase = p;
                }
                else
                {
                    // ScaleToFit keeps the aspect ratio, so fitting into half the width and half
                    // the height gives 50% of native size. The other drawings use 40%.
                    Drw.ScaleToFit (Drw.Width / 2, Drw.Height / 2);
                    cellb.Image = Drw;
                }
                
                right.AddCell(cellb);
                outerTable.AddCell(right);
            }
            else
            {
                right = new PdfPTable(2);
                v.RowFilter = "id = 49";
                makeEmptyInnerDataTable(right, sprocket2Dsgn, f10, f12, v[0]["txt"].ToString().Replace(":", ""), v);
                outerTable.AddCell(right);
            }
            
            right = new PdfPTable(2);
            right.DefaultCell.BorderColor = BaseColor.Blue;
            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            v.RowFilter = "id = 80";
            p = new Phrase( v[0]["txt"].ToString().Replace(":",""), f12);
            cellb.Phrase = p;
            right.AddCell(cellb);

            cellb = new PdfPCell();
            cellb.BorderWidth = 0;
            cellb.Colspan = 2;
            p = new Phrase( getTaperLock(sprocket2Dsgn, bushing2), f10);
            cellb.Phrase = p;
            right.AddCell(cellb);

            txt = getDescr(getTaperLock(sprocket2Dsgn, bushing2));
            if (txt != "")
            {
                right.AddCell(makeInnerDataTable(getTaperLock(sprocket2Dsgn, bushing2), f7, f9));
                cellb = new PdfPCell();
                Image Drw = getDrw(getTaperLock(sprocket2Dsgn, bushing2));
                cellb = new PdfPCell();
                cellb.BorderWidth = 0;
                if (Drw == null)
                {
                    p = new Phrase("", f7);
                    cellb.Phrase = p;
                }
                else
                {
                    Drw.ScalePercent(40);
                    cellb.Image = Drw;
                }
                right.AddCell(cellb);
                outerTable.AddCell(right);
            }
            else
            {
                right = new PdfPTable(2);
                v.RowFilter = "id = 80";
                makeEmptyInnerDataTable(right, getTaperLock(sprocket2Dsgn, bushing2), f10, f12, v[0]["txt"].ToString().Replace(":", ""), v);
                outerTable.AddCell(right);
            }
            
            doc.Add(outerTable);                
            // The footer with page label "2/2" goes on the second page, which is the current page
            // after NewPage.
            writeCopyright(cb, bf, v, "2/2");
            
            doc.Close();

            Process.Start(AppDomain.CurrentDomain.BaseDirectory + "itextsharpList.pdf");
        }
       
        /// <summary>
        /// Reads the bushno column of the first sprocket row whose dsgn matches, with single quotes
        /// doubled so they stay inside the SQL literal. With bushno "1610" and shaftdiam "25" the
        /// result is "PHF TB1610X25MM". An empty shaftdiam gives "PHF TB1610X...MM". A null or
        /// empty bushno is returned as it came.
        /// </summary>
        static string getTaperLock(string dsgn, string shaftdiam)
        {
            string str = "";

            str = Utilities.Utilities.getOneDatabaseValue("select * from CALNORASprockets where dsgn = '" + (dsgn ?? "").Replace("'", "''") + "'", "bushno");
            if (str != null)
            {
                if (str != "")
                {
                    if (shaftdiam != "")
                    {
                        str = "PHF TB" + str + "X" + shaftdiam + "MM";
                    }
                    else
                    {
                        str = "PHF TB" + str + "X...MM";
                    }
                }
            }
            return str;
        }
        
        /// <summary>
        /// Each row of t becomes a label cell (txt) and a value cell (value), both borderless with
        /// no left padding. Bold rows get 6 points of top padding instead of 1, which sets headings
        /// apart from the rows under them.
        /// </summary>
        static PdfPTable singleTableData(PdfPTable tbl, Font f, Font fb, DataTable t)
        {
            int rowCount = 0;
            for (int i = 0; i <= t.Rows.Count - 1; i++)
            {
                Phrase p;
                if (!(Boolean)t.Rows[i]["fontbold"])
                {
                    p = new Phrase(t.Rows[i]["txt"].ToString(), f);
                }
                else
                {
                    p = new Phrase(t.Rows[i]["txt"].ToString(), fb);
                }
                PdfPCell cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.PaddingLeft = 0;
                if ((Boolean)t.Rows[i]["fontbold"])
                {
                    cell.PaddingBottom = 2;
                    cell.PaddingTop = 6;
                }
                else
                {
                    cell.PaddingBottom = 2;
                    cell.PaddingTop = 1;
                }
                // A DBNull in cellspan prints as "", so such rows skip the cast and get both
                // cells. Only a true value makes the label span both columns, in which case the
                // value is not written and the loop moves to the next row.
                if (t.Rows[i]["cellspan"] != null)
                {
                    if (t.Rows[i]["cellspan"].ToString() != "")
                    {
                        if ((Boolean)t.Rows[i]["cellspan"])
                        {
                            cell.Colspan = 2;
                            tbl.AddCell(cell);
                            continue;
                        }
                    }
                }
                tbl.AddCell(cell);

                p = new Phrase(t.Rows[i]["value"].ToString(), f);
                cell = new PdfPCell();
                cell.Phrase = p;
                cell.BorderWidth = 0;
                cell.PaddingLeft = 0;
                if ((Boolean)t.Rows[i]["fontbold"])
                {
                    cell.PaddingBottom = 2;
                    cell.PaddingTop = 6;
                }
                else
                {
                    cell.PaddingBottom = 2;
                    cell.PaddingTop = 1;
                }
                tbl.AddCell(cell);
                rowCount++;
            }
            return tbl;
        }

        /// <summary>
        /// Returns the label/value rows ("left", "right") for a designation. Any "TBH" in the
        /// designation is replaced by "TB" before lookup, so "TBH1610X25MM" is searched as
        /// "TB1610X25MM". The same rule is applied in getDescr and getDrw.
        /// </summary>
        static DataTable getDatabaseTable(String dsgn)
        {
            DataTable datatbl = new System.Data.DataTable();
            datatbl.Columns.Add("left", typeof(String));
            datatbl.Columns.Add("right", typeof(String));
            DataRow nr = datatbl.NewRow();

            if (dsgn.IndexOf("TBH") >= 0)
            {
                dsgn = dsgn.Replace("TBH", "TB");
            }
            Int32 tab_id = 0;
            string[] flds = null;
            OleDbConnection connection = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            connection.Open();

            // First step: the table id of the designation's data row. If no row matches, tab_id
            // stays 0.
            string sql = "select tab_id_w from tabdata_m where dsgn=?";
            OleDbCommand cmd = new OleDbCommand(sql, connection);
            cmd.Parameters.AddWithValue("@dsgn", dsgn);
            OleDbDataReader reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                tab_id = (Int32)reader["tab_id_w"];
            }
            reader.Close();

            // Second step: flds of that table, a comma-separated list of the tabdata_m column
            // names that hold its values, in display order.
            sql = "select flds from [table] where tab_id=" + tab_id;
            cmd = new OleDbCommand(sql, connection);
            reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                flds = reader["flds"].ToString().Split(',');
            }
            reader.Close();

            sql = "";
            // Builds the select list for 27 column pairs, tabdata_m.c1 with tabdesc_lng.tc1
            // through c27 with tc27. The Substring then removes the trailing ", ".
            for (Int32 i = 1; i < 28; i++)
            {
                sql = sql + "tabdata_m." + "c" + i.ToString() + ", tabdesc_lng." + "tc" + i.ToString() + ", ";
            }
            sql = sql.Substring(0, sql.Length - 2) + " ";

            // Joins the designation's data row with the label row for the table's description id
            // in the configured language Settings.Default.lngId. OleDb binds "?" placeholders by
            // position, so the two parameter names don't matter and both carry the same
            // designation.
            sql = "select " + sql + " from tabdata_m, tabdesc_lng, [table] where tabdata_m.dsgn=? " +
                  "and tabdesc_lng.tabdesc_id=" +
                  "(select tabdesc_id from [table] where tab_id=" +
                  "(select top 1 tab_id_w from tabdata_m where dsgn=?)) " +
                  "and tabdesc_lng.lng_id=" + Settings.Default.lngId;

            cmd = new OleDbCommand(sql, connection);
            cmd.Parameters.AddWithValue("@dsgn1", dsgn);
            cmd.Parameters.AddWithValue("@dsgn2", dsgn);
            reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                // i runs from 2 to flds.Length + 1, so label column TC(i-1) is paired with value
                // column flds[i-2]. With flds "c3, c5" the rows are (TC1, c3) and (TC2, c5):
                // labels follow the position in flds, not the column number. The reader's column
                // lookup ignores case, so "TC1" finds the tc1 alias.
                for (Int32 i = 2; i <= flds.Length + 1; i++)
                {
                    nr = datatbl.NewRow();
                    string labelColumn = string.Format("TC{0}", i - 1);
                    string valueColumn = flds[i - 2].Trim();
                    if ((reader[labelColumn] != null) && (reader[valueColumn] != null))
                    {
                        {
                            nr["left"] = reader[labelColumn];
                            nr["right"] = reader[valueColumn];
                            datatbl.Rows.Add(nr);
                        }
                    }
                }
            }
            reader.Close();

            connection.Close();
            return datatbl;
        }

        /// <summary>
        /// Returns the table description for the designation, taken from the first matching table
        /// and always in language 1, unlike the labels in getDatabaseTable. The result is "" when
        /// nothing matches, and callers test only whether it is empty.
        /// </summary>
        static String getDescr(String dsgn)
        {
            String str = "";

            OleDbConnection connection = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            connection.Open();

            if (dsgn.IndexOf("TBH") >= 0)
            {
                dsgn = dsgn.Replace("TBH", "TB");
            }

            string sql = "select description from table_lng where tab_id=" +
                         "(select top 1 tab_id_w from tabdata_m where dsgn=?) and lng_id=1";
            OleDbCommand cmd = new OleDbCommand(sql, connection);
            cmd.Parameters.AddWithValue("@dsgn", dsgn);
            OleDbDataReader reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                str = reader["description"].ToString();
            }
            reader.Close();
            connection.Close();
            return str;
        }

        /// <summary>
        /// Reads the drawing file name stored with the designation and loads it from the drws
        /// folder under the application directory. The result is null when no row matches or the
        /// stored name is empty.
        /// </summary>
        static iTextSharp.text.Image getDrw(String dsgn)
        {
            if (dsgn.IndexOf("TBH") >= 0)
            {
                dsgn = dsgn.Replace("TBH", "TB");
            }
            iTextSharp.text.Image Drw = null;
            OleDbConnection connection = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            connection.Open();

            string sql = "select drw from tabdata_m where dsgn=?";
            OleDbCommand cmd = new OleDbCommand(sql, connection);
            cmd.Parameters.AddWithValue("@dsgn", dsgn);
            OleDbDataReader reader = cmd.ExecuteReader();
            // The sql variable is reused here to hold the drawing file name read from the row.
            sql = "";
            if (reader.HasRows)
            {
                reader.Read();
                sql = reader["drw"].ToString();
            }
            reader.Close();
            connection.Close();
            if (sql != "")
            {
                Drw = iTextSharp.text.Image.GetInstance(AppDomain.CurrentDomain.BaseDirectory + "drws\\" + sql);
            }
            return Drw;
        }
       
        static void writeCopyright(PdfContentByte cb, BaseFont bf, DataView v, string pgno)
        {
            cb.BeginText();
            cb.SetTextMatrix(110, 90);
            cb.SetFontAndSize(bf, 8);
            v.RowFilter = "id=6";
            cb.ShowText(v[0]["txt"] + " " + DateTime.Now.ToString("dd/MM/yyyy"));
            cb.EndText();
            cb.BeginText();
            cb.SetTextMatrix(110, 75);
            cb.SetFontAndSize(bf, 7);
            v.RowFilter = "id=3";
            cb.ShowText(v[0]["txt"].ToString());
            cb.SetTextMatrix(110, 67);
            cb.SetFontAndSize(bf, 7);
            cb.ShowText("© CALNORA " + DateTime.Now.Year);
            // Texts 4 and 5 are joined with no separator and split on '#', and each part is
            // printed on its own line, 8 points lower than the one before, starting at y=59. For
            // example "A#B" and "C" give "A#BC", printed as "A" at y=59 and "BC" at y=51.
            v.RowFilter = "id=4";
            string errata = v[0]["txt"].ToString();
            v.RowFilter = "id=5";
            errata = errata + v[0]["txt"];
            String[] arrp = errata.Split('#');
            for (Int32 i = 0; i <= arrp.Length - 1; i++)
            {
                cb.SetTextMatrix(110, 59 - (i * 8));
                cb.SetFontAndSize(bf, 7);
                cb.ShowText(arrp[i]);
            }
            cb.EndText();

            cb.BeginText();
            cb.SetTextMatrix(300, 20);
            cb.SetFontAndSize(bf, 8);
            cb.ShowText(pgno);
            cb.EndText();
        }

        /// <summary>
        /// Builds a bordered two-column table split 65/35. A heading cell with the designation
        /// spans both columns, then each row from getDatabaseTable adds a blue-bordered label cell
        /// and value cell in size 7. A designation with no data rows yields only the heading.
        /// </summary>
        static PdfPTable makeInnerDataTable(string dsgn, Font f7, Font f9)
        {
            int[] w = { 65, 35 };
            PdfPTable innerTable = new PdfPTable(2);
            innerTable.SetWidths(w);

            PdfPCell cell = new PdfPCell();
            cell.PaddingBottom = 1;
            cell.PaddingTop = 1;
            cell.Colspan = 2;
            Phrase p1 = new Phrase(dsgn, f9);
            cell.Phrase = p1;
            innerTable.AddCell(cell);

            System.Data.DataTable tbl = new System.Data.DataTable();  
            tbl = getDatabaseTable(dsgn);
            for  (int i = 0; i <= tbl.Rows.Count - 1 ; i++)
            {
                cell = new PdfPCell();
                cell.PaddingBottom = 1;
                cell.PaddingTop = 1;
                cell.BorderColor = BaseColor.Blue;
                p1 = new Phrase (tbl.Rows[i]["left"].ToString(), f7);
                cell.Phrase = p1;
                innerTable.AddCell(cell);
                
                cell = new PdfPCell();
                cell.PaddingBottom = 1;
                cell.PaddingTop = 1;
                cell.BorderColor = BaseColor.Blue;
                p1 = new Phrase (tbl.Rows[i]["right"].ToString(), f7);
                cell.Phrase = p1;
                innerTable.AddCell(cell);
            }
            return innerTable;
        }

        /// <summary>
        /// Fills the table it is given, which callers pass in new, with three borderless full-width
        /// cells: the heading, the designation and text id 81. This block is shown in place of the
        /// data table and drawing when a designation has no description.
        /// </summary>
        static void makeEmptyInnerDataTable(PdfPTable innerTable, string dsgn, Font f10, Font f12, String txt, DataView v)
        {
            PdfPCell cell = new PdfPCell();
            cell.BorderWidth = 0;
            cell.Colspan = 2;
            Phrase p = new Phrase(txt, f12);
            cell.Phrase = p;
            innerTable.AddCell(cell);
           
            cell = new PdfPCell();
            cell.BorderWidth = 0;
            cell.Colspan = 2;
            p = new Phrase(dsgn, f10);
            cell.Phrase = p;
            innerTable.AddCell(cell);
           
            cell = new PdfPCell();
            cell.BorderWidth = 0;
            cell.Colspan = 2;
            v.RowFilter = "id = 81";
            p = new Phrase(v[0]["txt"].ToString(), f12);
            cell.Phrase = p;
            innerTable.AddCell(cell);
        }


    }
}
