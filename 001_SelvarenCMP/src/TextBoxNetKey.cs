/*
 * A TextBox carrying an IsValid flag that the class itself never sets; its OnTextChanged only
 * passes the change on to the base.
 */
using System;
using System.Windows.Forms;

using Selvaren.Net;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
    public class TextBoxNetKey : TextBox
    {
        /// <summary>
        /// Stays false until outside code sets it.
        /// </summary>
        private bool _isValid;

        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isValid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isValid = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnTextChanged(EventArgs e)
        {
            // The base raises TextChanged for subscribers.
            base.OnTextChanged(e);
        }

    }
}
