/*
 * A black ListBox that works as a log view, with Log putting each new line at the top so the
 * newest comes first. A right click opens a context menu whose only item, Clear, empties the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public class Logger : ListBox
	{
		ContextMenu contextMenu1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Logger()
		{
			contextMenu1 = new ContextMenu();
			this.BackColor = Color.Black;
			this.ForeColor = Color.White;

			MenuItem menuItem1 = new MenuItem();

			menuItem1.Text = "Clear";
			menuItem1.Click += new EventHandler(menuItem1_Click);
			contextMenu1.MenuItems.Add(menuItem1);

			// The menu is shown from this handler, at the point of the right click.
			this.MouseDown += new MouseEventHandler(Logger_MouseDown);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Logger_MouseDown(object sender, MouseEventArgs e)
		{
			// If this was a right mouse click, display the shortcut menu

			if (e.Button == MouseButtons.Right)
			{

			    contextMenu1.Show(this, e.Location);

			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void menuItem1_Click(object sender, EventArgs e)
		{
			this.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Log(string text)
		{
			// Inserting at index 0 keeps the newest entry at the top.
			Items.Insert(0, text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{ 
			Items.Clear(); 
		}
	}
}
