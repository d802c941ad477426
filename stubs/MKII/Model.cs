// Replacement for the MKII scale library's model, which can't be had here: the members that
// CalbeVo uses.
using System;

namespace MKII.Model
{
    public enum CommandResult { Success, Fail }

    public class Plu
    {
        public int Id { get; set; }
        public int Memory { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public int UnitPrice { get; set; }
        public byte Unit { get; set; }
        public byte Attrib { get; set; }
        public byte Tax { get; set; }
        public short Tare { get; set; }
        public byte GroupId { get; set; }
        public byte DiscountType { get; set; }
        public int DiscountAmountMin { get; set; }
        public int DiscountAmountMax { get; set; }
        public int StockAmount { get; set; }
        public int PointOfOrder { get; set; }
    }

    public class InvoiceHeader
    {
        public int InvoiceNo { get; set; }
        public int InvoiceSerialNo { get; set; }
        public DateTime InvoiceDateTime { get; set; }
    }

    public class InvoiceDetail
    {
        /// <summary>The line's place in the invoice, from 1.</summary>
        public int DetailIndex { get; set; }
        public int PluId { get; set; }
        public double UnitPrice { get; set; }
        /// <summary>Kilograms for a weighed line, pieces otherwise.</summary>
        public double Amount { get; set; }
        public double TotalPrice { get; set; }
        public double Discount { get; set; }
    }
}
