/*
 * Unit tests for the Selvaren.Model types. They cover receipt header and line parsing from device
 * text, settings command strings, PLU defaults and limits, the user table and the adapter list.
 * Header, Line1, Line2 and TwoInvoices are tab-separated samples that DeviceStandInProcess and the
 * database tests also use. Fields turns tabs into the newline-per-field form the parsers take.
 * TwoInvoices holds invoice 1001 with two lines and, after a blank line, invoice 1002 with Line2
 * alone.
 */
using System;
using System.Linq;
using Selvaren.Model;
using Xunit;

namespace Selvaren.Tests
{
    public class ModelTests
    {
        public const string Header = "ali\t1001\t7\t1402/01/05,10:30\tgorfeh1\t1\t0\t62500\t1500\t2\t0\t0\t2\t7\t0";
        public const string Line1 = "1001\t12\tسیب\t25000\t1500\tW\t0\t0\t0";
        public const string Line2 = "1001\t13\tنان\t25000\t1\tQ\t0\t0\t0";
        public const string TwoInvoices = Header + "\n" + Line1 + "\n" + Line2 + "\n\n"
            + "reza\t1002\t8\t1402/01/05,11:00\tgorfeh1\t1\t0\t25000\t0\t1\t0\t0\t1\t8\t1\n" + Line2 + "\n";

        static string Fields(string tabbed) { return tabbed.Replace('\t', '\n'); }

        [Fact]
        public void ReceiptHeaderParsesDeviceText()
        {
            netReceiptHeader header = new netReceiptHeader();
            int last;
            Assert.True(netReceiptHeader.Parse(ref header, "<\n" + Fields(Header), out last));
            // last comes back as 7, the header's third field.
            Assert.Equal(7, last);
            // 1402/01/05 in the Persian calendar is 25 March 2023, and the time 10:30 is kept.
            Assert.Equal(new DateTime(2023, 3, 25, 10, 30, 0), header.Receipt_time);
            string[] row = header.GetWithComma().Split('\t');
            Assert.Equal(netReceiptHeader.GetHeaderComma().Split('\t').Length, row.Length);
            Assert.Equal(new[] { "1001", "7", "62500" }, new[] { row[0], row[1], row[2] });
            // The date column shows the Persian date with the Gregorian one in brackets.
            Assert.Equal("1402/01/05 (2023/03/25)", row[7]);
            Assert.Equal("فروش", row[11]);
        }

        [Fact]
        public void ReceiptHeaderRejectsShortOrBadText()
        {
            netReceiptHeader header = new netReceiptHeader();
            int last;
            Assert.False(netReceiptHeader.Parse(ref header, "<\nali\t1001", out last));
            // Two fields are too few: Parse returns false and sets last to -1. A year that is not
            // a number also gives false.
            Assert.Equal(-1, last);
            Assert.False(netReceiptHeader.Parse(ref header, "<\n" + Fields(Header.Replace("1402/01/05", "x/01/05")), out last));
        }

        [Fact]
        public void ReceiptDetailWeighsInThousandths()
        {
            netReceiptDetail detail = netReceiptDetail.Create(7, Fields(Line1));
            // W quantities are in thousandths: 25000 × 1500 / 1000 = 37500.
            Assert.Equal(37500, detail.Total_price);
            Assert.Equal((byte)'W', detail.Unit);
            Assert.EndsWith("\t", detail.GetWithComma());
            string[] row = detail.GetWithComma().TrimEnd('\t').Split('\t');
            Assert.Equal(netReceiptDetail.GetHeaderComma().Split('\t').Length, row.Length);
            // Numbers get thousands separators, and the row's trailing tab is trimmed before
            // splitting.
            Assert.Equal(new[] { "1001", "7", "سیب", "12", "1,500", "25,000", "37,500", "0", "0", "W" }, row.Take(10));
            // Line2 has unit Q and quantity 1, and its total of 25000 shows Q quantities are not
            // divided by 1000.
            Assert.Equal(25000, netReceiptDetail.Create(7, Fields(Line2)).Total_price);
        }

        [Fact]
        public void ReceiptDetailErrorPaths()
        {
            // An extra trailing field and a two-field text both give null.
            Assert.Null(netReceiptDetail.Create(7, Fields(Line1) + "\n"));
            Assert.Null(netReceiptDetail.Create(7, "1001\n12"));
            netReceiptDetail bad = netReceiptDetail.Create(7, Fields(Line1.Replace("25000", "x")));
            // A bad price does not throw; the detail comes back with Product_id -2 and a marker
            // name. A bad first field throws FormatException instead.
            Assert.Equal(-2, bad.Product_id);
            Assert.Equal("#Bad Format#", bad.Name);
            Assert.Throws<FormatException>(() => netReceiptDetail.Create(7, Fields(Line1.Replace("1001", "x"))));
        }

        [Fact]
        public void SettingsCommandStrings()
        {
            netSystemSetting system = new netSystemSetting { GorfehName = "g1", WorkstationNumber = 3, Beep = true, Currency = ConstDefines.CurrencyType.Rial };
            // Booleans are written as True and False, one field per line after the @#@g line.
            Assert.Equal("@#@g\ng1\n3\nFalse\nTrue\nFalse\n0\n0\n4", system.GetCommandString());
            netPrinterSetting printer = new netPrinterSetting { PrintCount = 2, PrintBarcode = true };
            printer.HeaderTitle[0] = "shop";
            printer.FooterTitle[2] = "bye";
            // The string reads the footer up to index 2, so bye is the last line.
            Assert.Equal("@#@h\n0\n0\n0\n2\nTrue\nshop\n\n\n\n\n\nbye", printer.GetCommandString());
            printer.FooterTitle = new string[1];
            // A one-entry footer array cannot supply index 2, so building the string throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => printer.GetCommandString());
        }

        [Fact]
        public void PluRules()
        {
            netPLU empty = netPLU.EmptyPLU();
            Assert.Equal(ConstDefines.Attib.Empty, empty.attrib);
            Assert.Equal(ConstDefines.Unit.None, empty.unit);
            netPLU blank = netPLU.BlankPLU(4);
            Assert.Equal(ConstDefines.Attib.Blank, blank.attrib);
            // BlankPLU(4) has memory 5, one more than its argument, and memory 1 maps to plu_index
            // 0.
            Assert.Equal(5, blank.memory);
            blank.memory = 1;
            Assert.Equal(0, blank.plu_index);
            blank.name = new string('a', 40);
            // Names longer than 29 characters are cut to 29, and exactly 29 is kept.
            Assert.Equal(29, blank.name.Length);
            blank.name = new string('b', 29);
            Assert.Equal(29, blank.name.Length);
            Assert.Throws<NullReferenceException>(() => blank.name = null);
        }

        [Fact]
        public void UserTableGivesUsers()
        {
            tblUser table = new tblUser();
            // An empty table gives null rather than an empty list.
            Assert.Null(table.GetList());
            table.Rows.Add("admin", "1234", 2);
            netUser user = Assert.Single(table.GetList());
            Assert.Equal("admin", user.UserName);
            // Role value 2 maps to AdminUser.
            Assert.Equal(ConstDefines.UserRole.AdminUser, user.Role);
        }

        [Fact]
        public void AdapterListHasOnlyIPv4()
        {
            foreach (netAdapterInfo adapter in netAdapterInfo.GetAdapterList())
                Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.IPAddress.Parse(adapter.IP).AddressFamily);
        }

        /// <summary>An adapter with two IPv4 addresses, made in a network namespace of its own (needs root).</summary>
        [Fact]
        public void AdapterListKeepsEachAddress()
        {
            // unshare -n gives the script its own network namespace. There a veth pair gets two
            // addresses on d0, and the csharp tool loads this assembly and prints each adapter IP,
            // so both must appear in order.
            string script = "ip link add d0 type veth peer name d1 && ip addr add 127.0.0.2/8 dev d0 && ip addr add 127.0.0.3/8 dev d0 && "
                + "csharp -r:'" + typeof(netAdapterInfo).Assembly.Location + "' -e 'foreach (var a in Selvaren.Model.netAdapterInfo.GetAdapterList()) print(a.IP);'";
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("unshare", "-n sh -c \"" + script + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
            {
                // Output is read to the end before WaitForExit, so the child cannot block on a
                // full pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }
}
