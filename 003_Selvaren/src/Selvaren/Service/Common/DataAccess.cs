/*
 * Stores one receipt. InsertInvoice opens a connection from GlobalData.ConnectionString, inserts
 * the header row and reads back its new identity, then inserts each detail row linked to that id
 * with a running row number. The result comes back as a bool. On a SqlException the message is
 * kept in the static LastError instead of being thrown. The connection string must be prepared in
 * GlobalData before the first call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Selvaren.Model;

namespace Selvaren.Service.Common
{
    public class DataAccess
    {
        public static object DataAccessLocker = new object();

        /// <summary>
        /// All callers share this field, and each SQL failure overwrites it; a successful call
        /// leaves the previous message in place.
        /// </summary>
        public static string LastError;

        /// <summary>
        /// Returns true once the header and every detail row are inserted, and false if no identity
        /// came back or a SqlException occurred. Other exceptions propagate to the caller, such as
        /// the one from a null details list in the foreach. An empty details list stores a
        /// header-only receipt and returns true.
        /// </summary>
        public static bool InsertInvoice(string ip, netReceiptHeader header, IList<netReceiptDetail> details)
        {
            try
            {
                // Disposal at the end of the using block closes the connection on every exit path,
                // including the early false return and any exception.
                using (SqlConnection con = new SqlConnection(GlobalData.ConnectionString))
                {
                    // The trailing SELECT SCOPE_IDENTITY() runs in the same batch, so
                    // ExecuteScalar returns the identity generated by this insert and not one
                    // produced by another statement elsewhere on the server.
                    SqlCommand header_command = new SqlCommand("INSERT INTO receipt_header (ip, serial_no, receipt_no, receipt_time,gorfeh_name, workstation_number, user_name, invoice_type, [discount], [total_amounts], [total_weights], [total_items], [total_tax], [tax],total_item_from_plu) " +
                                                            " VALUES(@ip, @serial_no, @receipt_no, @receipt_time, @gorfeh_name,@workstation_number, @user_name, @invoice_type, @discount, @total_amounts, @total_weights, @total_items, @total_tax, @tax,@total_item_from_plu) SELECT SCOPE_IDENTITY()", con);
                    header_command.Parameters.AddWithValue("@ip", ip);
                    header_command.Parameters.AddWithValue("@serial_no", header.Serial_no);
                    header_command.Parameters.AddWithValue("@receipt_no", header.Receipt_no);
                    header_command.Parameters.AddWithValue("@receipt_time", header.Receipt_time);
                    header_command.Parameters.AddWithValue("@gorfeh_name", header.Gorfeh_name);
                    header_command.Parameters.AddWithValue("@workstation_number", header.Workstation_number);
                    header_command.Parameters.AddWithValue("@user_name", header.User_name);
                    header_command.Parameters.AddWithValue("@invoice_type", header.Invoice_type);
                    header_command.Parameters.AddWithValue("@discount", header.Discount_supercharge);
                    header_command.Parameters.AddWithValue("@total_amounts", header.Total_amounts);
                    header_command.Parameters.AddWithValue("@total_weights", header.Total_weights);
                    header_command.Parameters.AddWithValue("@total_items", header.Total_items);
                    header_command.Parameters.AddWithValue("@total_tax", header.Total_tax);
                    header_command.Parameters.AddWithValue("@tax", header.Tax);
                    header_command.Parameters.AddWithValue("@total_item_from_plu", header.Total_item_from_plu);
                    // Parameters are declared once with fixed types and sizes, and only their
                    // values change per row, so one command object serves the whole loop.
                    SqlCommand detail_command = new SqlCommand("INSERT INTO receipt_detail (receipt_header_id, row_no, product_id, name, price, discount, total_discount, plu_tax, total_detail_tax, weight_quantity, unit, total_price)" +
                                                                " VALUES(@receipt_header_id, @row_no, @product_id, @name, @price, @discount, @total_discount, @plu_tax, @total_detail_tax, @weight_quantity, @unit, @total_price)", con);
                    detail_command.Parameters.Add("@receipt_header_id", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@row_no", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@product_id", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 29);
                    detail_command.Parameters.Add("@price", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@discount", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@total_discount", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@plu_tax", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@total_detail_tax", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@weight_quantity", System.Data.SqlDbType.Int);
                    detail_command.Parameters.Add("@unit", System.Data.SqlDbType.Char, 1);
                    detail_command.Parameters.Add("@total_price", System.Data.SqlDbType.Int);
                    con.Open();
                    // SCOPE_IDENTITY comes back boxed as a decimal, which is why the value goes
                    // through Convert.ToInt32 below and not through a direct cast to int.
                    object receipt_header_id = header_command.ExecuteScalar();
                    if (receipt_header_id == null || receipt_header_id == DBNull.Value)
                        return false;
                    int _receipt_header_id = Convert.ToInt32(receipt_header_id);
                    // Row numbers restart at 1 for each receipt: three details get rows 1, 2 and 3
                    // in the list's enumeration order.
                    int row_no = 1;
                    foreach (netReceiptDetail item in details)
                    {
                        detail_command.Parameters["@receipt_header_id"].Value = _receipt_header_id;
                        detail_command.Parameters["@row_no"].Value = row_no++;
                        detail_command.Parameters["@product_id"].Value = item.Product_id;
                        detail_command.Parameters["@name"].Value = item.Name;
                        detail_command.Parameters["@price"].Value = item.Price;
                        detail_command.Parameters["@discount"].Value = item.Discount;
                        detail_command.Parameters["@total_discount"].Value = item.Total_discount;
                        detail_command.Parameters["@plu_tax"].Value = item.Plu_tax;
                        detail_command.Parameters["@total_detail_tax"].Value = item.Total_detail_tax;
                        detail_command.Parameters["@weight_quantity"].Value = item.Weight_quantity;
                        // The unit is sent as a single character to match the Char parameter of
                        // size 1 declared above.
                        detail_command.Parameters["@unit"].Value = (char)(item.Unit);
                        detail_command.Parameters["@total_price"].Value = item.Total_price;
                        detail_command.ExecuteScalar();
                    }
                    con.Close();
                    return true;
                }
            }
            catch (SqlException err)
            {
                LastError = "SQL insert fail. " + err.Message;
                return false;
            }
        }
    }
}
