using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace CalbeVo
{
    public static class main
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new master());
        }

        /// <summary>
        /// رشته اتصال به بانک اطلاعاتی از App.config
        /// </summary>
        public static string ConString()
        {
            return ConfigurationManager.ConnectionStrings["CalbeVo"].ConnectionString;
        }

        /// <summary>
        /// Runs radin_scale with st and the given name/value pairs. On failure the message is shown
        /// and the data set stays empty.
        /// </summary>
        public static DataSet radin_scale(int st, params object[] name_values)
        {
            DataSet ds = new DataSet();
            SqlConnection Conn = new SqlConnection(ConString());
            try
            {
                SqlCommand cmd = new SqlCommand("radin_scale", Conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@st", st);
                for (int i = 0; i < name_values.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)name_values[i], name_values[i + 1]);
                Conn.Open();
                new SqlDataAdapter(cmd).Fill(ds);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "");
            }
            finally
            {
                Conn.Close();
            }
            return ds;
        }

        /// <summary>
        /// Sends the items to the radin scales through Cyneto.dll's ItemsSend and shows the scales
        /// that failed.
        /// </summary>
        public static void send_data_to_radin(DataTable scales, DataTable items)
        {
            scale_send_data.DibalScale[] Scales = scale_send_data.GetScales(scales);
            scale_send_data.DibalItem[] Items = scale_send_data.GetItems(items);
            string result = scale_send_data.ItemsSend(Scales, Scales.Length, Items, Items.Length, 0, scale_send_data.TIMEOUT);
            if (result != "OK")
                MessageBox.Show("ارسال اطلاعات به این ترازوها انجام نشد:\r\n" + result.Replace(";", "\r\n"), "");
        }
    }
}
