/*
 * Holds one per-product line of a daily sales report: product id, name, weight or quantity, price,
 * discount and a one-byte unit code kept in a backing field.
 */
namespace Selvaren.Model
{
    public class netDailyReportDetail
    {
        public int Product_id { get; set; }
        public string Name { get; set; }
        public int Weight_quantity { get; set; }
        public int Price { get; set; }
        public int Discount { get; set; }

        byte _unit;
        public byte Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
    }
}
