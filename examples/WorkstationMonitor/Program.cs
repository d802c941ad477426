// Example: a ucWorkstation watching a Workstation, and a Logger listing each invoice it reads.
// Usage: mono WorkstationMonitor.exe [ADDRESS PORT]  (connects at once when both are given)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selvaren.CMP;
using Selvaren.Model;
using Selvaren.Net;

namespace WorkstationMonitor
{
    /// <summary>
    /// Builds a form by hand with address, port, connect button, workstation view and log.
    /// Connecting starts the Workstation and its invoice reading, and each invoice header it
    /// reports is added to the log as comma-separated text.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            TextBoxIP address = new TextBoxIP { Location = new Point(10, 10), Width = 120, Text = args.Length > 1 ? args[0] : "127.0.0.2" };
            NumberTextBox port = new NumberTextBox { Location = new Point(140, 10), Width = 60, Text = args.Length > 1 ? args[1] : "3000" };
            Button connect = new Button { Location = new Point(210, 8), Text = "Connect" };
            ucWorkstation view = new ucWorkstation { Location = new Point(10, 40) };
            Logger logger = new Logger { Location = new Point(10, 145), Size = new Size(760, 300), HorizontalScrollbar = true };
            Form form = new Form { Text = "Workstation monitor", ClientSize = new Size(780, 455) };
            form.Controls.AddRange(new Control[] { address, port, connect, view, logger });
            Workstation ws = new Workstation();
            connect.Click += (s, e) =>
            {
                if (!address.IsValid)
                    return;
                // The button stays disabled afterwards, so the Workstation is started only once.
                connect.Enabled = false;
                // Start's result is shown as text, then reading begins whatever that result was.
                view.CommandResult = ws.Start(address.Text, port.NumberValue, false).ToString();
                view.Workstation = ws;
                ws.StartReadingInvoice();
            };
            // Subscribed before any connect. BeginInvoke posts the logging onto the form's thread,
            // so the Logger is touched only there.
            ws.InvoiceReceived += (w, header, details, last) => form.BeginInvoke((Action)(() => logger.Log(header.GetWithComma())));
            // Releases the Workstation when the window closes.
            form.FormClosed += (s, e) => ws.Dispose();
            if (args.Length > 1)
                form.Shown += (s, e) => connect.PerformClick();
            // Column titles go first, ahead of every invoice row.
            logger.Log(netReceiptHeader.GetHeaderComma());
            Application.Run(form);
        }
    }
}
