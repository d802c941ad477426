namespace Selvaren.Model
{
    public class netPrinterSetting
    {
        /// <summary>
        /// The arrays are sized to match the fixed loops in GetCommandString: four header lines and
        /// three footer lines.
        /// </summary>
        public netPrinterSetting()
        {
            this.HeaderTitle = new string[4];
            this.FooterTitle = new string[3];
        }


        /// <summary>
        /// Builds the marker, then 'h', then newline-separated fields in a fixed order the device
        /// reads by position. Null title lines are written as empty lines.
        /// </summary>
        public string GetCommandString()
        {
            System.Text.StringBuilder txt = new System.Text.StringBuilder();
            txt.AppendFormat("{0}{1}", Global.Start_Bytes, 'h');
            txt.AppendFormat("\n{0}", this.HeaderFontSize.ToString());
            txt.AppendFormat("\n{0}", this.TitleFontSize.ToString());
            txt.AppendFormat("\n{0}", this.ColorLevel);
            txt.AppendFormat("\n{0}", this.PrintCount);
            txt.AppendFormat("\n{0}", PrintBarcode);

            // Assigning HeaderTitle or FooterTitle an array with fewer than 4 or 3 entries makes
            // these loops throw.
            for (int i = 0; i < 4; i++)
            {
                txt.AppendFormat("\n{0}", HeaderTitle[i]);
            }
            for (int i = 0; i < 3; i++)
            {
                txt.AppendFormat("\n{0}", FooterTitle[i]);
            }
            return txt.ToString();
        }


        /// <summary>
        /// اندازه فونت عنوان سرصفحه
        /// </summary>
        public byte HeaderFontSize { get; set; }

        /// <summary>
        /// اندازه فونت عنوان متن ها
        /// </summary>
        public byte TitleFontSize { get; set; }

        /// <summary>
        /// تراز رنگ
        /// </summary>
        public byte ColorLevel { get; set; }

        /// <summary>
        /// تعداد چاپ فاکتور
        /// </summary>
        public byte PrintCount { get; set; }

        /// <summary>
        /// چاپ بارکد روی فاکتور
        /// </summary>
        public bool PrintBarcode { get; set; }

        /// <summary>
        /// فروشگاه سرصفحه
        /// </summary>
        public string[] HeaderTitle { get; set; }

        /// <summary>
        /// پاورقی فروشگاه
        /// </summary>
        public string[] FooterTitle { get; set; }

    }
}
