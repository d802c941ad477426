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
			// Dots are allowed as well as digits and backspace, so addresses can be typed
			// directly.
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
			// This only checks for four dotted groups of 1 to 3 digits. It is unanchored and
			// allows octets above 255, e.g. 999.1.1.1.
			IsValid = Regex.Match(this.Text, @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}").Success;

			// A red background marks text that fails the check above.
			this.BackColor = (IsValid) ? Color.White : Color.Red;            
			
			base.OnTextChanged(e);
		}
		
	}

}
