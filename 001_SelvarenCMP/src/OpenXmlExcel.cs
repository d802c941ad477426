using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Selvaren.Model;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public class OpenXmlExcel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		//read excel to datatable
		static public DataTable ReadExcelFile(string fileName)
		{
			DataTable dt = new DataTable();

			//open excel file as readonly mode
			using (SpreadsheetDocument spreadSheetDocument = SpreadsheetDocument.Open(fileName, false))
			{
				try
				{
					string relationshipId;
					string strValue;
					
					WorkbookPart workbookPart = spreadSheetDocument.WorkbookPart;

					//get sheet id
					relationshipId =
							 spreadSheetDocument.WorkbookPart.Workbook.GetFirstChild<Sheets>().Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().First().Id.Value;

					//get worksheetpart by workbook & sheetid
					WorksheetPart worksheetPart =
						 (WorksheetPart)spreadSheetDocument.WorkbookPart.GetPartById(relationshipId);

					//get all rows from worksheet
					var rows = worksheetPart.Worksheet.GetFirstChild<SheetData>().Descendants<Row>();

					//set first row to be column header
					foreach (OpenXmlElement cell in rows.ElementAt(0))
					{
						dt.Columns.Add(GetColumnName((Cell)cell), typeof(string));
					}

					//Start from index 1 for sure the index 0 is header
					for (int i = 1; i < rows.Count(); i++)
					{ //create a DataRow instance
						DataRow newRow = dt.NewRow();
						//retrieve each column in each row
						foreach (Cell c in rows.ElementAt(i).Descendants<Cell>())
						{//set column name as field of DataRow
							strValue = GetColumnName(c);

							// A cell whose letter has no matching header column is left out.
							if (!dt.Columns.Contains(strValue))
								continue;
							
							newRow[strValue] = GetCellValue(spreadSheetDocument, c);
						}
						//add to datatbale
						dt.Rows.Add(newRow);
					}

				}
				catch (Exception)
				{
					return null;
				}	
			}
			return dt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static string GetColumnName(Cell c)
		{
			// This keeps only the letters of a reference, e.g. "AB12" gives "AB".
			Regex colReg = new Regex(@"[a-zA-Z]{1,}");

			return colReg.Match(c.CellReference).Value;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		static public bool ReadPluFromExcelFile(IList<netPLU> pluList, string fileName)
		{
			DataTable dt = OpenXmlExcel.ReadExcelFile(fileName);

			if (dt == null)
				return false;

			// A header row without an expected letter, or a row whose number does not convert,
			// returns false; the list is cleared only after the header is read, so then it is
			// unchanged, or holds the rows before the one that failed.
			try
			{
				//Transform header column to pre-defined name
				TransformHeader(dt);


				pluList.Clear();
				foreach (DataRow row in dt.Rows)
				{
					netPLU plu = netPLU.EmptyPLU();
					plu.memory = Convert.ToInt32(row["貨號"]);
					plu.prod_id = Convert.ToInt32(row["條碼"]);
					plu.price = Convert.ToInt32(row["單價"]);
					plu.name = row["品名"].ToString();
					plu.barcode = row["快捷碼"].ToString();
					plu.attrib = (byte)'N';
					string unit = row["單位"].ToString();
					// Any unit other than W or Q, including an empty one, falls back to A, the
					// per-piece unit.
					if (unit == "W")
					{
						plu.unit = (byte)'W';
					}
					else if (unit == "Q")
					{
						plu.unit = (byte)'Q';
					}
					else
					{	//如果沒有單位, 預設為件
						plu.unit = (byte)'A';
					}
					pluList.Add(plu);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void TransformHeader(DataTable dt)
		{
			//Transform header column to pre-defined name
			dt.Columns["A"].ColumnName = "貨號";
			dt.Columns["F"].ColumnName = "條碼";
			dt.Columns["D"].ColumnName = "品名";
			dt.Columns["G"].ColumnName = "快捷碼";
			dt.Columns["E"].ColumnName = "單價";
			dt.Columns["I"].ColumnName = "進貨價";
			dt.Columns["J"].ColumnName = "庫存";
			dt.Columns["K"].ColumnName = "最低庫存";
			dt.Columns["M"].ColumnName = "數量";
			dt.Columns["O"].ColumnName = "單位";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static string GetCellValue(SpreadsheetDocument document, Cell cell)
		{
			SharedStringTablePart stringTablePart = document.WorkbookPart.SharedStringTablePart;
			// A cell with no value element gives null, as a missing cell does.
			string value = cell.CellValue?.InnerXml;

			if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
			{
				// For a shared-string cell, the value is an index into the workbook's string
				// table.
				return stringTablePart.SharedStringTable.ChildElements[Int32.Parse(value)].InnerText;
			}
			else
			{
				return value;
			}
		}
	}
}
