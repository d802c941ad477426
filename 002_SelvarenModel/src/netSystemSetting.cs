namespace Selvaren.Model
{
    public class netSystemSetting
    {
    /// <summary>
    /// Field order after the marker and 'g' is positional. bool values are written as
    /// "True"/"False" text.
    /// </summary>
    public string GetCommandString()
        {
            System.Text.StringBuilder txt = new System.Text.StringBuilder();
            txt.AppendFormat("{0}{1}", Global.Start_Bytes, 'g');
            txt.AppendFormat("\n{0}", this.GorfehName);
            txt.AppendFormat("\n{0}", this.WorkstationNumber);
            txt.AppendFormat("\n{0}", this.AutoLogin);
            txt.AppendFormat("\n{0}", this.Beep);
            txt.AppendFormat("\n{0}", this.Tax);
            txt.AppendFormat("\n{0}", this.TaxAmount);
            txt.AppendFormat("\n{0}", this.AutoManualInvoiceReset);
            txt.AppendFormat("\n{0}", this.Currency);
            return txt.ToString();
        }
        /// <summary>
        /// نام گرفه
        /// </summary>
        public string GorfehName { get; set; }

        /// <summary>
        /// شماره گرفه
        /// </summary>
        public int WorkstationNumber { get; set; }

        /// <summary>
        /// اتصال کاربر در شروع برنامه
        /// </summary>
        public bool AutoLogin { get; set; }

        /// <summary>
        /// صدای بوق
        /// </summary>
        public bool Beep { get; set; }

        /// <summary>
        /// مالیات
        /// </summary>
        public bool Tax { get; set; }

        /// <summary>
        /// مبلغ و یا درصد
        /// </summary>
        public byte TaxAmount { get; set; }

        /// <summary>
        /// نوع تغبیر شماره سند
        /// </summary>
        public byte AutoManualInvoiceReset { get; set; }

        /// <summary>
        /// واحد پول
        /// </summary>
        public byte Currency { get; set; }
    }
}
