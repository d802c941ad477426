/*
 * Turns each item row into a Plu record once, then goes through the scale table sending every
 * scale the current time and the items whose Memory is at most 1000. It returns the addresses that
 * failed. The item list is built before any scale is contacted and is shared by all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using System.Threading.Tasks;
using MKII.Model;
using MKII.Net;
namespace CalbeVo
{
    class send_to_mkii
    {
        /// <summary>
        /// Returns the addresses of the scales that failed, each followed by a line break; empty
        /// when all took the date, time and items.
        /// </summary>
        public async static Task<string> sent(DataTable scale, DataTable kala)
        {
            // The same counter i serves both loops; each resets it to zero.
            int i ;List<Plu> pluList = new List<Plu>();
                    for (i=0;i< kala.Rows.Count;i++)
                    {

                        Plu plu = new Plu();
                        plu.Attrib = (byte)0x4E;
                        plu.Barcode = kala.Rows[i]["barcod"].ToString();
                        plu.DiscountAmountMax = 10;
                        plu.DiscountAmountMin = 0;
                        plu.DiscountType = (byte)1;
                        plu.GroupId = (byte)0;
                        // Id and Memory both come from Directkey; an empty or non-numeric value
                        // throws here, outside any try, so the whole task faults before any scale
                        // is contacted.
                        plu.Id = Convert.ToInt32(kala.Rows[i]["Directkey"].ToString());
                        plu.Memory = Convert.ToInt32(kala.Rows[i]["Directkey"].ToString()) ;
                        plu.Name = kala.Rows[i]["name"].ToString();
                        plu.PointOfOrder = 0;
                        plu.StockAmount = 0;
                        plu.Tare = (short)0;
                        plu.Tax = (byte)0;
                        // Only a utype of exactly "0" gives unit 87; any other text, empty
                        // included, gives 81.
                        if (kala.Rows[i]["utype"].ToString()=="0")
                        { plu.Unit = (byte)87; }
                        else { plu.Unit = (byte)81; }
                        // Price must be a whole number: "12.5" throws.
                        plu.UnitPrice=Convert.ToInt32( kala.Rows[i]["price"].ToString());
                        pluList.Add(plu);
                    }
            
            string scale_ip;
            string failed = "";
                    for (i = 0; i < scale.Rows.Count; i++)
                        {
                        scale_ip = scale.Rows[i]["scale_ip"].ToString().Trim();
                        // Scales are handled one after another; one that fails is noted and the
                        // next is still sent to. Each gets the time at its own turn.
                        try
                        {
                            var dateResponse = await NetworkManager.GetScaleByIP(scale_ip).UpdateDateTimeAsync(DateTime.Now);
                            // Items are sent even when the date update did not succeed; an item
                            // with Memory 1001 is left out.
                            var pluResponse = await NetworkManager.GetScaleByIP(scale_ip).SendPluAllAsync(pluList.Where(x => x.Memory <= 1000).ToList(), null);
                            // Either result other than Success marks the scale as failed, once.
                            if (dateResponse != CommandResult.Success || pluResponse != CommandResult.Success)
                                failed += scale_ip + "\r\n";
                        }
                        catch (Exception)
                        {
                            failed += scale_ip + "\r\n";
                        }
                    }
            return failed;
    }
}
}
