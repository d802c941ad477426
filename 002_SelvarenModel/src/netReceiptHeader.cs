using System;

namespace Selvaren.Model
{
    /// <summary>
    /// سربرگ فاکتور
    /// </summary>
    public class netReceiptHeader
    {
        /// <summary>
        /// نام تحویلدار فاکتور
        /// </summary>
        public string User_name { get; set; }

        /// <summary>
        /// شماره سریال عمومی فاکتور
        /// </summary>
        public int Serial_no { get; set; }

        /// <summary>
        /// شماره فاکتور
        /// </summary>
        public int Receipt_no { get; set; }

        /// <summary>
        /// تاریخ صدور فاکتور
        /// </summary>
        public DateTime Receipt_time { get; set; }

        /// <summary>
        /// نام گرفه
        /// </summary>
        public string Gorfeh_name { get; set; }

        /// <summary>
        /// شماره گرفه
        /// </summary>
        public int Workstation_number { get; set; }

        /// <summary>
        /// نوع فاکتور 
        /// </summary>
        public byte Invoice_type { get; set; }

        /// <summary>
        /// تخفیف و یا اضافات سریع
        /// </summary>
        public int Discount_supercharge { get; set; }

        /// <summary>
        /// مجموع قیمت کالاها 
        /// </summary>
        public int Total_amounts { get; set; }

        /// <summary>
        /// مجموع وزن
        /// </summary>
        public int Total_weights { get; set; }

        /// <summary>
        /// مجموع تعداد فاکتور
        /// </summary>
        public int Total_items { get; set; }

        /// <summary>
        /// مجموع مالیات
        /// </summary>
        public int Total_tax { get; set; }

        /// <summary>
        /// مالیات فاکتور
        /// </summary>
        public byte Tax { get; set; }

        /// <summary>
        /// تعداد کالای فاکتور که با کد کالا زده شده
        /// </summary>
        public byte Total_item_from_plu { get; set; }

        /// <summary>
        /// ایجاد کنند
        /// </summary>
        public static void Create(ref netReceiptHeader header, string user, string serial_no
            , string receipt_no, DateTime dateTime, string workstation_name,
            string wirkstation_number, string discount_supercharge, string total_amounts,
            string total_weight, string total_items, string total_tax, string tax, 
            string Total_Item_from_PLU, string invoiceType)
        {
            // Any conversion failure throws partway through and leaves the header partly filled.
            // Parse catches this.
            header.User_name = user;
            header.Serial_no = System.Convert.ToInt32(serial_no);
            header.Receipt_no = System.Convert.ToInt32(receipt_no);
            header.Receipt_time = dateTime;
            header.Gorfeh_name = workstation_name;
            // Converted to short before widening, so a workstation number above 32767 throws.
            header.Workstation_number = System.Convert.ToInt16(wirkstation_number);
            header.Discount_supercharge = System.Convert.ToInt32(discount_supercharge);
            header.Total_amounts = System.Convert.ToInt32(total_amounts);
            header.Total_weights = System.Convert.ToInt32(total_weight);
            header.Total_items = System.Convert.ToInt32(total_items);
            header.Total_tax = System.Convert.ToInt32(total_tax);
            header.Tax = System.Convert.ToByte(tax);
            header.Total_item_from_plu = System.Convert.ToByte(Total_Item_from_PLU);
            // Only the first character is used, taken as a digit: '0' gives 0, which is Sale.
            header.Invoice_type = (byte)(invoiceType[0] - '0');
        }
        /// <summary>
        /// دریافت تمام مقادیر فاکتور با کاما 
        /// </summary>
        public string GetWithComma()
        {
            System.Globalization.PersianCalendar psCalendar = new System.Globalization.PersianCalendar();
            System.Text.StringBuilder val = new System.Text.StringBuilder();
            val.Append(Serial_no.ToString()); val.Append("\t");
            val.Append(Receipt_no.ToString()); val.Append("\t");
            val.Append(Total_amounts.ToString()); val.Append("\t");
            val.Append(Discount_supercharge.ToString()); val.Append("\t");
            val.Append(Total_weights.ToString()); val.Append("\t");
            val.Append(Total_items.ToString()); val.Append("\t");
            val.Append(Total_item_from_plu.ToString()); val.Append("\t");
            // Shows the Persian calendar date first and the Gregorian date in brackets, for
            // example 1402/01/05 (2023/03/25).
            val.Append(string.Format("{0}/{1:00}/{2:00} ({3})", psCalendar.GetYear(Receipt_time), psCalendar.GetMonth(Receipt_time)
                , psCalendar.GetDayOfMonth(Receipt_time),Receipt_time.ToString("yyyy/MM/dd"))); val.Append("\t");
            val.Append(Receipt_time.ToShortTimeString()); val.Append("\t");
            val.Append(this.Tax.ToString()); val.Append("\t");
            val.Append(this.Total_tax.ToString());val.Append("\t");
            // Any type other than 0 is labelled as a return.
            val.Append(this.Invoice_type==0?"فروش":"برگشتی");
            return val.ToString();

        }
        /// <summary>
        /// تبدیل یک رشته حاوی مقادیر فاکتور اتصالی را تبدیل می کند به شیه
        /// </summary>
        /// <param name="header">فاکتوری که قرار است تکمیل شود</param>
        /// <param name="content">رشته حاوی فاکتور</param>
        /// <returns></returns>
        public static bool Parse(ref netReceiptHeader header, string content, out int lastReceiptNo)
        {
            try
            {
                // Field 0 is skipped and field 14 is the last receipt number. The invoice type
                // sits after it at index 15, so fewer than 16 fields fail through the catch.
                string[] splitter = content.Split('\n');
                Create(ref header, splitter[1], splitter[2], splitter[3], TextToDate(splitter[4]), splitter[5],
                    splitter[6], splitter[7], splitter[8], splitter[9], splitter[10], splitter[11], splitter[12]
                    , splitter[13], splitter[15]);
                lastReceiptNo = System.Convert.ToInt32(splitter[14]);
                return true;
            }
            catch (Exception)
            {
                lastReceiptNo = -1;
                return false;
            }
        }

        /// <summary>
        /// Expects a Persian-calendar "Y/M/D,H:M" text, or any mix of the '/', ':' and ','
        /// separators. Seconds are always set to zero.
        /// </summary>
        static DateTime TextToDate(string date)
        {
            string[] strDate = date.Split(new char[] { '/', ':', ',' });
            System.Globalization.PersianCalendar psCalendar = new System.Globalization.PersianCalendar();
            short Year = System.Convert.ToInt16(strDate[0]);
            short Month = System.Convert.ToInt16(strDate[1]);
            short Day = System.Convert.ToInt16(strDate[2]);
            short Hour = System.Convert.ToInt16(strDate[3]);
            short Minute = System.Convert.ToInt16(strDate[4]);

            return psCalendar.ToDateTime(Year, Month, Day, Hour, Minute, 0, 0);

        }
        /// <summary>
        /// نام مقادیر فاکتور
        /// </summary>
        public static string GetHeaderComma()
        {
            return "شماره سریال\tشماره فاکتور\tجمع کل\tتخفیف کل\tجمع وزن\tتعداد\tتعدادکالااز حافظه\tتاریخ\tساعت\tمالیات\tجمع مالیات کالا\tنوع فاکتور";
        }

    }
}
