using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Selvaren.Model;
using Selvaren.Net;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public static class PluBinary
	{
		static string _last_error;

		static byte _number_of_sectors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static public CommandResult ReadBinary(List<netPLU> pluList, string fileName)
		{
			//1. create a buffer to read
			var buffer = new byte[512];
			// read binary file
			FileStream file = null;

			BinaryReader br = null;

			try
			{
				// The file stays open until finally. A null list returns only after the file is
				// already open.
				file = new FileStream(fileName, FileMode.Open);
				br = new BinaryReader(file);

				if (pluList == null)
					return CommandResult.CR_INVALID_PARAMETER;
				
				pluList.Clear();
				// Each 512-byte block is decoded in turn; the unfinished last piece of a block is
				// put before the next one, so a record that spans two blocks stays whole.
				int count;
				int first = 1;
				string rest = "";
				while ((count = br.Read(buffer, 0, 512)) > 0)
				{
					// This uses code page 1256, one byte a character, so only the bytes read are
					// decoded.
					string linedata = rest + Encoding.GetEncoding(1256).GetString(buffer, 0, count);
					//Total lines
					string[] lines = linedata.Split('\n');
					
					//last line is empty
					if (first == 1 && lines.Length <= 2) //第1行是標頭, 最後一行是空白行, 少於1行表示沒有資料
						break;
					// Only the first block starts with the header line.
					for (int i = first; i < lines.Length - 1; i++)
					{
						netPLU item = ParsePLUData(lines[i]);
						
						// Lines that do not match are left out.
						if (item != null)
							pluList.Add(item);
                    }
					rest = lines[lines.Length - 1];
					first = 0;
				}
										
				return CommandResult.CR_SUCCESS;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				return CommandResult.CR_FAIL;
			}
			finally
			{
				if (br != null)
				{
					br.Close();
					file.Close();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static netPLU ParsePLUData(string str)
		{
			netPLU item = new netPLU();
			// The groups are fixed-width fields: 14 chars of barcode, 15 of name and 13 of
			// purchase price, each padded with spaces. The padding stays in the captured name and
			// barcode.
			string pattern = "^(\\d{1}),C(.{14}) {0,},(\\d{1}),(\\d{1,3}),(N|Y|n|y),(.{15}) {0,},(\\d{1,7})" +
								",(-?\\d{1,7}) {0,},(\\d{1,3}),(W|Q|A) {0,},(.{13}) {0,},(-?\\d{1,7}),(-?\\d{1,7})";
			
			Match match = Regex.Match(str, pattern);
			if (!match.Success)
				return null;

			item.attrib = (byte)match.Groups[5].Value[0];
			item.barcode = match.Groups[2].Value;
			item.change_price = (match.Groups[3].Value == "1") ? true : false;
			item.discount = Convert.ToInt32(match.Groups[4].Value);
			item.name = match.Groups[6].Value;
			item.plu_index = Convert.ToInt32(match.Groups[1].Value);
			item.price = Convert.ToInt32(match.Groups[7].Value);
			item.prod_id = Convert.ToInt32(match.Groups[8].Value);
			item.tax = Convert.ToByte(match.Groups[9].Value);
			item.unit = (byte)match.Groups[10].Value[0];
			// Group 11 is the 13-character field, so any padding inside it makes this conversion
			// throw.
			item.purchase_price = Convert.ToInt32(match.Groups[11].Value);
			item.stock = Convert.ToInt32(match.Groups[12].Value);
			item.point_order = Convert.ToInt32(match.Groups[13].Value);

			return item;
		}

		static public string LastError
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _last_error; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _last_error = value; }
		}

		static public byte number_of_sectors
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _number_of_sectors; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _number_of_sectors = value; }
		}
	}
}
