/*
 * A TextBox that lets only digit and backspace keys through and reads its text as an int.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public class NumberTextBox : TextBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 0x08)
			{
				base.OnKeyPress(e);
			}
			else
			{
				e.Handled = true;
			}
		}

		public int NumberValue { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				// Empty text is written back as "0", so reading NumberValue can change Text. Text
				// outside int range throws.
				if (this.Text == string.Empty)
					this.Text = "0";							
				return Convert.ToInt32(this.Text); 
			} 
		}
	}
}
