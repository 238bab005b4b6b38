/*
 * Draws a two-sprocket chain drive into a WPF Grid and saves the same picture as
 * images/DriveLayout.png under the application's base directory. drwMulti reads its values from a
 * ResultsData, while drwSingle takes them as separate arguments and also reads the static
 * singleDetails flag and designation strings. Both clear the grid and derive each sprocket's pitch
 * diameter from pitch and tooth count. They scale the layout to fill the grid's width, then add
 * two circles, the two chain strands, the wrap arcs, a center-distance dimension line and three
 * labels. Each method splits on equal versus unequal diameters. Label texts come from one shared
 * message DataView whose RowFilter is switched before each read, and both methods finish by
 * calling saveGridContentAsPng.
 */
using PTChainCalc.Classes;
using PTChainCalc.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Data;
using PTChainCalc.Calculation;

namespace PTChainCalc.Classes
{
    /// <summary>
    /// Has no instance state; every member is static, so the flags and the message view below are
    /// shared by every caller and every drawing made in the process.
    /// </summary>
    class Drawings
    {
        /// <summary>
        /// Read only by drwSingle. When true, drwSingle skips the inch-to-millimetre conversion of
        /// its center distance, and it colours the outlines by checking driveRDsgn and driveNDsgn
        /// instead of pitch, chain type and tooth count. Callers set this flag and the two
        /// designation fields before calling drwSingle.
        /// </summary>
        public static bool singleDetails = false;
        /// <summary>
        /// Designation string checked for the left circle's outline by drwSingle when singleDetails
        /// is true; drwMulti ignores it and uses res.DriveRDsgn instead.
        /// </summary>
        public static string driveRDsgn = "";
        /// <summary>
        /// Designation string checked for the right circle's outline by drwSingle when
        /// singleDetails is true; drwMulti uses res.DriveNDsgn instead.
        /// </summary>
        public static string driveNDsgn = "";
        /// <summary>
        /// Message rows for the language id held in settings, loaded once when the class is first
        /// used. The drawing methods narrow this view with RowFilter to ids 75 and 76 and read the
        /// txt column of the first remaining row. The last filter stays applied afterwards, so any
        /// other reader of this shared view sees it.
        /// </summary>
        public static DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        #region drw
        /// <summary>
        /// Draw Sprockets
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="res"></param>
        /// <param name="vSprockets"></param>
        public static void drwMulti(Grid grid, ResultsData res, DataView vSprockets)
        {
            // Removes the previous drawing, including its canvases and labels, so repeated calls
            // replace the layout instead of stacking new shapes on top of old ones.
            grid.Children.Clear();
            // The size is read as set on the element; an unset Width or Height is NaN, and every
            // coordinate derived from it below becomes NaN too.
            double gridwidth = Utilities.Utilities.ConvertToDouble(grid.Width.ToString());
            double gridheight = Utilities.Utilities.ConvertToDouble(grid.Height.ToString());
            // Pitch diameter of the left sprocket, pitch / sin(180° / teeth), rounded to two
            // places. Example: pitch 12.7 with 20 teeth gives 12.7 / sin(9°) = 12.7 / 0.15643 ≈
            // 81.18.
            double pd1 = Math.Round(Utilities.Utilities.ConvertToDouble(res.Pitch.ToString()) / Math.Sin(Math.PI / res.DriveRNoTeeth), 2);
            // Right sprocket by the same formula. For the same pitch with 40 teeth, 12.7 /
            // sin(4.5°) = 12.7 / 0.07846 ≈ 161.87, which the worked examples below use together
            // with 81.18.
            double pd2 = Math.Round(Utilities.Utilities.ConvertToDouble(res.Pitch.ToString()) / Math.Sin(Math.PI / res.DriveNNoTeeth), 2);
            double centerdistance = Utilities.Utilities.ConvertToDouble(res.CenterDistance.ToString());
            // In imperial mode the stored center distance is in inches. It is turned into
            // millimetres, rounded to three places, so it can be combined with the pitch
            // diameters. It is converted back to inches only for the center-distance label.
            if (Properties.Settings.Default.ImperialUnits)
            {
                centerdistance = Math.Round(UnitConverter.ConvertInchToMM(centerdistance), 3);
            }

            // Math.Acos returns radians, and multiplying by 360/π both converts to degrees and
            // doubles, so theta is 2α with α = acos((pd2 − pd1) / 2C). α is the angle at each
            // center between the line of centers and the radius to a strand's tangent point, and
            // 2α is how far the chain wraps the left sprocket. Example: pd1 81.18, pd2 161.87, C
            // 300 gives 80.69 / 600 = 0.1345, α ≈ 82.27°, theta ≈ 164.5. If |pd2 − pd1| exceeds
            // 2C, Acos yields NaN.
            double theta = Math.Acos((pd2 - pd1) / (2 * centerdistance)) * 360 / Math.PI;
            double theta_inv = 360 - theta;
            // Drawing units per unit of length, chosen so the span from the left sprocket's outer
            // edge to the right one's, C + r1 + r2, equals the grid width. Example: width 600 with
            // C 300, pd1 81.18 and pd2 161.87 gives 600 / 421.525 ≈ 1.4234.
            double ratio = gridwidth / (centerdistance + pd1 / 2 + pd2 / 2);
            // Scaled offsets from the left center to where a strand leaves that sprocket: r1·cos α
            // across and r1·sin α up or down, with theta halved and turned back into radians. With
            // the example, r1·ratio ≈ 57.78, so sidex1p ≈ 7.77 and sidey1p ≈ 57.25.
            double sidex1p = (pd1 * ratio) / 2 * (Math.Cos(theta * Math.PI / 180 / 2));
            double sidey1p = (pd1 * ratio) / 2 * (Math.Sin(theta * Math.PI / 180 / 2));

            // The same offsets at the right sprocket, using the same α, because the two strands
            // are the common outer tangents of both circles. In the example r2·ratio ≈ 115.21, so
            // sidex2p ≈ 15.50 and sidey2p ≈ 114.16. At equal diameters α is 90°, so both x offsets
            // are 0 and each y offset is the scaled radius.
            double sidex2p = (pd2 * ratio) / 2 * (Math.Cos(theta * Math.PI / 180 / 2));
            double sidey2p = (pd2 * ratio) / 2 * (Math.Sin(theta * Math.PI / 180 / 2));

            // Stores the strand count in the static Calculation.numRows before drawing; drwSingle
            // does not set this value.
            Calculation.Calculation.numRows = res.NoStrands;
            // Exact comparison of the two rounded diameters. Equal ones get horizontal strands and
            // half-circle arcs between each circle's top and bottom points. Unequal ones get
            // sloping strands and arcs between the computed tangent points.
            if (pd2 == pd1)
            {
                Ellipse ellipse;
                SolidColorBrush fillBrush;
                Canvas canvas;
                Line myLine;
                PathGeometry pg;
                PathFigure pf;
                Path pt;
                Label lbl1, lbl2, lbl3;

                ellipse = new Ellipse();
                // One brush object is created here and given to both circles, so the overlap
                // colour set below applies to both at once.
                fillBrush = new SolidColorBrush();
                fillBrush.Color = Color.FromRgb((byte)158,(byte)191,(byte)227);
                // Pink when C is no more than the sum of the radii, which here equals pd1 because
                // both diameters are the same, so the circles touch or overlap. Example: pd 81.18
                // with C 80 turns pink, while C 82 keeps the default fill.
                if (centerdistance <= pd1 / 2 + pd1 / 2) {
                    fillBrush.Color = Color.FromRgb((byte)253,(byte)203,(byte)202);
                }
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                // Outline is blue when isCALNORASprocketsDsgn returns true for the left
                // designation against vSprockets, and red otherwise; the right circle repeats this
                // check with res.DriveNDsgn.
                if ( Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn,vSprockets) )
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                }
                else
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Red;
                }
                // Circle diameter in drawing units; with pd 81.18 and ratio ≈ 1.574 (C 300, width
                // 600) it is about 127.8 wide and high.
                ellipse.Width = pd1 * ratio;
                ellipse.Height = pd1 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                // Every shape goes into its own Canvas added to the grid. These canvases overlap
                // at the grid's top-left, so all Canvas and Line coordinates share one frame.
                // Children added later draw on top, which puts the strands and arcs over the
                // filled circles.
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                // Left circle starts 1 unit from the left edge, with its top at gridheight/2 −
                // pd1·ratio. Its center therefore lies at cy = gridheight/2 − r1·ratio, and its
                // bottom sits exactly on the grid's vertical middle.
                Canvas.SetLeft(ellipse, 1);
                Canvas.SetTop(ellipse, gridheight / 2 - pd1 * ratio);

                ellipse = new Ellipse();
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                if ( Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn,vSprockets) )
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                }
                else
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Red;
                }
                ellipse.Width = pd2 * ratio;
                ellipse.Height = pd2 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                // The right circle's right edge meets the grid width, so its center x is gridwidth
                // − r2·ratio, which equals (r1 + C)·ratio. Its top is chosen so that its center
                // also lies at cy, whatever its size.
                Canvas.SetLeft(ellipse, gridwidth - pd2 * ratio);
                Canvas.SetTop(ellipse, (gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio));


                // side lines of both sprockets
                // draw line 1
                myLine = new Line();
                // Upper strand. With equal diameters, sidey1p and sidey2p both equal the scaled
                // radius, so this is a horizontal line along the circles' tops from the left
                // center's x to the right center's x.
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                myLine.X1 = pd1 / 2 * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - sidey1p;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio - sidey2p;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);


                // draw line 2
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                // Lower strand, the mirror of the upper one: a horizontal line along the circles'
                // bottoms between the same two x positions.
                myLine.X1 = pd1 / 2 * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio + sidey1p;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + sidey2p;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                //draw arc 1
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // Left wrap is a half circle from the bottom point (r1·ratio, gridheight/2) to the
                // top point, swept clockwise on screen so it passes through the left side. Start
                // and end are exactly opposite, so the large-arc flag makes no difference here.
                pf.StartPoint = new Point(pd1 / 2 * ratio, gridheight / 2);
                pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio, gridheight / 2 - pd1 * ratio), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, false, SweepDirection.Clockwise, true));

                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);

                //draw arc 2
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // Right wrap mirrors the left: it starts at the right circle's bottom and sweeps
                // counterclockwise through its right side up to its top.
                pf.StartPoint = new Point(gridwidth - (pd2 / 2 * ratio), gridheight / 2);
                pf.Segments.Add(new ArcSegment(new Point(gridwidth - (pd2 / 2 * ratio), gridheight / 2 - pd2 * ratio), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, false, SweepDirection.Counterclockwise, true));

                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);


                // helper line for distance
                myLine = new Line();
                // Thin dimension line along cy, running from 5 units left of the left center to 5
                // units right of the right center, so it overshoots both end ticks slightly.
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = pd1 / 2 * ratio-5;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio+5;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                // helper line for distance
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                // Short vertical tick, 10 units tall, marking the left center on the dimension
                // line.
                myLine.X1 = pd1 / 2 * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = pd1 / 2 * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                lbl1 = new Label();
                // The filter on the shared view selects message 75, and the txt of the first
                // matching row is shown with each space replaced by a line break, so a text of
                // several words stacks one word per line. With no matching row, reading row 0
                // throws.
                vMessages.RowFilter = "id = 75";
                lbl1.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl1.FontWeight = FontWeights.Bold;
                // The gap above the left circle's top depends on the language id: 25 units by
                // default and for id 1, 35 for ids 6 and 10, and 50 for id 11.
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                case 6:
                case 10:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 50, 0, 0);
                    break;
                default:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                }
                // Labels go straight into the grid, not into a canvas, and are placed by their
                // Margin from the grid's top-left corner.
                grid.Children.Add(lbl1);

                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                // Matching tick at the right center, (r1 + C)·ratio, which closes the dimension
                // line between the two centers.
                myLine.X1 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                lbl2 = new Label();
                vMessages.RowFilter = "id = 76";
                lbl2.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl2.FontWeight = FontWeights.Bold;
                // The right label's left edge is 50 units in from the grid's right edge by default
                // and for id 1, 70 for ids 6 and 11, and 60 for id 10. Vertically it sits above
                // the right circle's top, with the same per-language gap as the left label.
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - pd2 * ratio - 25, 0, 0);
                    break;
                case 6:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - pd2 * ratio - 35, 0, 0);
                    break;
                case 10:
                    lbl2.Margin = new Thickness(gridwidth - 60, gridheight / 2 - pd2 * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - pd2 * ratio - 50, 0, 0);
                    break;
                default:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - pd2 * ratio - 25, 0, 0);
                    break;
                }
                grid.Children.Add(lbl2);

                lbl3 = new Label();
                // In imperial mode the label shows the center distance converted back to inches
                // and rounded to three places; otherwise it shows the millimetre value as
                // computed.
                if (Properties.Settings.Default.ImperialUnits)
                {
                    lbl3.Content = Math.Round(UnitConverter.ConvertMMToInch(centerdistance), 3) + " in.";
                }
                else
                {
                    lbl3.Content = centerdistance.ToString() + " mm";
                }
                lbl3.FontWeight = FontWeights.Bold;
                // Center-distance text starts 0.35·pd2·ratio left of the middle and 5 units above
                // cy, just over the dimension line. Example: width 600, pd2 81.18, ratio ≈ 1.574
                // puts its left edge at about 300 − 44.7 ≈ 255.
                lbl3.Margin = new Thickness(gridwidth / 2 - pd2 / 2 * 0.7 * ratio, gridheight / 2 - pd1 / 2 * ratio-5, 0, 0);
                grid.Children.Add(lbl3);
                }
            else
            {
                Ellipse ellipse;
                SolidColorBrush fillBrush;
                Canvas canvas;
                Line myLine;
                PathGeometry pg;
                PathFigure pf;
                Path pt;
                Label lbl1, lbl2, lbl3;

                ellipse = new Ellipse();
                fillBrush = new SolidColorBrush();
                // This branch also makes one brush shared by both circles, so the overlap test
                // below recolours both.
                fillBrush.Color = Color.FromRgb((byte)158,(byte)191,(byte)227);
                // Pink when the two sprockets overlap.
                if (centerdistance <= pd1 / 2 + pd2 / 2) {
                    // Example: pd1 81.18 and pd2 161.87 give a radius sum of about 121.53, so C
                    // 120 turns both circles pink, while C 300 keeps the default fill.
                    fillBrush.Color = Color.FromRgb((byte)253,(byte)203,(byte)202);
                }
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                // The same designation check as the equal branch picks the blue or red outline for
                // the left circle.
                if ( Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn,vSprockets) )
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                }
                else
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Red;
                }
                ellipse.Width = pd1 * ratio;
                ellipse.Height = pd1 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                Canvas.SetLeft(ellipse, 1);
                // Same placement as the equal branch: the center is at cy, and the circle's bottom
                // rests on the grid's vertical middle.
                Canvas.SetTop(ellipse, gridheight / 2 - pd1 * ratio);

                ellipse = new Ellipse();
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                if ( Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn,vSprockets) )
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                }
                else
                {
                    ellipse.Stroke = System.Windows.Media.Brushes.Red;
                }
                ellipse.Width = pd2 * ratio;
                ellipse.Height = pd2 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                // Placed as in the equal branch, with the right edge on the grid width and the
                // center at ((r1 + C)·ratio, cy). A right circle larger than the left therefore
                // reaches further both above and below cy.
                Canvas.SetLeft(ellipse, gridwidth - pd2 * ratio);
                Canvas.SetTop(ellipse, (gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio));


                // side lines of both sprockets
                // draw line 1
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                // The upper strand starts at the left tangent point, sidex1p left of the left
                // center. With the example numbers, x ≈ 57.78 − 7.77 ≈ 50.0.
                myLine.X1 = pd1 / 2 * ratio-sidex1p;
                if (pd1 < pd2) 
                {
                    // The expression pd2·ratio/2 + pd1·ratio/2 − pd2·ratio/2 reduces to r1·ratio,
                    // so this height is cy − sidey1p, sidey1p above the center line.
                    myLine.Y1 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p;
                }
                else
                {
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - sidey1p;
                }
                // The end point on the right circle is ((r1 + C)·ratio − sidex2p, cy − sidey2p).
                // With the example, x ≈ 484.8 − 15.5 ≈ 469.3, and the end is about 114.2 above cy
                // against about 57.3 at the start, so the line rises toward the larger sprocket.
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio-sidex2p;
                if (pd1 < pd2) 
                {
                    myLine.Y2 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey2p;
                }else
                {
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio - sidey2p;
                }
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);


                // draw line 2
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                // The lower strand uses the same x values as the upper one and adds the y offsets
                // instead of subtracting them, giving the mirror image below cy.
                myLine.X1 = pd1 / 2 * ratio-sidex1p;
                if (pd1 < pd2) 
                {
                    myLine.Y1 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey1p;
                }
                else
                {
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio + sidey1p;
                }
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio-sidex2p;
                if (pd1 < pd2) 
                {
                    myLine.Y2 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p;
                }
                else
                {
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + sidey2p;
                }
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);


                //draw arc 1
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // The left wrap starts at the lower tangent point (cy + sidey1p) and ends at the
                // upper one, sweeping clockwise through the left side, with radius r1·ratio. The
                // span is theta degrees, about 164.5 in the example.
                pf.StartPoint = new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey1p);
                // The large-arc flag follows the wrap. When the left sprocket is smaller, α is
                // under 90°, so the chain covers less than half of it and the flag is false. When
                // the left sprocket is larger, the wrap exceeds 180° and the flag is true.
                if (pd1 < pd2)
                {
                    pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, false, SweepDirection.Clockwise, true));
                }
                else
                {
                    pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, true, SweepDirection.Clockwise, true));
                }

                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);

                //draw arc 2
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // The right wrap goes from the upper tangent point (cy − sidey2p) to the lower
                // one, clockwise through the right side, with radius r2·ratio. It covers 360 −
                // theta degrees, about 195.5 in the example.
                pf.StartPoint = new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey2p);
                // The flag is true when the right sprocket is the larger one, because its wrap
                // then exceeds 180°. It is false when the right sprocket is smaller.
                if (pd1 < pd2)
                {
                    pf.Segments.Add(new ArcSegment(new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, true, SweepDirection.Clockwise, true));
                }
                else
                {
                        pf.Segments.Add(new ArcSegment(new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, false, SweepDirection.Clockwise, true));                   
                }
                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);


                // helper line for distance
                myLine = new Line();
                // The dimension line and its ticks sit on cy exactly as in the equal branch, since
                // both centers still lie on that horizontal line whatever the diameters.
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = pd1 / 2 * ratio-5;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio+5;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                // helper line for distance
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = pd1 / 2 * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = pd1 / 2 * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                lbl1 = new Label();
                // Message 75 again, stacked one word per line, above the left circle's top with
                // the same per-language gap as before.
                vMessages.RowFilter = "id = 75";
                lbl1.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl1.FontWeight = FontWeights.Bold;
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                case 6:
                case 10:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 50, 0, 0);
                    break;
                default:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                }
                grid.Children.Add(lbl1);

                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                lbl2 = new Label();
                vMessages.RowFilter = "id = 76";
                lbl2.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl2.FontWeight = FontWeights.Bold;
                // Height is measured from the right circle's top, gridheight/2 − (r1 + r2)·ratio,
                // so the label stays above that circle whichever sprocket is larger. The
                // horizontal positions per language match the equal branch.
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 25, 0, 0);
                    break;
                case 6:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 35, 0, 0);
                    break;
                case 10:
                    lbl2.Margin = new Thickness(gridwidth - 60, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 50, 0, 0);
                    break;
                default:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - (pd2 / 2+pd1/2) * ratio - 25, 0, 0);
                    break;
                }
                grid.Children.Add(lbl2);

                lbl3 = new Label();
                if (Properties.Settings.Default.ImperialUnits)
                {
                    // In imperial mode the label converts the millimetre value back to inches,
                    // rounded to three places. The local centerdistance itself stays in
                    // millimetres.
                    lbl3.Content = Math.Round(UnitConverter.ConvertMMToInch(centerdistance), 3) + " in.";
                }
                else
                {
                    lbl3.Content = centerdistance.ToString() + " mm";
                }
                lbl3.FontWeight = FontWeights.Bold;
                // Placement matches the equal branch. Because the shift uses pd2, a larger right
                // sprocket pushes the text further left of the grid's middle.
                lbl3.Margin = new Thickness(gridwidth / 2 - pd2 / 2 * 0.7 * ratio, gridheight / 2 - pd1 / 2 * ratio - 5, 0, 0);
                grid.Children.Add(lbl3);
            }


            // Runs after either branch, so the saved image always matches what was just drawn. The
            // file is the base directory plus images/DriveLayout.png and is written again on every
            // call.
            saveGridContentAsPng(grid, AppDomain.CurrentDomain.BaseDirectory + "images/DriveLayout.png"); 
        }

        /// <summary>
        /// Draw Sprockets
        /// </summary>
        /// <param name="grid"></param>
        public static void drwSingle(Grid grid, double Pitch, double DriveRNoTeeth, 
            double DriveNNoTeeth, double CenterDistance, string chaintype, DataView vSprockets)
        {
            grid.Children.Clear();
            // In imperial mode CenterDistance is taken as inches and converted, unless
            // singleDetails is set, in which case it is used as given. This conversion rounds to
            // two places, where drwMulti rounds to three.
            if (Properties.Settings.Default.ImperialUnits && singleDetails == false)
            {
                CenterDistance = Math.Round(UnitConverter.ConvertInchToMM(CenterDistance), 2);
            }
            double gridwidth = Utilities.Utilities.ConvertToDouble(grid.Width.ToString());
            double gridheight = Utilities.Utilities.ConvertToDouble(grid.Height.ToString());
            // Pitch diameters, theta, ratio and the side offsets below use the same formulas as
            // drwMulti, so its worked numbers carry over unchanged for the same inputs.
            double pd1 = Math.Round(Utilities.Utilities.ConvertToDouble(Pitch.ToString()) / Math.Sin(Math.PI / DriveRNoTeeth),2);
            double pd2 = Math.Round(Utilities.Utilities.ConvertToDouble(Pitch.ToString()) / Math.Sin(Math.PI / DriveNNoTeeth),2); 
            double centerdistance = Utilities.Utilities.ConvertToDouble(CenterDistance.ToString());
            

            // The same doubled angle: the wrap in degrees on the left sprocket. It is NaN when the
            // diameters differ by more than twice the center distance.
            double theta = Math.Acos((pd2 - pd1) / (2 * centerdistance)) * 360 / Math.PI;
            double theta_inv = 360 - theta;
            double ratio = gridwidth / (centerdistance + pd1 / 2 + pd2 / 2);
            double sidex1p = (pd1 * ratio) / 2 * (Math.Cos(theta * Math.PI / 180 / 2));
            double sidey1p = (pd1 * ratio) / 2 * (Math.Sin(theta * Math.PI / 180 / 2));

            double sidex2p = (pd2 * ratio) / 2 * (Math.Cos(theta * Math.PI / 180 / 2));
            double sidey2p = (pd2 * ratio) / 2 * (Math.Sin(theta * Math.PI / 180 / 2));

            // The same split on exactly equal rounded diameters; the shapes in each branch are
            // laid out as in drwMulti.
            if (pd2==pd1)
            {    
                Ellipse ellipse;
                SolidColorBrush fillBrush;
                Canvas canvas;
                Line myLine;
                PathGeometry pg;
                PathFigure pf;
                Path pt;
                Label lbl1,lbl2,lbl3;

                    ellipse = new Ellipse();
                    fillBrush = new SolidColorBrush();
                    fillBrush.Color = Color.FromRgb((byte)158,(byte)191,(byte)227);
                    // Overlap turns the shared brush pink here too, when C is no more than pd1
                    // because the diameters are equal.
                    if (centerdistance <= pd1 / 2 + pd1 / 2) {
                        fillBrush.Color = Color.FromRgb((byte)253,(byte)203,(byte)202);
                    }
                    ellipse.Fill = fillBrush;
                    ellipse.StrokeThickness = 3;
                    // singleDetails chooses the outline test. When true, the designation check
                    // runs on driveRDsgn; when false, isCALNORASprockets runs on pitch, chain type
                    // and the left tooth count. Either way, true gives blue and false gives red.
                    if (singleDetails)
                    {
                        if ( Calculation.Calculation.isCALNORASprocketsDsgn(driveRDsgn,vSprockets) )
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                        }
                        else
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Red;
                        }
                    }
                    else
                    {
                        if ( Calculation.Calculation.isCALNORASprockets(Pitch,chaintype,DriveRNoTeeth,vSprockets) )
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                        }
                        else
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Red;
                        }
                    }
                    ellipse.Width = pd1 * ratio;
                    ellipse.Height = pd1 * ratio;
                    //add Ellipse to a Canvas
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(ellipse);
                    Canvas.SetLeft(ellipse, 1);
                    Canvas.SetTop(ellipse, gridheight / 2 - pd1 * ratio);

                    ellipse = new Ellipse();
                    ellipse.Fill = fillBrush;
                    ellipse.StrokeThickness = 3;
                    // The right circle gets the same choice of test, with driveNDsgn or the right
                    // tooth count.
                    if (singleDetails)
                    {
                        if ( Calculation.Calculation.isCALNORASprocketsDsgn(driveNDsgn,vSprockets) )
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                        }
                        else
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Red;
                        }
                    }
                    else
                    {
                        if ( Calculation.Calculation.isCALNORASprockets(Pitch, chaintype, DriveNNoTeeth,vSprockets) )
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                        }
                        else
                        {
                            ellipse.Stroke = System.Windows.Media.Brushes.Red;
                        }
                    }
                    ellipse.Width = pd2 * ratio;
                    ellipse.Height = pd2 * ratio;
                    //add Ellipse to a Canvas
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(ellipse);
                    // Right edge on the grid width, center on cy, as in drwMulti.
                    Canvas.SetLeft(ellipse, gridwidth - pd2 * ratio);
                    Canvas.SetTop(ellipse, (gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio));


                    // side lines of both sprockets
                    // draw line 1
                    myLine = new Line();
                    myLine.Stroke = System.Windows.Media.Brushes.Black;
                    // With equal diameters both strands are horizontal, one along the circles'
                    // tops and one along their bottoms.
                    myLine.X1 = pd1 / 2 * ratio;
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - sidey1p;
                    myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio - sidey2p;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Center;
                    myLine.StrokeThickness = 3;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(myLine);
                    
                    
                    // draw line 2
                    myLine = new Line();
                    myLine.Stroke = System.Windows.Media.Brushes.Black;
                    myLine.X1 = pd1 / 2 * ratio;
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio + sidey1p;
                    myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + sidey2p;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Center;
                    myLine.StrokeThickness = 3;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(myLine);

                    //draw arc 1
                    pg = new PathGeometry();
                    pf = new PathFigure();
                    pg.Figures.Add(pf);

                    pf.StartPoint = new Point(pd1 / 2 * ratio, gridheight / 2);
                    // A half-circle wrap through the left side, clockwise from bottom to top; the
                    // right wrap below sweeps the other way through its right side.
                    pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio, gridheight / 2 - pd1 * ratio), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, false, SweepDirection.Clockwise, true));

                    pt = new Path();
                    pt.Stroke = System.Windows.Media.Brushes.Black;
                    pt.StrokeThickness = 3;
                    pt.Data = pg;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(pt);

                    //draw arc 2
                    pg = new PathGeometry();
                    pf = new PathFigure();
                    pg.Figures.Add(pf);

                    pf.StartPoint = new Point(gridwidth - (pd2 / 2 * ratio), gridheight / 2);
                    pf.Segments.Add(new ArcSegment(new Point(gridwidth - (pd2 / 2 * ratio), gridheight / 2 - pd2 * ratio), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, false, SweepDirection.Counterclockwise, true));

                    pt = new Path();
                    pt.Stroke = System.Windows.Media.Brushes.Black;
                    pt.StrokeThickness = 3;
                    pt.Data = pg;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(pt);


                    // helper line for distance
                    myLine = new Line();
                    myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                    // The dimension line and both center ticks are drawn exactly as in drwMulti.
                    myLine.X1 = pd1 / 2 * ratio-5;
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio;
                    myLine.X2 = (pd1 / 2 + centerdistance) * ratio+5;
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Center;
                    myLine.StrokeThickness = 1;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(myLine);

                    // helper line for distance
                    myLine = new Line();
                    myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                    myLine.X1 = pd1 / 2 * ratio;
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio-5;
                    myLine.X2 = pd1 / 2 * ratio;
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Center;
                    myLine.StrokeThickness = 1;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(myLine);

                    lbl1 = new Label();
                    // Message 75 from the shared view; a missing row makes the read of row 0
                    // throw.
                    vMessages.RowFilter = "id = 75";
                    lbl1.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                    lbl1.FontWeight = FontWeights.Bold;
                    switch (Properties.Settings.Default.lngId) {
                    case 1:
                        lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                        break;
                    case 6:
                    case 10:
                        lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 35, 0, 0);
                        break;
                    case 11:
                        lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 50, 0, 0);
                        break;
                    default:
                        lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                        break;
                    }
                    grid.Children.Add(lbl1);

                    myLine = new Line();
                    myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                    myLine.X1 = (pd1 / 2 + centerdistance) * ratio;
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                    myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Center;
                    myLine.StrokeThickness = 1;
                    canvas = new Canvas();
                    grid.Children.Add(canvas);
                    canvas.Children.Add(myLine);
                    
                    lbl2 = new Label();
                    vMessages.RowFilter = "id = 76";
                    lbl2.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                    lbl2.FontWeight = FontWeights.Bold;
                    // Same per-language offsets for the right label as drwMulti's equal branch.
                    switch (Properties.Settings.Default.lngId) {
                    case 1:
                        lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - pd2 * ratio - 25, 0, 0);
                        break;
                    case 6:
                        lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - pd2 * ratio - 35, 0, 0);
                        break;
                    case 10:
                        lbl2.Margin = new Thickness(gridwidth - 60, gridheight / 2 - pd2 * ratio - 35, 0, 0);
                        break;
                    case 11:
                        lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - pd2 * ratio - 50, 0, 0);
                        break;
                    default:
                        lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - pd2 * ratio - 25, 0, 0);
                        break;
                    }
                    grid.Children.Add(lbl2);

                    lbl3 = new Label();
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        // In imperial mode the local centerdistance is overwritten with inches
                        // rounded to three places. This happens after every shape has been placed,
                        // so the geometry above still used millimetres.
                        centerdistance = Math.Round(UnitConverter.ConvertMMToInch(centerdistance), 3);
                        lbl3.Content = centerdistance.ToString() + " in.";
                    }
                    else
                    {
                        lbl3.Content = centerdistance.ToString() + " mm";
                    }
                    lbl3.FontWeight = FontWeights.Bold;
                    // Same text position as drwMulti: 0.35·pd2·ratio left of the middle and 5
                    // units above cy.
                    lbl3.Margin = new Thickness(gridwidth / 2 - pd2 / 2 * 0.7 * ratio, gridheight / 2 - pd1 / 2 * ratio - 5, 0, 0);
                    grid.Children.Add(lbl3);
            }
            else
            {
                Ellipse ellipse;
                SolidColorBrush fillBrush;
                Canvas canvas;
                Line myLine;
                PathGeometry pg;
                PathFigure pf;
                Path pt;
                Label lbl1, lbl2, lbl3;

                ellipse = new Ellipse();
                fillBrush = new SolidColorBrush();
                fillBrush.Color = Color.FromRgb((byte)158,(byte)191,(byte)227);
                // Pink when the two sprockets overlap. The brush is shared by both ellipses.
                if (centerdistance <= pd1 / 2 + pd2 / 2) {
                    fillBrush.Color = Color.FromRgb((byte)253,(byte)203,(byte)202);
                }
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                // The outline test is chosen by singleDetails, exactly as in the equal branch.
                if (singleDetails)
                {
                        if ( Calculation.Calculation.isCALNORASprocketsDsgn(driveRDsgn,vSprockets) )
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                    }
                    else
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Red;
                    }
                }
                else
                {
                        if ( Calculation.Calculation.isCALNORASprockets(Pitch,chaintype,DriveRNoTeeth,vSprockets) )
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                    }
                    else
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Red;
                    }
                }
                ellipse.Width = pd1 * ratio;
                ellipse.Height = pd1 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                Canvas.SetLeft(ellipse, 1);
                Canvas.SetTop(ellipse, gridheight / 2 - pd1 * ratio);

                ellipse = new Ellipse();
                ellipse.Fill = fillBrush;
                ellipse.StrokeThickness = 3;
                // The right circle gets the same choice between driveNDsgn and the pitch, chain
                // type and right tooth count.
                if (singleDetails)
                {
                        if ( Calculation.Calculation.isCALNORASprocketsDsgn(driveNDsgn,vSprockets) )
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                    }
                    else
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Red;
                    }
                }
                else
                {
                        if ( Calculation.Calculation.isCALNORASprockets(Pitch, chaintype, DriveNNoTeeth,vSprockets) )
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                    }
                    else
                    {
                        ellipse.Stroke = System.Windows.Media.Brushes.Red;
                    }
                }
                ellipse.Width = pd2 * ratio;
                ellipse.Height = pd2 * ratio;
                //add Ellipse to a Canvas
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(ellipse);
                // The right circle's center lands at ((r1 + C)·ratio, cy), matching the strand end
                // points computed below.
                Canvas.SetLeft(ellipse, gridwidth - pd2 * ratio);
                Canvas.SetTop(ellipse, (gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio));


                // side lines of both sprockets
                // draw line 1
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                // The strands run between the outer tangent points, as in drwMulti: x is moved
                // inward by sidex1p or sidex2p, and y is offset by sidey1p or sidey2p from cy.
                myLine.X1 = pd1 / 2 * ratio-sidex1p;
                if (pd1 < pd2) 
                {
                    myLine.Y1 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p;
                }
                else
                {
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - sidey1p;
                }
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio-sidex2p;
                if (pd1 < pd2) 
                {
                    myLine.Y2 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey2p;
                }else
                {
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio - sidey2p;
                }
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Top;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);
                    
                    
                // draw line 2
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.Black;
                // The lower strand adds the y offsets, mirroring the upper strand below cy.
                myLine.X1 = pd1 / 2 * ratio-sidex1p;
                if (pd1 < pd2) 
                {
                    myLine.Y1 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey1p;
                }
                else
                {
                    myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio + sidey1p;
                }
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio-sidex2p;
                if (pd1 < pd2) 
                {
                    myLine.Y2 = gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p;
                }
                else
                {
                    myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + sidey2p;
                }
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Top;
                myLine.StrokeThickness = 3;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);


                //draw arc 1
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // Lower-to-upper clockwise wrap on the left circle. The flag below is true only
                // when the left sprocket is not the smaller one, since only then does its wrap
                // exceed 180°.
                pf.StartPoint = new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey1p);
                if (pd1 < pd2)
                {
                    pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, false, SweepDirection.Clockwise, true));
                }
                else
                {
                    pf.Segments.Add(new ArcSegment(new Point(pd1 / 2 * ratio-sidex1p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey1p), new System.Windows.Size(pd1 * ratio / 2, pd1 * ratio / 2), 0, true, SweepDirection.Clockwise, true));
                }

                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);

                //draw arc 2
                pg = new PathGeometry();
                pf = new PathFigure();
                pg.Figures.Add(pf);

                // Upper-to-lower clockwise wrap on the right circle, covering 360 − theta degrees,
                // with the large-arc flag set when the right sprocket is larger.
                pf.StartPoint = new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) - sidey2p);
                if (pd1 < pd2)
                {
                    pf.Segments.Add(new ArcSegment(new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, true, SweepDirection.Clockwise, true));
                }
                else
                {
                        pf.Segments.Add(new ArcSegment(new Point((pd1 / 2 + centerdistance) * ratio-sidex2p, gridheight / 2 - (pd2 * ratio / 2 + pd1 * ratio / 2 - pd2 * ratio / 2) + sidey2p), new System.Windows.Size(pd2 * ratio / 2, pd2 * ratio / 2), 0, false, SweepDirection.Clockwise, true));                   
                }
                pt = new Path();
                pt.Stroke = System.Windows.Media.Brushes.Black;
                pt.StrokeThickness = 3;
                pt.Data = pg;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(pt);


                // helper line for distance
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                // Dimension line along cy with a 5-unit overshoot past each center, followed by
                // the two 10-unit ticks at the centers.
                myLine.X1 = pd1 / 2 * ratio-5;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio+5;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                // helper line for distance
                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = pd1 / 2 * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = pd1 / 2 * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);

                lbl1 = new Label();
                // Message 75 once more, placed above the left circle by the same per-language
                // offsets.
                vMessages.RowFilter = "id = 75";
                lbl1.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl1.FontWeight = FontWeights.Bold;
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                case 6:
                case 10:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 50, 0, 0);
                    break;
                default:
                    lbl1.Margin = new Thickness(0, gridheight / 2 - pd1 * ratio - 25, 0, 0);
                    break;
                }
                grid.Children.Add(lbl1);

                myLine = new Line();
                myLine.Stroke = System.Windows.Media.Brushes.DimGray;
                myLine.X1 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y1 = gridheight / 2 - pd1 / 2 * ratio - 5;
                myLine.X2 = (pd1 / 2 + centerdistance) * ratio;
                myLine.Y2 = gridheight / 2 - pd1 / 2 * ratio + 5;
                myLine.HorizontalAlignment = HorizontalAlignment.Left;
                myLine.VerticalAlignment = VerticalAlignment.Center;
                myLine.StrokeThickness = 1;
                canvas = new Canvas();
                grid.Children.Add(canvas);
                canvas.Children.Add(myLine);
                    
                lbl2 = new Label();
                // Message 76 above the right circle's top, which is taken from both radii so that
                // a larger right sprocket does not cover it.
                vMessages.RowFilter = "id = 76";
                lbl2.Content = vMessages[0]["txt"].ToString().Replace(" ", "\r\n");
                lbl2.FontWeight = FontWeights.Bold;
                switch (Properties.Settings.Default.lngId) {
                case 1:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 25, 0, 0);
                    break;
                case 6:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 35, 0, 0);
                    break;
                case 10:
                    lbl2.Margin = new Thickness(gridwidth - 60, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 35, 0, 0);
                    break;
                case 11:
                    lbl2.Margin = new Thickness(gridwidth - 70, gridheight / 2 - (pd2 / 2 + pd1 / 2) * ratio - 50, 0, 0);
                    break;
                default:
                    lbl2.Margin = new Thickness(gridwidth - 50, gridheight / 2 - (pd2/2+pd1/2) * ratio - 25, 0, 0);
                    break;
                }
                grid.Children.Add(lbl2);

                lbl3 = new Label();
                    if (Properties.Settings.Default.ImperialUnits)
                {
                    // The inch conversion rewrites centerdistance only after all shapes are
                    // placed, so nothing below uses it except the label text.
                    centerdistance = Math.Round(UnitConverter.ConvertMMToInch(centerdistance), 3);
                    lbl3.Content = centerdistance.ToString() + " in.";
                }
                else
                {
                    lbl3.Content = centerdistance.ToString() + " mm";
                }
                lbl3.FontWeight = FontWeights.Bold;
                // Placed just above the dimension line, shifted left of the middle in proportion
                // to the right sprocket's scaled diameter.
                lbl3.Margin = new Thickness(gridwidth / 2 - pd2 / 2 * 0.7 * ratio, gridheight / 2 - pd1 / 2 * ratio - 5, 0, 0);
                grid.Children.Add(lbl3);
            }


            // Saves after either branch, overwriting the same file that drwMulti writes, so the
            // image always reflects whichever method ran last.
            saveGridContentAsPng(grid, AppDomain.CurrentDomain.BaseDirectory + "images/DriveLayout.png"); 
        }
        #endregion

        #region helpers
        /// <summary>
        /// save grid content to png
        /// </summary>
        /// <param name="grid">grid with pictures</param>
        /// <param name="filename">path to file</param>
        private static void saveGridContentAsPng(Grid grid, string filename)
        {

            // Measure, Arrange and UpdateLayout force a layout pass at the grid's own size, so the
            // children just added are positioned before Render reads them.
            grid.Measure(new Size(grid.Width, grid.Height));
            grid.Arrange(new Rect(new System.Windows.Size(grid.Width, grid.Height)));
            grid.UpdateLayout();

            // At 96 DPI one device-independent unit is one pixel. The bitmap is 80 pixels wider
            // than the grid, which leaves room for labels that start as far right as gridwidth −
            // 70. Pbgra32 keeps an alpha channel.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)grid.Width + 80, (int)grid.Height, 96, 96, PixelFormats.Pbgra32);
            // Draws the grid and all its visual children into the bitmap at their arranged
            // positions.
            bmp.Render(grid);

            BitmapEncoder pngEncoder = new PngBitmapEncoder();
            // The rendered bitmap becomes the single frame of the PNG.
            pngEncoder.Frames.Add(BitmapFrame.Create(bmp));

            // File.Create replaces any existing file and throws if the images folder does not
            // exist. The using block disposes the stream even if Save throws.
            using (System.IO.Stream stm = System.IO.File.Create(filename))
            {
                pngEncoder.Save(stm);
                stm.Flush();
                stm.Close();
            }
        }
        #endregion
    }
}
