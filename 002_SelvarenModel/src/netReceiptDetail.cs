using System;

namespace Selvaren.Model
{
    /// <summary>
    /// One item line of a receipt. It is parsed from device text and exported as a tab-separated
    /// row.
    /// </summary>
    public class netReceiptDetail
    {
        /// <summary>
        /// شماره سریال
        /// </summary>
        public int Serial_no { get; set; }

        /// <summary>
        /// شماره فاکتور
        /// </summary>
        public int Receipt_no { get; set; }

        /// <summary>
        /// شماره کالا
        /// </summary>
        public int Product_id { get; set; }

        /// <summary>
        /// نام کالا
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// قیمت
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// تخفیف
        /// </summary>
        public int Discount { get; set; }

        /// <summary>
        /// مجموع قیمت تخفیف ها
        /// </summary>
        public int Total_discount { get; set; }

        /// <summary>
        /// مالیات کالا
        /// </summary>
        public int Plu_tax { get; set; }

        /// <summary>
        /// مجموع تمام مالیات های کالا
        /// </summary>
        public int Total_detail_tax { get; set; }

        /// <summary>
        /// وزن و یا تعداد
        /// </summary>
        public int Weight_quantity { get; set; }

        /// <summary>
        /// واحد
        /// </summary>
        public byte Unit { get; set; }

        /// <summary>
        /// جمع کل قیمت
        /// </summary>
        public int Total_price { get; set; }
        /// <summary>
        /// دریافت جزئیات فاکتور با کاما 
        /// </summary>
        public string GetWithComma()
        {
            // The column order must match GetHeaderComma. Amounts use the "N0" format, which
            // depends on the current culture's group separator.
            System.Text.StringBuilder val = new System.Text.StringBuilder();
            val.Append(this.Serial_no.ToString());
            val.Append("\t");
            val.Append(this.Receipt_no.ToString());
            val.Append("\t");
            val.Append(this.Name);
            val.Append("\t");
            val.Append(this.Product_id.ToString());
            val.Append("\t");
            val.Append(this.Weight_quantity.ToString("N0"));
            val.Append("\t");
            val.Append(this.Price.ToString("N0"));
            val.Append("\t");
            val.Append(this.Total_price.ToString("N0"));
            val.Append("\t");
            // A nonzero discount is written in parentheses; zero is written as plain 0. The same
            // applies to tax below.
            if (this.Discount == 0)
            {
                val.Append("0\t"); val.Append("0\t");
            }
            else
            {
                val.Append("(" + this.Discount.ToString("N0") + ")"); val.Append("\t");
                val.Append("(" + this.Total_discount.ToString("N0") + ")"); val.Append("\t");
            }
            // Unit holds a character code, so it is written back as that letter, for example 'W'.
            val.Append(((char)this.Unit).ToString());
            val.Append("\t");
            if (this.Plu_tax == 0)
            {
                val.Append("0\t"); val.Append("0\t");
            }
            else
            {
                val.Append("(" + this.Plu_tax.ToString("N0") + ")"); val.Append("\t");
                val.Append("(" + this.Total_detail_tax.ToString("N0") + ")"); val.Append("\t");
            }
            // The row ends with a trailing tab.
            return val.ToString();
        }

        /// <summary>
        /// جزئیات فاکتور
        /// </summary>
        /// <param name="receipt_no">شماره فاکتور</param>
        /// <param name="serial_no">شماره سریال</param>
        /// <param name="product_id">کد کالا</param>
        /// <param name="name">نام کالا</param>
        /// <param name="price">قیمت جلوی کالا</param>
        /// <param name="weight_quantity">وزن و یا تعداد</param>
        /// <param name="unit">واحد</param>
        /// <param name="discount">تخفیف </param>
        /// <param name="tax">مالیات </param>
        /// <param name="total_detail_tax">مجموع مالیاتهای کالا </param>
        public netReceiptDetail(int receipt_no, string serial_no, string product_id,
        string name, string price, string weight_quantity, string unit, string discount, string tax,
            string total_detail_tax )
        {
            // This conversion sits outside the try, so a bad serial number throws to the caller
            // instead of producing a "#Bad Format#" row.
            Serial_no = System.Convert.ToInt32(serial_no);
            Receipt_no = receipt_no;
            Int64 disc = 0;
            Int64 totalWeight = 0;
            Int64 totalPrice = 0;
            try
            {
                Product_id = System.Convert.ToInt32(product_id);
                Discount = (System.Convert.ToInt32(discount));
                Name = name;
                Int64 price1 = Price = System.Convert.ToInt32(price);
                totalWeight = Weight_quantity = (System.Convert.ToInt32(weight_quantity));
                // The multiplication is done in 64 bits so it cannot overflow before scaling. For
                // weight units the quantity is in thousandths: price 25,000 × 1,500 / 1000 =
                // 37,500.
                totalPrice = price1 * totalWeight;
                disc = totalWeight * Discount;
                if (unit[0] == 'W')
                {
                    totalPrice/= 1000;
                    disc /= 1000;
                }
                // The casts to int drop any high bits if the scaled result is still beyond the int
                // range.
                Total_discount = (int)disc;
                Total_price = (int)totalPrice;
                // An empty unit string throws at the 'W' check above and falls into the catch
                // block.
                Unit = System.Convert.ToByte(unit[0]);
                Plu_tax = Convert.ToInt32(tax);
                Total_detail_tax = Convert.ToInt32(total_detail_tax);
            }
            catch (Exception)
            {
                // On failure, fields already assigned keep their values; the totals and taxes are
                // not reset.
                Product_id = -2;
                Name = "#Bad Format#";
                Weight_quantity = 0;
                Price = 0;
                Unit = 0;
            }
        }
        /// <summary>
        /// تبدیل رشته کاما به شیء
        /// </summary>
        /// <param name="content">رشته حاوی جزئیات فاکتور </param>
        /// <returns></returns>
        public static netReceiptDetail Create(int receipt_no, string content)
        {
            // Expects exactly nine newline-separated fields and returns null otherwise. A trailing
            // newline adds a tenth field, which is rejected.
            string[] splitter = content.Split('\n');
            if (splitter.Length == 9)
            {
                return new netReceiptDetail(receipt_no, splitter[0], splitter[1], splitter[2],
                splitter[3], splitter[4], splitter[5], splitter[6], splitter[7], splitter[8]);
            }
            else
                return null;

        }
        /// <summary>
        /// سرعنوان فاکتور
        /// </summary>
        public static string GetHeaderComma()
        {
            return "شماره سریال\tشماره فاکتور\tنام کالا\tکد کالا\tوزن/تعداد\tقیمت\tقیمت کل\tتخفیف\tتخفیف کل\tواحد\tمالیات\tمالیات کل خط";
        }
    }
}
