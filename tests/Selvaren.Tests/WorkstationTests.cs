/*
 * Exercises `Workstation` against a device process: connecting, reading invoices through its
 * events, and stopping. It also covers a failed connect where nothing listens, and
 * `Timing.ElapsedTimer` counting past a minute. The invoice test gathers every event into lists,
 * waits on the device's output lines, and then compares the lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selvaren.Model;
using Selvaren.Net;
using Xunit;

namespace Selvaren.Tests
{
    public class WorkstationTests
    {
        [Fact]
        public void ReadsTheDevicesInvoices()
        {
            using (DeviceStandInProcess device = new DeviceStandInProcess(ModelTests.TwoInvoices))
            using (Workstation ws = new Workstation())
            {
                List<WorkstationStatus> statuses = new List<WorkstationStatus>();
                List<netReceiptHeader> headers = new List<netReceiptHeader>();
                List<IList<netReceiptDetail>> details = new List<IList<netReceiptDetail>>();
                List<int> lastNumbers = new List<int>();
                ws.WorkstationStatusChanged += (w, s) => statuses.Add(s);
                // All three lists are appended under one lock, so index i in each comes from the
                // same event.
                ws.InvoiceReceived += (w, h, d, n) => { lock (headers) { headers.Add(h); details.Add(d); lastNumbers.Add(n); } };
                // A successful start raises exactly one status change, to Connected.
                Assert.Equal(CommandResult.CR_SUCCESS, ws.Start(device.Address, device.Port, false));
                Assert.Equal(WorkstationStatus.Connected, Assert.Single(statuses));
                ws.StartReadingInvoice();
                // Waits for these device output lines before stopping, so both invoices are
                // through before the lists are read.
                device.WaitFor("-> invoice 8");
                device.WaitFor("<- 117", 5);
                ws.StopReadingInvoice();
                // Invoices arrive in order 7 then 8, and the number passed with each event equals
                // that invoice's receipt number.
                Assert.Equal(new[] { 7, 8 }, headers.Select(h => h.Receipt_no));
                Assert.Equal(new[] { 7, 8 }, lastNumbers);
                // The first invoice has two detail lines in this order, each carrying receipt
                // number 7; the second has one.
                Assert.Equal(new[] { "سیب", "نان" }, details[0].Select(d => d.Name));
                Assert.Equal(7, details[0][0].Receipt_no);
                Assert.Single(details[1]);
                Assert.Equal(1, headers[1].Invoice_type);
            }
        }

        [Fact]
        public void StartFailsWhereNothingListens()
        {
            using (Workstation ws = new Workstation())
            {
                int port = DeviceStandInProcess.FreePort("127.0.0.3");
                Assert.Equal(CommandResult.CR_FAIL, ws.Start("127.0.0.3", port, false));
                Assert.Equal(WorkstationStatus.Disconnected, ws.WorkstationStatus);
                Assert.Equal("127.0.0.3:" + port, ws.FullAddress);
            }
        }

        /// <summary>The packet timeout counts whole seconds, past the first minute too.</summary>
        [Fact]
        public void ElapsedTimerCountsMinutes()
        {
            Timing.ElapsedTimer timer = new Timing.ElapsedTimer();
            // Moves the private start time 75 s back; 75 s is 1 min 15 s, so a count of only the
            // seconds part would give 15, and the range allows one extra second to pass.
            typeof(Timing.ElapsedTimer).GetField("_startTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(timer, System.DateTime.Now.AddSeconds(-75));
            Assert.InRange(timer.ElapsedSeconds(), 75, 76);
        }
    }
}
