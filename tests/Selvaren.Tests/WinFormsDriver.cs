/*
 * Drives the application's forms as a user would and closes every modal dialog that opens,
 * recording what it showed in `Dialogs`. A Windows Forms timer ticks every 100 ms on the thread
 * that created the driver, but only while messages are pumped. A `ShowDialog` loop pumps them, so
 * the tick closes the dialog and lets the calling code carry on. The static helpers click menus
 * and buttons, choose combo items, read grid columns, and run `Pump` to process messages until a
 * condition holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Selvaren.Tests
{
    /// <summary>
    /// Drives CalbeVo's windows as a user would: menu items, buttons, combo boxes; closes each
    /// modal dialog (message boxes, kala_with_price_zero) and keeps what it showed.
    /// </summary>
    public sealed class WinFormsDriver : IDisposable
    {
        readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 100 };
        public readonly List<string> Dialogs = new List<string>();

        public WinFormsDriver()
        {
            // The stand-ins' output is read on pool threads, and Mono adds pool threads slowly: the
            // MKII send's tasks would wait behind them.
            ThreadPool.SetMinThreads(64, 64);
            _timer.Tick += (s, e) =>
            {
                // Snapshots the modal forms first, because `Close` changes `OpenForms` during the
                // loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    // Forms with a private `msgbox_text` field are recorded as that text; other
                    // forms are recorded as `lbl_message` text, a "|", and the comma-joined `name`
                    // cells of `dg_kala`, e.g. "text|a,b".
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Control grid = form.Controls.Find("dg_kala", true).FirstOrDefault();
                    Dialogs.Add(text != null ? (string)text.GetValue(form)
                        : form.Controls.Find("lbl_message", true)[0].Text + "|" + string.Join(",", ((DataGridView)grid).Rows.Cast<DataGridViewRow>().Select(r => r.Cells["name"].Value)));
                    form.Close();
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Pumps messages every 20 ms until `until` returns true or the time runs out; on timeout
        /// it returns silently, so callers must check the condition themselves.
        /// </summary>
        public static void Pump(Func<bool> until, int seconds = 20)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end && !until(); Thread.Sleep(20))
                Application.DoEvents();
        }

        /// <summary>
        /// Walks `path` from a top-level menu item down through drop-downs; `Single` throws if a
        /// level has no match or several, and `path` needs at least one entry.
        /// </summary>
        public static void ClickMenu(Form form, params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Searches nested controls too, and throws unless exactly one control has that name.
        /// </summary>
        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Chooses an item as a user does, so SelectionChangeCommitted fires.</summary>
        public static void Choose(Form form, string combo, int index)
        {
            // Setting `SelectedIndex` alone doesn't raise `SelectionChangeCommitted`, which
            // Windows Forms raises only for user actions, so the protected raiser is invoked
            // through reflection.
            ComboBox box = Find<ComboBox>(form, combo);
            box.SelectedIndex = index;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Returns one value per grid row, including the new-row line when the grid shows one.
        /// </summary>
        public static object[] Column(Form form, string grid, string column)
        {
            return Find<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value).ToArray();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
