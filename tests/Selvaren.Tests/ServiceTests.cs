/*
 * Runs the service end to end against a device process and a SQL process, then checks how
 * `GlobalData` builds its connection string and how duplicate workstations are refused. The
 * end-to-end test writes its server, database and workstation list under
 * `HKEY_CURRENT_USER\SOFTWARE\Selvaren`, sets the SQL login on `GlobalData`, starts a
 * `ServiceManager`, and polls the database until the invoices land. The registry values,
 * `GlobalData` and `NetworkManagerService.WorkstationList` are shared by all tests. So each test
 * restores or empties what it touched before it ends.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Selvaren.Net;
using Selvaren.Service.Common;
using Xunit;

// GlobalData and the workstation list are static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selvaren.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void ServiceStoresTheWorkstationsInvoices()
        {
            using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices))
            using (SqlStandInProcess sql = new SqlStandInProcess("003_Selvaren/sql/receipts.sql"))
            {
                string[] names = { "ServerName", "DatabaseName", "WorkstationStringList" };
                // Keeps the current values, null where a name is absent, so the finally block can
                // put them back; absent ones are written back as "" there.
                object[] saved = names.Select(n => Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Selvaren", n, null)).ToArray();
                // The server uses the "host,port" form of a connection string, and the workstation
                // list holds one "address:port" entry.
                string[] values = { "127.0.0.1," + sql.Port, "selvaren", device.Address + ":" + device.Port };
                for (int i = 0; i < names.Length; i++)
                    Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\Selvaren", names[i], values[i]);
                // Only the server, database and workstation list go through the registry; the SQL
                // login is set on `GlobalData` directly.
                GlobalData.UserID = "sa";
                GlobalData.Password = "Stand1n";
                ServiceManager service = new ServiceManager();
                try
                {
                    service.Start();
                    DataTable headers = null;
                    // Queries every 200 ms for up to 20 s until at least two header rows exist; if
                    // the deadline passes first, `headers` may be null or short, and the next
                    // assert fails.
                    for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && (headers == null || headers.Rows.Count < 2); Thread.Sleep(200))
                        headers = DataAccessTests.Query(sql.ConnectionString, "SELECT ip, receipt_no FROM receipt_header ORDER BY id");
                    Assert.Equal(new object[] { "127.0.0.2", 8L }, headers.Rows[1].ItemArray);
                    // Three detail rows across both invoices: two lines on the first and one on
                    // the second, as `WorkstationTests` also shows.
                    Assert.Equal(3, DataAccessTests.Query(sql.ConnectionString, "SELECT * FROM receipt_detail").Rows.Count);
                }
                finally
                {
                    // Stopping in finally ends the service's work even when an assert fails; the
                    // registry is restored only after that.
                    service.Stop();
                    for (int i = 0; i < names.Length; i++)
                        Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\Selvaren", names[i], saved[i] ?? "");
                }
                // Stopping the service leaves the static list empty for the tests that follow.
                Assert.Empty(NetworkManagerService.WorkstationList);
                // Records how much the device has logged, waits half a second, and requires no new
                // lines, so nothing still talks to it after Stop.
                int asked = device.Output.Length;
                Thread.Sleep(500);
                Assert.Equal(asked, device.Output.Length);
            }
        }

        [Fact]
        public void ConnectionStringBranches()
        {
            // Three branches: no credentials give Integrated Security, a user and password give a
            // SQL login with Persist Security Info, and the direct flag uses
            // `DirectConnectionString`.
            GlobalData.DataServer = "127.0.0.1,14330";
            GlobalData.DatabaseName = "selvaren";
            GlobalData.UserID = GlobalData.Password = null;
            GlobalData.UpdateConnectionString();
            Assert.Equal("Data Source=127.0.0.1,14330;Initial Catalog=selvaren;Integrated Security=True", GlobalData.ConnectionString);
            GlobalData.UserID = "sa";
            GlobalData.Password = "Stand1n";
            GlobalData.UpdateConnectionString();
            Assert.Equal("Data Source=127.0.0.1,14330;Initial Catalog=selvaren;User ID=sa;Password=Stand1n;Persist Security Info=True", GlobalData.ConnectionString);
            // With the direct flag, "Provider=x;Data Source=y" becomes "Provider=SQLOLEDB.1;x;Data
            // Source=y", so the leading "Provider=" is replaced by "Provider=SQLOLEDB.1;".
            GlobalData.IsDirectConnectionString = true;
            GlobalData.DirectConnectionString = "Provider=x;Data Source=y";
            GlobalData.UpdateConnectionString();
            // The flag is reset before the assert, so a failing assert doesn't leave `GlobalData`
            // in direct mode for other tests.
            GlobalData.IsDirectConnectionString = false;
            Assert.Equal("Provider=SQLOLEDB.1;x;Data Source=y", GlobalData.ConnectionString);
        }

        [Fact]
        public void WorkstationAlreadyInTheListIsNotAddedAgain()
        {
            using (NetworkManagerService manager = new NetworkManagerService())
            {
                // Two entries split by ';', the second written "host,port"; only the first ends up
                // in the list.
                manager.AddWorkstationsFromText("127.0.0.2:3001;127.0.0.2,3002");
                Assert.Equal("127.0.0.2:3001", NetworkManagerService.WorkstationList.Single().FullAddress);
                // Port 3003 differs from the listed 3001, yet the same address still counts as
                // already existing.
                Assert.Equal(CommandResult.WorkstationAlreadyExist, manager.AddWorkstation("127.0.0.2", 3003));
            }
            // Disposing the manager empties the static list.
            Assert.Empty(NetworkManagerService.WorkstationList);
        }
    }
}
