/*
 * Unit tests for the CMP side of Selvaren. They cover PLU import from a code page 1256 text file
 * and from an .xlsx sheet, the per-address error log, and the key filters of the custom text
 * boxes. They also cover the newest-first Logger and the ucWorkstation control bound to a
 * Workstation that reads invoices from a DeviceStandInProcess. Sheet and Row build small workbooks
 * with the Open XML SDK, so the reader sees exact cell references and gaps. Control tests reach
 * protected OnKeyPress through probe subclasses, and Application.DoEvents loops let the control
 * update from Workstation events for up to 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Selvaren.CMP;
using Selvaren.Model;
using Selvaren.Net;
using Xunit;

namespace Selvaren.Tests
{
    public class CmpTests
    {
        [Fact]
        public void PluBinaryReadsCodePage1256()
        {
            string file = Path.GetTempFileName();
            // The first and third lines have no PLU layout and are skipped, leaving one record.
            // The name keeps its trailing spaces, 0000000001500 reads as purchase price 1500, and
            // W becomes the unit byte.
            File.WriteAllText(file, "header\n1,C12345678901234,0,5,N,سيب زميني      ,25000,12,0,W,0000000001500,10,3\nnot a plu line\n",
                Encoding.GetEncoding(1256));
            List<netPLU> list = new List<netPLU>();
            Assert.Equal(CommandResult.CR_SUCCESS, PluBinary.ReadBinary(list, file));
            netPLU plu = Assert.Single(list);
            Assert.Equal("سيب زميني      ", plu.name);
            Assert.Equal(25000, plu.price);
            Assert.Equal(1500, plu.purchase_price);
            Assert.Equal((byte)'W', plu.unit);
            // A null list is refused with CR_INVALID_PARAMETER rather than an exception.
            Assert.Equal(CommandResult.CR_INVALID_PARAMETER, PluBinary.ReadBinary(null, file));
            // Records across 512-byte block edges, and a last block shorter than the one before.
            File.WriteAllText(file, "header\n" + string.Concat(Enumerable.Range(10, 12).Select(i =>
                "1,C12345678901234,0,5,N,item" + i + "         ,25000,12,0,W,0000000001500,10,3\n")), Encoding.GetEncoding(1256));
            // Each record is 72 bytes, so the file is 7 + 12 × 72 = 871 bytes: one 512-byte block
            // and one of 359. The eighth record, item17, starts at byte 511 and crosses the edge.
            Assert.Equal(CommandResult.CR_SUCCESS, PluBinary.ReadBinary(list, file));
            // The list still held the record from the first read, so an exact match of the 12
            // names shows ReadBinary empties it first.
            Assert.Equal(Enumerable.Range(10, 12).Select(i => "item" + i + "         "), list.Select(p => p.name));
        }

        [Fact]
        public void OpenXmlReadsPluSheet()
        {
            // Row 3 has X in column P and text in column Q, which the header row does not reach.
            // The extra G3 cell has a style but no value.
            Row third = Row("3", "4", "", "", "شیر", "1000", "78", "", "", "", "", "", "", "", "", "X", "no header");
            third.Append(new Cell { CellReference = "G3", StyleIndex = 0 });
            // The header fills columns A to O. Because Row skips empty strings, row 2 has cells
            // only in A, E, F, G, H and P.
            string file = Sheet(Row("1", "ABCDEFGHIJKLMNO".Select(c => c.ToString()).ToArray()),
                Row("2", "3", "", "", "نان", "25000", "77", "9", "", "", "", "", "", "", "", "Q"), third);
            // The list starts with one null entry, so a count of 2 afterwards shows the reader
            // replaces its contents.
            List<netPLU> list = new List<netPLU> { null };
            Assert.True(OpenXmlExcel.ReadPluFromExcelFile(list, file));
            Assert.Equal(2, list.Count);
            // memory, prod_id and price come from columns A, G and F: 3, 77 and 25000.
            Assert.Equal(new[] { 3, 77, 25000 }, new[] { list[0].memory, list[0].prod_id, list[0].price });
            Assert.Equal("نان", list[0].name);
            Assert.Equal((byte)'Q', list[0].unit);
            // Row 2's Q in column P becomes its unit, while row 3, with X there, ends up with unit
            // A.
            Assert.Equal((byte)'A', list[1].unit);
            // Row 3's barcode comes back as an empty string, not null.
            Assert.Equal("", list[1].barcode);
            // A header row without column I.
            Assert.False(OpenXmlExcel.ReadPluFromExcelFile(list, Sheet(Row("1", "ABCDEFGH".Select(c => c.ToString()).ToArray()))));
        }

        static string Sheet(params Row[] rows)
        {
            // Each call writes a new .xlsx under a unique name in the temp folder, and the file is
            // left there.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart book = doc.AddWorkbookPart();
                book.Workbook = new Workbook();
                WorksheetPart sheet = book.AddNewPart<WorksheetPart>();
                sheet.Worksheet = new Worksheet(new SheetData(rows));
                // The sheet entry points at the worksheet part by its relationship id, which a
                // reader follows to reach the rows.
                book.Workbook.AppendChild(new Sheets(new Sheet { Id = book.GetIdOfPart(sheet), SheetId = 1, Name = "Sheet1" }));
            }
            return file;
        }

        /// <summary>
        /// The i-th value goes to column 'A' + i, so only 26 columns can be named. Empty strings
        /// make no cell, which leaves gaps that a reader must place by CellReference, not by
        /// position.
        /// </summary>
        static Row Row(string number, params string[] values)
        {
            Row row = new Row();
            for (int i = 0; i < values.Length; i++)
                if (values[i] != "")
                    row.Append(new Cell { CellReference = (char)('A' + i) + number, CellValue = new CellValue(values[i]), DataType = CellValues.String });
            return row;
        }

        [Fact]
        public void ExcelReaderRefusesUnknownEnding()
        {
            // The ending alone is enough to refuse: plu.csv does not exist, and the result is
            // null.
            Assert.Null(ExcelReader.ReadExcel("plu.csv"));
        }

        [Fact]
        public void ErrorLoggerWritesHeaderOnce()
        {
            // The log sits in the Personal folder, named after the address with dots turned into
            // underscores.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "errorlog_127_0_0_9.txt");
            File.Delete(file);
            ErrorLogger.Log("127.0.0.9", "a\tb", "1\t2");
            ErrorLogger.Log("127.0.0.9", "a\tb", "3\t4");
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // Two calls give three lines: the header, with Recorded_Time added once, then one row
            // per call.
            Assert.Equal(3, lines.Length);
            Assert.Equal("a\tb\tRecorded_Time", lines[0]);
            // Each row is the given text, a tab and the time of recording.
            Assert.StartsWith("3\t4\t", lines[2]);
        }

        /// <summary>
        /// The probe raises the protected OnKeyPress and returns Handled, where true means the box
        /// rejects the key.
        /// </summary>
        class NumberProbe : NumberTextBox { public bool Refuses(char c) { KeyPressEventArgs e = new KeyPressEventArgs(c); OnKeyPress(e); return e.Handled; } }
        class IPProbe : TextBoxIP { public bool Refuses(char c) { KeyPressEventArgs e = new KeyPressEventArgs(c); OnKeyPress(e); return e.Handled; } }

        [Fact]
        public void TextBoxesFilterKeysAndCheckAddress()
        {
            NumberProbe number = new NumberProbe();
            Assert.False(number.Refuses('7'));
            Assert.False(number.Refuses('\b'));
            Assert.True(number.Refuses('.'));
            // A new box with no input reads as 0 and shows "0".
            Assert.Equal(0, number.NumberValue);
            Assert.Equal("0", number.Text);
            IPProbe ip = new IPProbe();
            Assert.False(ip.Refuses('.'));
            Assert.True(ip.Refuses('a'));
            ip.Text = "127.0.0";
            // Three parts do not make a valid address, and an invalid address turns the box red.
            Assert.False(ip.IsValid);
            Assert.Equal(System.Drawing.Color.Red, ip.BackColor);
            ip.Text = "127.0.0.2";
            Assert.True(ip.IsValid);
            // Text is set in the initializer, so the check runs on "x".
            TextBoxNetKey key = new TextBoxNetKey { Text = "x" };
            Assert.False(key.IsValid);
        }

        [Fact]
        public void LoggerShowsNewestFirst()
        {
            Logger logger = new Logger();
            logger.Log("one");
            logger.Log("two");
            // Items lists the last logged entry first.
            Assert.Equal(new object[] { "two", "one" }, logger.Items.Cast<object>().ToArray());
            logger.Clear();
            Assert.Empty(logger.Items);
        }

        [Fact]
        public void UcWorkstationShowsStatusAndLatestInvoice()
        {
            using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices))
            using (Workstation ws = new Workstation())
            using (Form form = new Form())
            {
                ucWorkstation uc = new ucWorkstation();
                form.Controls.Add(uc);
                form.Show();
                // The Workstation is started and assigned before reading begins, so the control is
                // already bound when invoices arrive.
                ws.Start(device.Address, device.Port, false);
                uc.Workstation = ws;
                ws.StartReadingInvoice();
                Label status = (Label)uc.Controls["lblStatus"], last = (Label)uc.Controls["lblLastReceipt"], count = (Label)uc.Controls["lblInvoiceCount"];
                // Waits until lblInvoiceCount ends with 8, the third header field of the second
                // invoice in TwoInvoices.
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !count.Text.EndsWith("8"); Thread.Sleep(20))
                    Application.DoEvents();
                // The latest receipt label shows the second invoice, 1002.
                Assert.StartsWith("最新账单：1002", last.Text);
                Assert.Equal("本机MAC地址：" + device.Address + ":" + device.Port, uc.Controls["lblMac"].Text);
                // Killing the device process ends the connection, and the next loop waits for the
                // status label to report it. The using block's later Dispose then finds the
                // process already exited.
                device.Dispose();
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !status.Text.EndsWith("Disconnected"); Thread.Sleep(20))
                    Application.DoEvents();
                Assert.EndsWith(": Disconnected", status.Text);
            }
        }

        [Fact]
        public void UcWorkstationLetsGoOfItsWorkstation()
        {
            using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices))
            using (Workstation first = new Workstation())
            using (Workstation second = new Workstation())
            using (Form form = new Form())
            {
                ucWorkstation uc = new ucWorkstation();
                form.Controls.Add(uc);
                form.Show();
                uc.Workstation = first;
                // Assigning second replaces first, so first's events must no longer reach the
                // control.
                uc.Workstation = second;
                int invoices = 0;
                first.InvoiceReceived += (w, h, d, l) => invoices++;
                first.Start(device.Address, device.Port, true);
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && invoices < 2; Thread.Sleep(20))
                    Application.DoEvents();
                // first still receives both invoices, yet lblLastReceipt keeps its initial "-".
                Assert.Equal(2, invoices);
                Assert.Equal("-", uc.Controls["lblLastReceipt"].Text);
                form.Dispose();
                // second starts on a pool thread after the form is disposed, and CR_SUCCESS shows
                // the disposed control does not stand in its way.
                Assert.Equal(CommandResult.CR_SUCCESS, System.Threading.Tasks.Task.Run(() => second.Start(device.Address, device.Port, false)).Result);
            }
        }
    }
}
