/*
 * Drives the CalbeVo master form end to end. The database is a SqlStandInProcess on the port that
 * the form's connection string uses, and the scales are DeviceStandInProcess instances on fixed
 * loopback addresses at port 3000. Each test seeds rows through main.radin_scale before creating
 * the form, because the form reads them while it starts. WinFormsDriver records each message box
 * as a string in Dialogs, so tests compare the exact text and count. Pump spins the message loop
 * until a condition holds.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CalbeVo;
using Xunit;
using static Selvaren.Tests.WinFormsDriver;

namespace Selvaren.Tests
{
    public class CalbeVoTests
    {
        /// <summary>The port of the tests' App.config connection string.</summary>
        public const int SqlPort = 14339;

        [Fact]
        public void StartConnectsToMkiiScalesAndSavesTheirReceipts()
        {
            using (SqlStandInProcess sql = new SqlStandInProcess(SqlPort, "004_CalbeVo/sql/calbevo.sql"))
            using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices, "127.0.0.4", 3000))
            using (WinFormsDriver driver = new WinFormsDriver())
            {
                // The seeds create a group named g1, then three scales in group 1 with types 1, 1
                // and 0.
                main.radin_scale(7, "@group_nam", "g1");
                main.radin_scale(16, "@scale_no", 1, "@scale_ip", "127.0.0.4", "@group_id", 1, "@scale_type", 1);
                main.radin_scale(16, "@scale_no", 2, "@scale_ip", "127.0.0.5", "@group_id", 1, "@scale_type", 1);
                main.radin_scale(16, "@scale_no", 3, "@scale_ip", "127.0.0.6", "@group_id", 1, "@scale_type", 0);
                using (master form = new master())
                {
                    form.Show();
                    DataTable lines = null;
                    // The query repeats until three detail rows exist: two lines of invoice 1001
                    // and one of 1002 from TwoInvoices. lines keeps the table from the last run,
                    // which is the one that passed the check.
                    Pump(() => (lines = DataAccessTests.Query(sql.ConnectionString, "SELECT r.ip, r.invoiceno, r.sn, d.item_no, d.fi, d.totalprice, d.pluid, d.discount, d.Weight_quantity "
                        + "FROM radin_recipt r JOIN radin_recipt_detail d ON d.id = r.id ORDER BY d.detail_id")).Rows.Count == 3);
                    // Row 0 traces the first invoice. Header fields 1001 and 7 land in sn and
                    // invoiceno, and Line1 gives pluid 12. Its weight 1500 is stored as 1.5, and
                    // the total is 25000 × 1.5 = 37500.
                    Assert.Equal(new object[] { "127.0.0.4", "7", 1001L, 1L, 25000L, 37500L, 12L, 0L, 1.5 }, lines.Rows[0].ItemArray);
                    // Row 2 is the second invoice's only line. Line2 has unit Q and quantity 1, so
                    // Weight_quantity is 1.0 and the total stays at the unit price, 25000.
                    Assert.Equal(new object[] { "127.0.0.4", "8", 1002L, 1L, 25000L, 25000L, 13L, 0L, 1.0 }, lines.Rows[2].ItemArray);
                    Assert.Equal(" ایراد در ایجاد شیی ترازو با ای پی 127.0.0.5\r\nFail", driver.Dialogs.Single());
                }
            }
        }

        [Fact]
        public void WithoutTheDatabaseTheStartGoesOnAndNoReceiptLineIsSaved()
        {
            using (WinFormsDriver driver = new WinFormsDriver())
            {
                // This first form opens with no SQL process listening, and the assertion pins two
                // dialogs for that start.
                using (master form = new master())
                    form.Show();
                Assert.Equal(2, driver.Dialogs.Count);
                // The pool would go on failing fast for a while after the refused connections.
                System.Data.SqlClient.SqlConnection.ClearAllPools();
                // The database and a device start only after the first form is gone.
                using (SqlStandInProcess sql = new SqlStandInProcess(SqlPort, "004_CalbeVo/sql/calbevo.sql"))
                using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices, "127.0.0.12", 3000))
                {
                    main.radin_scale(16, "@scale_no", 1, "@scale_ip", "127.0.0.12", "@group_id", 1, "@scale_type", 1);
                    // Dropping radin_recipt leaves radin_recipt_detail in place, so a failed save
                    // shows up as an empty detail table.
                    DataAccessTests.Query(sql.ConnectionString, "DROP TABLE radin_recipt");
                    using (master form = new master())
                    {
                        form.Show();
                        // Waits for two more dialogs from this start. The next assertion checks
                        // that no fifth one had arrived by then.
                        Pump(() => driver.Dialogs.Count == 4);
                        Assert.Equal(4, driver.Dialogs.Count);
                        Assert.Empty(DataAccessTests.Query(sql.ConnectionString, "SELECT * FROM radin_recipt_detail").Rows);
                    }
                }
            }
        }

        [Fact]
        public void EachMenuItemOpensItsWindowWithTheData()
        {
            using (SqlStandInProcess sql = new SqlStandInProcess(SqlPort, "004_CalbeVo/sql/calbevo.sql"))
            using (WinFormsDriver driver = new WinFormsDriver())
            using (master form = new master())
            {
                // Windows opened from the menu stay open and are found by name in
                // Application.OpenForms.
                form.Show();
                ClickMenu(form, "تعریف ترازو", "گروهای ترازو");
                Form groups = Application.OpenForms["add_group"];
                // Saving with an empty group name gives the first expected dialog instead of a
                // row.
                Click(groups, "button1");
                Find<TextBox>(groups, "txt_group_nam").Text = "میوه";
                Click(groups, "button1");
                // The grid shows the new group at once, read back through Column.
                Assert.Equal(new object[] { "میوه" }, Column(groups, "dg_group", "group_nam"));

                ClickMenu(form, "تعریف ترازو", "ترازوها");
                Form scales = Application.OpenForms["scales"];
                Find<TextBox>(scales, "txt_scale_no").Text = "4";
                Find<TextBox>(scales, "txt_scale_ip").Text = "127.0.0.7";
                // This click comes before a group and type are chosen, which gives the second
                // expected dialog.
                Click(scales, "button1");
                // Index 0 is the group saved above, the only one in the database. cmb_type index 1
                // comes back as scale_type 1.
                Find<ComboBox>(scales, "cmb_group").SelectedIndex = 0;
                Find<ComboBox>(scales, "cmb_type").SelectedIndex = 1;
                Click(scales, "button1");
                // Takes one value from each of three grid columns; Single fails if more than one
                // scale row exists.
                Assert.Equal(new object[] { "127.0.0.7", "میوه", 1L }, new[] { "scale_ip", "group_nam", "scale_type" }.Select(c => Column(scales, "dg_scales", c).Single()));

                ClickMenu(form, "تعریف ترازو", "تعریف کالا");
                ClickMenu(form, "تعریف ترازو", "تعریف کالا");
                // Opening the item menu twice gives two prc_new windows rather than reusing one,
                // and the second window is filled in.
                Form[] items = Application.OpenForms.Cast<Form>().Where(f => f.Name == "prc_new").ToArray();
                Assert.Equal(2, items.Length);
                Find<TextBox>(items[1], "txt_name").Text = "سیب";
                Find<TextBox>(items[1], "txt_Directkey").Text = "5";
                Find<TextBox>(items[1], "txt_price").Text = "25000";
                Find<ComboBox>(items[1], "cmb_utype").SelectedIndex = 1;
                Find<ComboBox>(items[1], "cmb_group").SelectedIndex = 0;
                Click(items[1], "button1");
                // An emptied name box after the click is how the test sees the save succeed.
                Assert.Equal("", Find<TextBox>(items[1], "txt_name").Text);

                ClickMenu(form, "تنظیم اطلاعات ترازو", "لیست");
                Form list = Application.OpenForms["scale_set_data"];
                // Choosing the group fills the grid with the item just saved in it.
                Choose(list, "cmb_group", 0);
                Assert.Equal(new object[] { "سیب" }, Column(list, "dg_set", "name"));

                ClickMenu(form, "گزارش کالا");
                // The price typed as text is read back from the report as a long.
                Assert.Equal(new object[] { 25000L }, Column(Application.OpenForms["kala_list"], "dg_kala", "price"));
                ClickMenu(form, "تنظیم اطلاعات ترازو", "ارسال اطلاعات");
                Assert.Equal("میوه", Find<ComboBox>(Application.OpenForms["scale_send_data"], "cmb_group").Items.Cast<DataRowView>().Single()["group_nam"]);

                // Only these two dialogs appear, for the empty group name and for the scale saved
                // without group or type; every other step passed silently.
                Assert.Equal(new[] { "لطفا نام گروه را وارد کنید", "لطفا شماره، آی پی و گروه ترازو را وارد کنید" }, driver.Dialogs);
                ClickMenu(form, "خروج");
                // Exit may either dispose or hide the form, and both pass.
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }

        [Fact]
        public void SendingAGroupReachesItsScalesOrStopsAtACheck()
        {
            using (SqlStandInProcess sql = new SqlStandInProcess(SqlPort, "004_CalbeVo/sql/calbevo.sql"))
            using (DeviceStandInProcess radin = new DeviceStandInProcess(null, "127.0.0.8", 3000))
            using (DeviceStandInProcess mkii = new DeviceStandInProcess(null, "127.0.0.9", 3000))
            using (WinFormsDriver driver = new WinFormsDriver())
            {
                main.radin_scale(7, "@group_nam", "g1");
                main.radin_scale(16, "@scale_no", 1, "@scale_ip", "127.0.0.8", "@group_id", 1, "@scale_type", 0);
                main.radin_scale(16, "@scale_no", 2, "@scale_ip", "127.0.0.9", "@group_id", 1, "@scale_type", 1);
                main.radin_scale(16, "@scale_no", 3, "@scale_ip", "127.0.0.10", "@group_id", 1, "@scale_type", 0);
                main.radin_scale(16, "@scale_no", 0, "@scale_ip", "127.0.0.11", "@group_id", 1, "@scale_type", 1);
                // Group 1 gets two items that pass every check. One has barcode 1001, direct key 1
                // and utype 0; the other has barcode 1002, direct key 1001 and utype 1.
                main.radin_scale(17, "@name", "سیب", "@barcod", "1001", "@Directkey", 1, "@price", 25000, "@utype", 0, "@group_id", 1);
                main.radin_scale(17, "@name", "نان", "@barcod", "1002", "@Directkey", 1001, "@price", 5000, "@utype", 1, "@group_id", 1);
                // Each row is name, price, group index and barcode, and the item goes to group
                // index + 1. Groups 2 to 6 therefore each hold items that break one check: zero
                // price, two items sharing name and direct key with barcodes 12 and 13, empty
                // barcode, non-numeric 12a and negative -14.
                string[][] checks =
                {
                    new[] { "صفر", "0", "1", "11" }, new[] { "تکراری", "5", "2", "12" }, new[] { "تکراری", "5", "2", "13" },
                    new[] { "بی بارکد", "5", "3", "" }, new[] { "حرفی", "5", "4", "12a" }, new[] { "منفی", "5", "5", "-14" }
                };
                foreach (string[] item in checks)
                    main.radin_scale(17, "@name", item[0], "@barcod", item[3], "@Directkey", 7, "@price", int.Parse(item[1]), "@utype", 1, "@group_id", int.Parse(item[2]) + 1);
                // Groups g2 to g6 are created after g1, which gives the ids the items above
                // already refer to.
                for (int group = 2; group <= 6; group++)
                    main.radin_scale(7, "@group_nam", "g" + group);
                using (master form = new master())
                {
                    form.Show();
                    ClickMenu(form, "تنظیم اطلاعات ترازو", "ارسال اطلاعات");
                    Form send = Application.OpenForms["scale_send_data"];
                    Choose(send, "cmb_group", 0);
                    Click(send, "button1");
                    string mkiiItem = "127.0.0.9:3000 <- 114|1|1|سیب|25000|W|1001|N|0|0|1|0|10|0|0|0";
                    // The send counts as finished once button1 is enabled again.
                    Pump(() => Find<Button>(send, "button1").Enabled);
                    // The type 1 device receives only سیب, with unit W and barcode 1001.
                    Assert.Contains(mkiiItem, mkii.Output);
                    // The type 0 device receives both items, one line each, including the one with
                    // direct key 1001.
                    Assert.Contains("127.0.0.8:3000 <- 100|1|1|سیب|25000|0|1001|0000000000", radin.Output);
                    Assert.Contains("127.0.0.8:3000 <- 116|2|1001|نان|5000|1|1002|0000000000", radin.Output);
                    // Exactly one line starting with 118 reaches the type 1 device, and no line
                    // there names نان.
                    Assert.Single(mkii.Output, l => l.StartsWith("127.0.0.9:3000 <- 118"));
                    Assert.DoesNotContain(mkii.Output, l => l.Contains("نان"));
                    Assert.Equal(new[] { " ایراد در ایجاد شیی ترازو با ای پی 127.0.0.11\r\nFail", "ارسال اطلاعات به این ترازوها انجام نشد:\r\n127.0.0.10", "ارسال اطلاعات به این ترازوها انجام نشد:\r\n127.0.0.11\r\n" }, driver.Dialogs);
                    // Combo indexes 1 to 5 pick g2 to g6 in turn, and each send stops at its check
                    // with one dialog.
                    for (int group = 1; group <= 5; group++)
                    {
                        Choose(send, "cmb_group", group);
                        Click(send, "button1");
                    }
                    // Each expected entry ends with | and the offending item names joined by
                    // commas, so the duplicate group lists its name twice. Skip(3) drops the
                    // dialogs of the first send.
                    Assert.Equal(new[]
                    {
                        "به دلیل صفر بودن قیمت این کالاها امکان ارسال لیست به ترازوها وجود ندارد|صفر",
                        "به دلیل تکراری بودن کالاهای زیر در لیست امکان ارسال اطلاعات وجود ندارد|تکراری,تکراری",
                        "به دلیل تعریف نشدن بارکد کالاهای زیر امکان ارسال اطلاعات وجود ندارد|بی بارکد",
                        "به دلیل عدد نبودن بارکد کالاهای زیر امکان ارسال اطلاعات وجود ندارد|حرفی",
                        "به دلیل منفی بودن بارکد لیست کالاهای زیر امکان ارسال اطلاعات وجود ندارد|منفی"
                    }, driver.Dialogs.Skip(3));
                }
            }
        }
    }
}
