/*
 * Shows stock items that match a chosen drive tooth count, and exports a table of chain power
 * ratings by speed and tooth count to an Excel XML workbook. The stock handler builds a DataView
 * row filter from combo box text, lists the matching products under a header message and shows
 * them in a modal dialog. The export handler checks six range fields, calls fillCorrectionValues
 * and then getPowerRatings. getPowerRatings adds one worksheet per chain type row and one block
 * per dimension row, and passes the finished book to saveBook. Both paths read message texts by
 * setting vMessages.RowFilter to one id and taking row 0.
 */
namespace PTChainCalc
{
	using System;
	using System.Data;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using CarlosAg.ExcelXmlWriter;
	using PTChainCalc.Calculation;
	using PTChainCalc.Classes;
	using PTChainCalc.Utilities;
	
	public partial class SingleSolution : System.Windows.Window
	{
		/// <summary>
		/// Finds stock rows whose product name ends with exactly the cmbDriveN text, lists them in
		/// a StockInfo dialog, then clears the stock filter. int.Parse(Length.ToString()) is just
		/// the text length.
		/// </summary>
		private void textBlockDriveN_MouseUp(
			object sender,
			System.Windows.Input.MouseEventArgs e)
		{
			// A cmbNS value other than std, calc, "Standard" or "Calculated" is put into the
			// product prefix. Any of those four leaves the part after the dash open.
			if ((((this.cmbNS.Text != this.std)
						&& (this.cmbNS.Text != this.calc))
						&& (this.cmbNS.Text != "Standard"))
						&& (this.cmbNS.Text != "Calculated"))
			{
				// DataView SUBSTRING is 1-based. With cmbDriveN "12" (length 2),
				// substring(product, len - 1, 2) is the last two characters and substring(product,
				// len - 2, 1) is the character before them. Requiring that character to be a
				// non-digit stops a name ending in "112" from matching "12". Rows with qty '0' are
				// excluded.
				this.vStockItems.RowFilter = ("product like 'PHS "
				+ this.escapeQuotes(this.strSelectedDimen) + "-"
				+ this.escapeQuotes(this.cmbNS.Text.Trim()) + "%' and substring(product, len(product) - "
				+ (int.Parse(this.cmbDriveN.Text.Length.ToString()) - 1) + ", "
				+ this.cmbDriveN.Text.Length + ") = '"
				+ this.escapeQuotes(this.cmbDriveN.Text) + "' and substring(product, len(product) - "
				+ int.Parse(this.cmbDriveN.Text.Length.ToString()) + ", 1) not in ('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') and qty <> '0'");
			}
			else
			{
				// Same tail match as above, but any text may follow "PHS <dimension>-".
				this.vStockItems.RowFilter = ("product like 'PHS "
				+ this.escapeQuotes(this.strSelectedDimen) + "-%' and substring(product, len(product) - "
				+ (int.Parse(this.cmbDriveN.Text.Length.ToString()) - 1) + ", "
				+ this.cmbDriveN.Text.Length + ") = '"
				+ this.escapeQuotes(this.cmbDriveN.Text) + "' and substring(product, len(product) - "
				+ int.Parse(this.cmbDriveN.Text.Length.ToString()) + ", 1) not in ('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') and qty <> '0'");
			}

			StockInfo stockWindow = new StockInfo();
			// getStockInfo returns the kept product names, each followed by a newline, or "" when
			// nothing is kept.
			stockWindow.textBlockStock.Text = this.getStockInfo(this.vStockItems);
			// With no matches the dialog shows message 20 alone. Otherwise message 105 is placed
			// above the product list, separated by a blank line.
			if ((stockWindow.textBlockStock.Text == ""))
			{
				this.vMessages.RowFilter = "id = 20";
				stockWindow.textBlockStock.Text = (this.vMessages[0]["txt"] + "\n");
			}
			else
			{
				this.vMessages.RowFilter = "id = 105";
				stockWindow.textBlockStock.Text = (this.vMessages[0]["txt"] + ("\n\n" + stockWindow.textBlockStock.Text));
			}
			// The filter is cleared before the modal dialog opens, so other users of vStockItems
			// see all rows again.
			this.vStockItems.RowFilter = "";
			stockWindow.ShowDialog();
			e.Handled = true;
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted literal in a RowFilter or SQL
		/// string. Convert.ToString turns null into an empty string.
		/// </summary>
		private string escapeQuotes(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Returns each product name followed by "\n", skipping names that contain "O/L", "C/L" or
		/// "I/L". An empty view gives "".
		/// </summary>
		private string getStockInfo(DataView v)
		{
			string stockInfo = "";
			if ((v.Count > 0))
			{
				for (int i = 0; (i < v.Count); i = (i + 1))
				{
					if ((((v[i]["product"].ToString().IndexOf("O/L") < 0)
								&& (v[i]["product"].ToString().IndexOf("C/L") < 0))
								&& (v[i]["product"].ToString().IndexOf("I/L") < 0)))
					{
						stockInfo = ((stockInfo + v[i]["product"])
									+ "\n");
					}
				}
			}
			return stockInfo;
		}
		
		/// <summary>
		/// All six range fields must be non-empty whole numbers, with steps above zero, before the
		/// sheet is built. Any failure shows message 2 once and builds nothing.
		/// </summary>
		private void btnExcelPowCorr_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Проверки
			bool hasErrors = false;
			if ((this.tbTeethRangeMin.Text == ""))
			{
				hasErrors = true;
			}
			if ((this.tbTeethRangeMax.Text == ""))
			{
				hasErrors = true;
			}
			if ((this.tbTeethRangeStep.Text == ""))
			{
				hasErrors = true;
			}
			if ((this.tbSpeedRangeMin.Text == ""))
			{
				hasErrors = true;
			}
			if ((this.tbSpeedRangeMax.Text == ""))
			{
				hasErrors = true;
			}
			if ((this.tbSpeedRangeStep.Text == ""))
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbTeethRangeMin.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbTeethRangeMax.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbTeethRangeStep.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbSpeedRangeMin.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbSpeedRangeMax.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			try
			{
				int.Parse(this.tbSpeedRangeStep.Text);
			}
			catch (Exception)
			{
				hasErrors = true;
			}
			// Step values are parsed here only when every field already parsed, because otherwise
			// int.Parse would throw. A minimum above its maximum is not rejected, and the loops
			// then run zero times.
			if (!hasErrors && (int.Parse(this.tbTeethRangeStep.Text) <= 0 || int.Parse(this.tbSpeedRangeStep.Text) <= 0))
			{
				hasErrors = true;
			}
			if ((hasErrors == true))
			{
				this.vMessages.RowFilter = "id = 2";
				MessageBox.Show(this.vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
			}
			else
			{
				// The busy cursor covers the synchronous build. fillCorrectionValues is called
				// before getPowerRatings, which reads arrCorr.
				this.btnExcelPowCorr.Cursor = CursorFactory.InitWorkingAniCursor();
				this.fillCorrectionValues();
				this.getPowerRatings();
				// The hand cursor comes back only if the build and the save return normally.
				this.btnExcelPowCorr.Cursor = System.Windows.Input.Cursors.Hand;
				e.Handled = true;
			}
		}

		private void getPowerRatings()
		{
			// lifeHours / 15000 is integer division: 15000 / 15000 = 1, so the (t/15000)^C4 term
			// equals 1 for any C4.
			int lifeHours = 15000;
			Workbook book = new Workbook();
			Worksheet sheet = null;
			WorksheetStyle style;
			WorksheetRow absRow;
			WorksheetColumn col;
			
			// Стиль для чисел
			style = new WorksheetStyle("sNumber");
			// "##0.00" shows two decimal places. Cell values are also rounded to 2 places before
			// they are written.
			style.NumberFormat = "##0.00";
			book.Styles.Add(style);
			
			// Стиль Bold
			style = new WorksheetStyle("sBold");
			style.Font.Bold = true;
			book.Styles.Add(style);

			// Стиль Color1
			style = new WorksheetStyle("sColor1");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#ffff00";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Стиль Color2
			style = new WorksheetStyle("sColor2");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#00ff00";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Стиль Color3
			style = new WorksheetStyle("sColor3");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#999999";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Стиль Color4
			style = new WorksheetStyle("sColor4");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#33ccff";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Стиль Color5
			style = new WorksheetStyle("sColor5");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#ff9999";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Стиль Color6
			style = new WorksheetStyle("sColor6");
			style.NumberFormat = "##0.00";
			style.Interior.Color = "#ffcc33";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Серый фон (пустая ячейка под правильной колонкой)
			style = new WorksheetStyle("sEmpty");
			style.Interior.Color = "#cccccc";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Красный фон
			style = new WorksheetStyle("sWarning");
			style.Interior.Color = "#ff0000";
			style.Interior.Pattern = StyleInteriorPattern.Solid;
			book.Styles.Add(style);
			
			// Loads the chain type rows for the selected type id and stores them in the vTypes
			// field. Its coefficients C1..C7 and MultipleStrand feed the formulas below.
			this.vTypes = Calculation.Calculation.getViewForCalculation(("select id, name, sortno, C1, C2, C3, C4, C5, C6, C7, MultipleStrand from Chains where id = '"
							+ (this.escapeQuotes(this.cmbChainType.SelectedValue) + "'")));

			DataType dtString = DataType.String;
			DataType dtNumber = DataType.Number;
			DataView v;
			for (int typeIndex = 0; (typeIndex < this.vTypes.Count); typeIndex = (typeIndex + 1))
			{
				// Parentheses are removed from the sheet name, and names longer than 21 characters
				// are cut to their first 21.
				if ((this.vTypes[typeIndex]["name"].ToString().Replace("(", "").Replace(")", "").Length > 21))
				{
					sheet = book.Worksheets.Add(this.vTypes[typeIndex]["name"].ToString().Replace("(", "").Replace(")", "").Substring(0, 21));
				}
				else
				{
					sheet = book.Worksheets.Add(this.vTypes[typeIndex]["name"].ToString().Replace("(", "").Replace(")", ""));
				}
                        // # KW chains
						v = Calculation.Calculation.getViewForCalculation(("select name, pitch, numrows, K1, K2 from ChainsDimensions where id = '"
										+ (this.escapeQuotes(this.vTypes[typeIndex]["id"]) + "' order by ord")));
						// Index 0 keeps every dimension row. Any other selection keeps only the
						// row whose name equals the selected value.
						if ((this.cmbChainSubType.SelectedIndex > 0))
						{
							v.RowFilter = ("name = '" + (this.escapeQuotes(this.cmbChainSubType.SelectedValue) + "'"));
						}
						else
						{
							v.RowFilter = "";
						}
						for (int i = 0; (i < v.Count); i = (i + 1))
						{
							// The first added row stays empty as a spacer between blocks. The
							// second row holds the title with the name, "mm" and "KW".
							absRow = sheet.Table.Rows.Add();
							absRow = sheet.Table.Rows.Add();
							absRow.Cells.Add(new WorksheetCell(((v[i]["name"].ToString().Replace("(", " ").Replace(")", " ") + "mm")
												+ "   KW"), dtString, "sBold"));
							absRow = sheet.Table.Rows.Add();
							absRow.Cells.Add(new WorksheetCell("rpm\\teeths", dtString, "sBold"));
							// previousValues has one cell per tooth column, c1..cN. It holds that column's
							// value from the previous speed row, so each new row can be compared
							// against it.
							DataTable previousValues = new DataTable();
							int curCol = 1;
							// The header lists each tooth count. For example, 10..20 with step 5
							// gives columns 10, 15 and 20, and adds value columns c1..c3 to
							// previousValues.
							for (int c = int.Parse(this.tbTeethRangeMin.Text); (c <= int.Parse(this.tbTeethRangeMax.Text));
									c = (c + int.Parse(this.tbTeethRangeStep.Text)))
							{
								absRow.Cells.Add(new WorksheetCell(c.ToString(), dtNumber, "sBold"));
								previousValues.Columns.Add(("c" + curCol.ToString()), typeof(double));
								curCol = (curCol + 1);
							}
							previousValues.Rows.Clear();
							DataRow valuesRow = previousValues.NewRow();
							// previousValues has a single row, and its cells start as DBNull until
							// a speed row stores W_max.
							previousValues.Rows.Add(valuesRow);
							bool terminator = false;
							int numOfTeeth = 0;
							// numOfTeeth counts the tooth columns (3 in the example above), so the
							// last column can be recognised.
							for (int c = int.Parse(this.tbTeethRangeMin.Text); (c <= int.Parse(this.tbTeethRangeMax.Text));
									c = (c + int.Parse(this.tbTeethRangeStep.Text)))
							{
								numOfTeeth = (numOfTeeth + 1);
							}
							// strandFactor depends only on the type's MultipleStrand value and the
							// dimension's numrows. It scales whichever of the two ratings is
							// smaller.
							double strandFactor = Calculation.Calculation.CAprox(vTypes[typeIndex]["MultipleStrand"].ToString(),
										Utilities.Utilities.ConvertToDouble(v[i]["numrows"].ToString()), false);

							double plateRating, n, W_max, WRR;
							double z1;
							bool correctionApplied;
							int correctionNumber;

							// One sheet row per speed, for example 100..300 with step 100 gives
							// rows 100, 200 and 300. The loop can end early when terminator is
							// set.
							for (int rpm = int.Parse(this.tbSpeedRangeMin.Text); (rpm <= int.Parse(this.tbSpeedRangeMax.Text));
									rpm = (rpm + int.Parse(this.tbSpeedRangeStep.Text)))
							{
								absRow = sheet.Table.Rows.Add();
								absRow.Cells.Add(new WorksheetCell(rpm.ToString(), dtNumber, "sBold"));
								curCol = 1;
								n = rpm;
								for (int z = int.Parse(this.tbTeethRangeMin.Text); (z <= int.Parse(this.tbTeethRangeMax.Text));
										z = (z + int.Parse(this.tbTeethRangeStep.Text)))
								{
									// z1 is a double, so z1 / n in WRR is a floating-point
									// division and not an integer one.
									z1 = z;
									// The listed ids use pitch / 25.4. All other ids use half the
									// pitch, so pitch 25.4 gives 1 in the first case and 0.5 in
									// the default case.
									switch (vTypes[typeIndex]["id"].ToString())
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
// W(n,z,t) = K1*z^C1*n^C2*[p(n)/25.4]^C3-C4*p(n)/25.4        [KBt]
										plateRating = (Utilities.Utilities.ConvertToDouble(v[i]["K1"].ToString())
													* Math.Pow(z1,
															Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C1"].ToString()))
													* Math.Pow(n,
															Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C2"].ToString()))
													* Math.Pow((Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																	/ 25.4),
															(Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C3"].ToString())
																	- (Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C4"].ToString())
																			* Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																			/ 25.4)))
													* 0.7454);
// W(n,z,t) = 1000*K2*[n/nJk]^C5*[p(n)/25.4]^C6*(t/15000)^C4     [KBt]
										WRR = (1000d
													* (Utilities.Utilities.ConvertToDouble(v[i]["K2"].ToString())
															* Math.Pow((z1 / n),
																	Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C5"].ToString()))
															* Math.Pow((Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																			/ 25.4),
																	Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C6"].ToString()))
															* Math.Pow((lifeHours / 15000), Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C4"].ToString())))
													* 0.7454);
										break;
									default:
//  W(n,z,t) = K1*z^C1*n^C2*[p(n)/(2*25.4)]^C3-C4*[p(n)/(2*25.4)]     [KBt]
										plateRating = (Utilities.Utilities.ConvertToDouble(v[i]["K1"].ToString())
													* Math.Pow(z1,
															Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C1"].ToString()))
													* Math.Pow(n,
															Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C2"].ToString()))
													* Math.Pow(((Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																	/ 2d)
																	/ 25.4),
															(Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C3"].ToString())
																	- (Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C4"].ToString())
																			* (Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																					/ 2d)
																			/ 25.4)))
													* 0.7454);
// W(n,z,t) = 1000*K2*[n/nJk]^C5*[p(n)/(25.4*2)]^C6*(t/15000)^C4      [KBt]
										WRR = (1000d
													* (Utilities.Utilities.ConvertToDouble(v[i]["K2"].ToString())
															* Math.Pow((z1 / n),
																	Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C5"].ToString()))
															* Math.Pow(((Utilities.Utilities.ConvertToDouble(v[i]["pitch"].ToString())
																			/ 2d)
																			/ 25.4),
																	Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C6"].ToString()))
															* Math.Pow((lifeHours / 15000), Utilities.Utilities.ConvertToDouble(vTypes[typeIndex]["C4"].ToString())))
													* 0.7454);
										break;
									}
									// W_max is the smaller of plateRating and WRR, multiplied by
									// strandFactor.
									if ((plateRating > WRR))
									{
										W_max = (WRR * strandFactor);
									}
									else
									{
										W_max = (plateRating * strandFactor);
									}
									correctionApplied = false; // Проверка на применение корректировки
									correctionNumber = 0; // Номер корректировки (цвет ячейки)
									// Up to six correction ranges are checked in order, and only
									// the first one that matches is applied. correctionNumber is that
									// range's 1-based number, which selects style
									// sColor1..sColor6. Null entries are skipped but still count
									// toward the number.
									for (int g = 0; (g <= 5); g = (g + 1))
									{
										correctionNumber = (correctionNumber + 1);
										if ((this.arrCorr[g] != null))
										{
											if ((((rpm >= Utilities.Utilities.ConvertToDouble(this.arrCorr[g][0].ToString()))
														&& (rpm <= Utilities.Utilities.ConvertToDouble(this.arrCorr[g][1].ToString())))
														&& ((z >= Utilities.Utilities.ConvertToDouble(this.arrCorr[g][2].ToString()))
														&& (z <= Utilities.Utilities.ConvertToDouble(this.arrCorr[g][3].ToString())))))
											{
												// The fifth entry is a percentage of W_max. For
												// example, W_max 10 with entry 20 gives 12, and a
												// negative entry lowers the value. The first four
												// entries are inclusive speed and tooth limits.
												W_max = (W_max + ((Utilities.Utilities.ConvertToDouble(this.arrCorr[g][4].ToString()) * W_max) / 100d));
												correctionApplied = true;
												break;
											}
										}
									}
									// The first speed row has no previous values, so every cell is
									// written. previousValues is not updated on this row, so the next row's
									// comparison finds empty cells and writes unconditionally.
									if ((rpm == int.Parse(this.tbSpeedRangeMin.Text)))
									{
										if ((correctionApplied == true))
										{
											absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
														("sColor" + correctionNumber.ToString())));
										}
										else
										{
											absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
														"sNumber"));
										}
									}
									else
									{
										// An unset cell holds DBNull, whose ToString is "", so
										// that column is written without any comparison.
										if (((previousValues.Rows[0][(curCol - 1)] != null)
													&& (previousValues.Rows[0][(curCol - 1)].ToString() != "")))
										{
											// A value below the previous speed row's value in the
											// same column is written as an empty grey cell. It is
											// still stored below, so the next row is compared with
											// this lower value.
											if ((W_max < Utilities.Utilities.ConvertToDouble(previousValues.Rows[0][(curCol - 1)].ToString())))
											{
												absRow.Cells.Add(new WorksheetCell("", dtString, "sEmpty"));
											}
											else
											{
												if ((correctionApplied == true))
												{
													absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
																("sColor" + correctionNumber.ToString())));
												}
												else
												{
													absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
																"sNumber"));
												}
											}
										}
										else
										{
											if ((correctionApplied == true))
											{
												absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
															("sColor" + correctionNumber.ToString())));
											}
											else
											{
												absRow.Cells.Add(new WorksheetCell(Math.Round(W_max, 2).ToString(), dtNumber,
															"sNumber"));
											}
										}
										// The last column is checked against the previous row
										// before its value is overwritten. For example, 8.0
										// followed by 7.6 sets terminator, and this row is still
										// finished.
										if ((curCol == numOfTeeth))
										{
											if ((((previousValues.Rows[0][("c" + numOfTeeth)] != null)
														&& (previousValues.Rows[0][("c" + numOfTeeth)].ToString() != ""))
														&& (W_max < Utilities.Utilities.ConvertToDouble(previousValues.Rows[0][("c" + numOfTeeth)].ToString()))))
											{
												terminator = true;
											}
										}
										previousValues.Rows[0][(curCol - 1)] = W_max;
										curCol = (curCol + 1);
									}
								}
								// This break leaves only the speed loop. The next dimension block
								// starts with terminator false and fresh previousValues.
								if ((terminator == true))
								{
									break;
								}
							}

						}
			}

			// sheet holds the last worksheet added, so the first column width of 60 is set only
			// there. With no type rows, sheet stays null and an empty book is saved.
			col = new WorksheetColumn();
			col.Index = 1;
			col.Width = 60;
			if (sheet != null)
				sheet.Table.Columns.Add(col);
			this.saveBook(book);
			book = null;
		}

		/// <summary>
		/// Saves the book as PTChainsPowerCoefficients.xls in the application's base directory. Any
		/// exception from Save is caught, so the caller always continues.
		/// </summary>
		private void saveBook(Workbook book)
		{
			string path = (AppDomain.CurrentDomain.BaseDirectory + "PTChainsPowerCoefficients.xls");
			bool saved = false;
			try
			{
				book.Save(path);
				saved = true;
			}
			catch (Exception)
			{
				saved = false;
				this.vMessages.RowFilter = "id = 111";
				MessageBox.Show(this.vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
			}
			// The file is opened with its associated application only after a successful save. On
			// failure, message 111 is shown instead.
			if ((saved == true))
			{
				System.Diagnostics.Process.Start(path);
			}
		}
	}
}
