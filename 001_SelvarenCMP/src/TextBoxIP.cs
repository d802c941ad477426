/*
 * An IPv4 entry box that passes only digits, dots and backspace. On every text change it rechecks
 * the whole address, sets IsValid and turns the background red when the address is invalid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	
	public class TextBoxIP : TextBox
	{
		private bool _isValid;

		public bool IsValid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isValid; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isValid = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 0x08 || e.KeyChar == '.')
			{
				base.OnKeyPress(e);
			}
			else
			{
				e.Handled = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTextChanged(EventArgs e)
		{
			// The whole text must be four dotted numbers from 0 to 255.
			IsValid = Regex.Match(this.Text, @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$").Success;

			this.BackColor = (IsValid) ? Color.White : Color.Red;            
			
			// The base is called last, so TextChanged handlers already see the updated IsValid.
			base.OnTextChanged(e);
		}
		
	}

}
