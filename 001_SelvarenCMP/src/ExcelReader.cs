/*
 * Reads the sheet named SHEET1 of an Excel workbook through OLE DB and turns each row into a
 * netPLU, looking columns up by their header names. It returns null for a name that matches
 * neither pattern, for an empty sheet, or on any exception; an exception's message is shown in a
 * message box first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Selvaren.Model;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public class ExcelReader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static public List<netPLU> ReadExcel(string fileName)
		{
			string connectionString;

			DataTable sheetData = new DataTable();
			var result = new List<netPLU>();


			try
			{
				// Neither pattern is anchored, so any name containing ".xls" takes this branch,
				// .xls files included.
				if (Regex.Match(fileName, @".*\.xlsx?").Success)
				{
					connectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0 Xml;HDR=YES\";", fileName);
				}
				else if (Regex.Match(fileName, @".*\.xls?").Success)
				{
					connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0;HDR=YES;\"", fileName);
				}
				else
				{
					return null;
				}

				using (OleDbConnection cnn = new OleDbConnection(connectionString))
				{
					// HDR=YES makes the first row the column names that the row[...] lookups below
					// depend on.
					OleDbDataAdapter dataAdapter = new OleDbDataAdapter("SELECT * FROM [SHEET1$]", cnn);

					dataAdapter.Fill(sheetData);

					if (sheetData.Rows.Count == 0)
					{
						return null;
					}
					
					foreach (DataRow row in sheetData.Rows)
					{
						var item = new netPLU();
						// The stored memory is the sheet value plus one, so 5 becomes 6.
						item.memory = Convert.ToInt16(row["貨號"]) + 1;
						item.prod_id = Convert.ToInt32(row["條碼"]);
						item.price = Convert.ToInt32(row["單價"]);
                        // The unit is the code of the first character of the unit text; empty text
                        // throws and so fails the whole read.
                        item.unit = Convert.ToByte(row["單位"].ToString()[0]);
						item.name = row["品名"].ToString();
						item.barcode = row["快捷碼"].ToString();
						item.purchase_price = Convert.ToInt32(row["進貨價"]);
                        item.stock = Convert.ToInt32(row["庫存"]);

						result.Add(item);
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				// Rows converted before the failure are dropped as well.
				return null;
			}

			return result;
		}
	}
}
