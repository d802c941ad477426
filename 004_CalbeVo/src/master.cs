/*
 * The main MDI window of a scale-control program: its menus open child forms, and at load it reads
 * the scale list from SQL Server and registers each scale with the MKII NetworkManager. Invoices
 * from a scale arrive in _pWorkstation_InvoiceReceived, which packs the IP, header and lines into
 * an Invoice_class and hands it to the UI thread with Invoke. There _pWS_InvoiceReceive saves the
 * header through save_recipt and, if it gets back an id, saves each line through save_detail.
 * Status changes are stored in WBS_Statuse, then Log_Ws_Data turns them into text. print_auto
 * prints unprinted idcasttmp rows through print_fish, and every query opens its own connection
 * from main.ConString and closes it in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using MKII.Net;
using MKII.Model;

namespace CalbeVo
{
    public partial class master : Form
    {
        private DataSet item_ds = new DataSet();
        private string pc_ip = "192.168.1.120";
        Int32 tcancet = 0;
        Int32 b_c = 0;
        Workstation ws;
        /// <summary>
        /// Set through the out parameter of NetworkManager.AddWorkstation in start, so each call
        /// overwrites it and it holds the most recently added scale; the event handlers are
        /// attached to each scale right after it is added.
        /// </summary>
        Workstation _pWorkstation;
        /// <summary>
        /// Written by _pWorkstation_StatusChanged and read by Log_Ws_Data, which takes the status
        /// from this field rather than from a parameter.
        /// </summary>
        private byte WBS_Statuse = 0;


        int WorkstationNo = 0;
        private string res_file;
        private string logfile;
        /// <summary>
        /// Application.Idle is a static event, so this subscription keeps the form reachable for as
        /// long as it stays attached.
        /// </summary>
        public master()
        {
            try
            {
                InitializeComponent();
                Application.Idle += Application_Idle;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        private void تعریفترازوToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Application.OpenForms looks a form up by its Name. If that form is already open it is
        /// only focused, so no second copy is made. Otherwise a new one is shown as an MDI child of
        /// this window, and most of the menu handlers below follow the same pattern.
        /// </summary>
        private void لیستToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form frmTest = (scales)Application.OpenForms["scales"];
            if (frmTest != null)
            {
                frmTest.Focus();
                return;
            }

            scales obj_scales = new scales();
            obj_scales.MdiParent = this;
            obj_scales.Show();
        }

        private void گروهاToolStripMenuItem_Click(object sender, EventArgs e)
        {

            Form frmTest = (add_group)Application.OpenForms["add_group"];
            if (frmTest != null)
            {
                frmTest.Focus();

                return;
            }
            add_group obj_add_group = new add_group();
            obj_add_group.MdiParent = this;
            obj_add_group.Show();
         

        }

        private void لیستToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Form frmTest = (scale_set_data)Application.OpenForms["scale_set_data"];
            if (frmTest != null)
            {
                frmTest.Focus();
                return;
            }
            // timer2 is enabled by the designer with a 60000 ms interval. Here it is switched off
            // before the data form opens, and since it is public, code outside this form can
            // enable it again.
            timer2.Enabled = false;
            scale_set_data obj_scale_set_data = new scale_set_data();
            obj_scale_set_data.MdiParent = this;
            obj_scale_set_data.Show();
            
          
        }

        private void ارسالاطلاعاتToolStripMenuItem_Click(object sender, EventArgs e)
        {

            Form frmTest = (scale_send_data)Application.OpenForms["scale_send_data"];
            if (frmTest != null)
            {
                frmTest.Focus();
                return;
            }
            scale_send_data obj_scale_send_data = new scale_send_data();
            obj_scale_send_data.MdiParent = this;
            obj_scale_send_data.Show();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Switching itself off means each enable of timer1 produces at most one tick.
            timer1.Enabled = false;
            
        }

        private void master_Load(object sender, EventArgs e)
        {
            // The scales are connected during Load, before the window appears. create_scales_mkii
            // sleeps 3 s per scale on the UI thread, so with 4 scales the window shows about 12 s
            // later.
            create_scales_mkii();
        }

        private void master_Shown(object sender, EventArgs e)
        {
            // Runs radin_scale with st 15 once the window is first shown. A failure is only
            // reported in a message box, and finally closes the connection either way.
            SqlConnection Conn = new SqlConnection(main.ConString());
            DataSet scales = new DataSet();
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conn;
                Conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "radin_scale";
                cmd.Parameters.AddWithValue("st", 15);
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                da1.Fill(scales);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "");

            }
            finally
            {
                Conn.Close();
            }
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            
        }

        private void خروجToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
        }

        private void گزارشکالاToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form frmTest = (kala_list)Application.OpenForms["kala_list"];
            if (frmTest != null)
            {
                frmTest.Focus();
                return;
            }
            kala_list obj_kala_list = new kala_list();
            obj_kala_list.MdiParent = this;
            obj_kala_list.Show();
        }

        private void refresh_scale(int id_group, DataSet scales)
        {
            // The caller's DataSet is cleared first, so on id_group -1 or on a query error the
            // caller is left with an empty set; -1 returns without touching the database.
            scales.Clear();
            if (id_group == -1)
            {
                return;
            }
            SqlConnection Conn = new SqlConnection(main.ConString());
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conn;
                Conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "radin_scale";
                cmd.Parameters.AddWithValue("st", 13);
                cmd.Parameters.AddWithValue("@group_id", id_group);
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                da1.Fill(scales);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "");
            }
            finally
            {
                Conn.Close();
            }
        }

        private void refresh_scale2(int id_group, DataSet scales)
        {
            // Same contract as refresh_scale: clears first, treats -1 as no group, and reports
            // errors in a message box. The only difference is the st value it sends.
            scales.Clear();
            if (id_group == -1)
            {
                return;
            }
            SqlConnection Conn = new SqlConnection(main.ConString());
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conn;
                Conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "radin_scale";
                cmd.Parameters.AddWithValue("st", 28);
                cmd.Parameters.AddWithValue("@group_id", id_group);
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                da1.Fill(scales);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "");
            }
            finally
            {
                Conn.Close();
            }
        }




        private void timer2_Tick(object sender, EventArgs e)
        {
           
            // timer2 starts with the form and has a 60000 ms interval, so it ticks once about a
            // minute after start. After that it stays off until something enables it again.
            timer2.Enabled = false;
        }

        private void تنظیماتToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form frmTest = (scale_setting)Application.OpenForms["scale_setting"];
            if (frmTest != null)
            {
                frmTest.Focus();
                return;
            }
            scale_setting obj_scale_setting = new scale_setting();
            obj_scale_setting.MdiParent = this;
            obj_scale_setting.Show();
        }

        private void timer_auto_scale_Tick(object sender, EventArgs e)
        {
        }

        private void run_auto()
        {
        }

        private void print_auto()
        {
            // Loads every idcasttmp row whose printcount is 0 and prints one slip per row. On any
            // error it shows the message, turns off timer_auto_scale and timer2, and returns
            // without printing.
            SqlConnection Conn = new SqlConnection(main.ConString());
            SqlCommand cmd = new SqlCommand();
            DataSet idcasttmp = new DataSet();
            try
            {
                cmd.Connection = Conn;
                Conn.Open();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "select * from idcasttmp where printcount=0";
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                da1.Fill(idcasttmp);
                Conn.Close();
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.Message);
                timer_auto_scale.Enabled = false;
                timer2.Enabled = false;
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                timer_auto_scale.Enabled = false;
                timer2.Enabled = false;
                return;
            }
            finally
            {
                Conn.Close();
            }

            // Each field goes through ToString and then Convert.ToInt32. A NULL column becomes an
            // empty string and Convert.ToInt32 rejects it with a FormatException. That exception
            // is not caught here, so the loop stops at that row.
            Int32 res_no = idcasttmp.Tables[0].Rows.Count;
            Int32 id = 0, tnff2 = 0, ashtrak = 0, auto_inc = 0, idpc = 0;
            for (int i = 0; i < res_no; i++)
            {
                id = Convert.ToInt32(idcasttmp.Tables[0].Rows[i]["idcast"].ToString());
                tnff2 = Convert.ToInt32(idcasttmp.Tables[0].Rows[i]["tnff2"].ToString());
                ashtrak = Convert.ToInt32(idcasttmp.Tables[0].Rows[i]["ashtrak"].ToString());

                auto_inc = Convert.ToInt32(idcasttmp.Tables[0].Rows[i]["id"].ToString());
                idpc = Convert.ToInt32(idcasttmp.Tables[0].Rows[i]["idpc"].ToString());
                // auto_inc is the row's own id column, which print_fish uses to mark exactly this
                // row as printed; idcast is only printed.
                print_fish(id, tnff2, ashtrak, auto_inc, idpc);
            }
        }

        /// <summary>
        /// Prints one receipt slip of idcasttmp and counts it as printed.
        /// </summary>
        private void print_fish(int id, int tnff2, int ashtrak, int auto_inc, int idpc)
        {
            System.Drawing.Printing.PrintDocument doc = new System.Drawing.Printing.PrintDocument();
            // The slip is one line, drawn at (10, 10) in the form's font, holding the four values
            // separated by tabs; doc.Print sends it to the default printer.
            doc.PrintPage += (s, e) => e.Graphics.DrawString(string.Format("{0}\t{1}\t{2}\t{3}", id, tnff2, ashtrak, idpc), this.Font, System.Drawing.Brushes.Black, 10, 10);
            doc.Print();
            // The counter is raised only after Print returns. If printing throws, the row keeps
            // printcount 0, and the next print_auto run selects it again.
            SqlConnection Conn = new SqlConnection(main.ConString());
            SqlCommand cmd = new SqlCommand("update idcasttmp set printcount = printcount + 1 where id = @id", Conn);
            cmd.Parameters.AddWithValue("@id", auto_inc);
            try
            {
                Conn.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                Conn.Close();
            }
        }

        private void master_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }

        private void تعریفکالاToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void تعریفکالاToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Unlike most menu items, this one does no open-form check, so every click opens
            // another centered copy.
            prc_new obj_prc_new = new prc_new();
            obj_prc_new.MdiParent = this;
            obj_prc_new.WindowState = FormWindowState.Normal;
            obj_prc_new.StartPosition = FormStartPosition.CenterScreen;
            obj_prc_new.Show();
        }

        private void خروجToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        private void تغییررمزکاربرToolStripMenuItem_Click(object sender, EventArgs e)
        {
            newpassword frm = new newpassword();
            // Shown modally and not as an MDI child, so the main window is blocked until it
            // closes.
            frm.ShowDialog();
        }

        public void create_scales_mkii()
        {

            // Reads the scale rows with radin_scale st 29. If there are no rows or the query
            // fails, the method returns before NetworkManager.Init, so no scale is registered.
            SqlConnection conn = new SqlConnection(CalbeVo.main.ConString());
            SqlCommand cmd = new SqlCommand();
            DataSet ds_scale = new DataSet();
            cmd.Connection = conn;
            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "radin_scale";
                cmd.Parameters.AddWithValue("@st", 29);
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                da1.Fill(ds_scale);
                if (ds_scale.Tables[0].Rows.Count == 0)
                {
                    return;
                }
            }
            catch (SqlException f)
            {
                MessageBox.Show(f.Message);
                return;
            }
            catch (Exception f)
            {
                MessageBox.Show(f.Message);
                return;
            }
            finally
            {
                conn.Close();
            }
                // NetworkManager.Init(3000) is called once here, before any AddWorkstation call in
                // start.
                NetworkManager.Init(3000);
            string scale_ip;
            for (int i = 0; i < ds_scale.Tables[0].Rows.Count; i++)
            {
                scale_ip = ds_scale.Tables[0].Rows[i]["scale_ip"].ToString();
                int scale_no = Convert.ToInt32(ds_scale.Tables[0].Rows[i]["scale_no"].ToString());
                // The workstation number is the 1-based row position, not a database value. For
                // example, the third row returned becomes workstation 3, so the numbers follow the
                // order the procedure returns.
                start(scale_ip, "3000", i+1);
                
                // This blocks the UI thread for 3 s after every scale, including the last one.
                System.Threading.Thread.Sleep(3000);
            }
        }

        private void start(string ip, string port, int WorcstationNumber)
        {
            // Handlers are attached only when AddWorkstation reports Success. On any other result
            // a message shows the IP and the CommandResult, and that scale gets no events.
            CommandResult res = NetworkManager.AddWorkstation(ip, WorcstationNumber, out _pWorkstation);
            if (res == CommandResult.Success)
            {
                _pWorkstation.StatusChanged += _pWorkstation_StatusChanged;
                _pWorkstation.InvoiceReceived += _pWorkstation_InvoiceReceived;

            }
            else
            {
                string str = " ایراد در ایجاد شیی ترازو با ای پی " + ip.ToString()
                    + "\r\n" + res.ToString();
                MessageBox.Show(str);
            }
        }

        private void _pWS_InvoiceReceive(object sender, EventArgs e)
        {


            // Runs on the UI thread through Invoke, with the Invoice_class passed as sender.
            Invoice_class obj = sender as Invoice_class;
            string str_ip = obj.ip;

            string invoicedat = obj.header.InvoiceDateTime.ToShortDateString();
            // The time goes through its short-time text, which drops the seconds.
            // Convert.ToDateTime then puts today's date on it, so 14:35:52 becomes today at 14:35.
            DateTime invoicetim = Convert.ToDateTime(obj.header.InvoiceDateTime.ToShortTimeString());

            int invoiceno = obj.header.InvoiceNo;
            string str_invoiceno = invoiceno.ToString();
            int invoiceserialno = Convert.ToInt32(obj.header.InvoiceSerialNo.ToString());
            // The header is saved first because its returned id links every detail row to it.
            int radin_id = save_recipt(str_ip, invoicedat, invoicetim, str_invoiceno, invoiceserialno);
            // 0: the header was not saved (its error is shown), so no line is saved either.
            if (radin_id == 0)
                return;
            // Line numbers start at 1 and follow the order of details as received.
            int item_no = 0;
            foreach (InvoiceDetail item in obj.details)
            {
                item_no++;
                string itemName = item.DetailIndex.ToString();
                int price = (int)item.UnitPrice;
                int totalprice = (int)item.TotalPrice;
                int PluId = item.PluId;
                double Amount = item.Amount;
                int cach = 0;
                double discount = 0;
                // cach is sent to @unit: 0 for PLU 87 and 1 for every other PLU. Both branches
                // read the line's Discount as a double.
                if (item.PluId == 87)
                {
                    cach = 0;
                    discount = Convert.ToDouble(item.Discount);
                }
                else
                {
                    cach = 1;
                    discount = item.Discount;
                }

                // The (int) casts on price, total and discount drop any fraction toward zero, so a
                // discount of 12.9 is stored as 12.
                save_detail(radin_id, item_no, itemName, price, totalprice, PluId, (int)discount, cach, Amount);

            }

        }
        private void _pWorkstation_StatusChanged(Workstation ws, byte status)
        {

            // The field must be set before Log_Ws_Data runs, because that method switches on
            // WBS_Statuse and not on the status argument.
            WBS_Statuse = status;
            Log_Ws_Data(ws, null);
            
        }

        private void _pWorkstation_InvoiceReceived(Workstation ws, InvoiceHeader header, IList<InvoiceDetail> details)
        {
            // Invoke runs the save on the UI thread and blocks the calling thread until the save
            // finishes. A second invoice from the same caller waits until the first is stored.
            Invoice_class InvoiceObj = new Invoice_class();
            InvoiceObj.ip = ws.WorkstationIP;
            InvoiceObj.header = header;
            InvoiceObj.details = details;
            this.Invoke(new EventHandler(_pWS_InvoiceReceive), InvoiceObj, EventArgs.Empty);
        }

        /// <summary>
        /// Carrier that lets one object travel as the sender of an EventHandler through Invoke.
        /// </summary>
        public class Invoice_class

        {
            public string ip;
            public InvoiceHeader header;
            public IList<InvoiceDetail> details;
        

        }


        private void NetworkManager_InvoiceReceived(string ip, InvoiceHeader header, List<InvoiceDetail> details)
        {
            // Same packing as _pWorkstation_InvoiceReceived, but takes the IP directly as a
            // string; its List fits the IList field.
            Invoice_class InvoiceObj = new Invoice_class();
            InvoiceObj.ip = ip;
            InvoiceObj.header = header;
            InvoiceObj.details = details;
            this.Invoke(new EventHandler(_pWS_InvoiceReceive), InvoiceObj, EventArgs.Empty);
        }

        private int save_recipt(string ip, string dat, DateTime tim, string invoiceno, int sn)
        {
            // Runs save_radin with st 1 and reads the new header id from the output @id. It
            // returns 0 on any error after showing it. A NULL @id turns into an empty string, and
            // Convert.ToInt32 throws on it; the general catch handles that and the method returns
            // 0.
            int ID = 0;
             SqlConnection con = new SqlConnection(CalbeVo.main.ConString());
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = con;
            try
            {
                con.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "save_radin";
                cmd.Parameters.AddWithValue("@st", 1);
                cmd.Parameters.AddWithValue("@ip", ip);
                cmd.Parameters.AddWithValue("@dat", dat);
                cmd.Parameters.AddWithValue("@tim", tim);
                cmd.Parameters.AddWithValue("@invoiceno", invoiceno);
                cmd.Parameters.AddWithValue("@sn", sn);
                SqlParameter opt = cmd.Parameters.Add("@id", SqlDbType.Int); opt.Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                ID = Convert.ToInt32(cmd.Parameters["@id"].Value.ToString());
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.ToString(), "scalemaster");
               
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.ToString(), "scalemaster");
               
            }
            finally
            {
                con.Close();
            }
            return ID;
        }

        private void  save_detail(int id, int item_no, string nam, int fi, int totalprice, int pluid, int discount, int unit, double numb)
        {
            
            // Inserts one invoice line with save_radin st 2 under header id. Errors are shown and
            // swallowed here, so the caller's loop goes on to the next line.
            SqlConnection con = new SqlConnection(CalbeVo.main.ConString());
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = con;
            
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "save_radin";
                cmd.Parameters.AddWithValue("@st", 2);
                cmd.Parameters.AddWithValue("@nam", nam);
                cmd.Parameters.AddWithValue("@fi", fi);
                cmd.Parameters.AddWithValue("@item_no", item_no);
                cmd.Parameters.AddWithValue("@totalprice", totalprice);
                cmd.Parameters.AddWithValue("@pluid", pluid);
                cmd.Parameters.AddWithValue("@discount", discount);
                cmd.Parameters.AddWithValue("@unit", unit);
                cmd.Parameters.AddWithValue("@Weight_quantity", numb);
                cmd.Parameters.AddWithValue("@id", id);
                con.Open();
                cmd.ExecuteNonQuery();
             
            }
            catch (SqlException ex)
            {
                MessageBox.Show(ex.ToString(), "scalemaster");
               
            }
            catch (Exception ex)
            {
               
                MessageBox.Show(ex.ToString(), "scalemaster");
              
            }
            finally
            {
                con.Close();
            }
        }
        

        private string ConvertByteArrayToString(byte[] msgBytes)
        {
            try
            {

                string msg = System.Text.Encoding.Default.GetString(msgBytes);
                // The returned text is decoded with the ANSI code page of the current thread's
                // culture.
                msg = System.Text.Encoding.GetEncoding(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage).GetString(msgBytes);
                return msg;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void Log_Ws_Data(object sender, EventArgs e)
        {
            // ws comes from an as cast, so a sender that is not a Workstation makes it null. Any
            // of the mapped cases would then throw when reading WorkstationIP.
            Workstation ws=sender as Workstation;
            // Status 1 is sent as DISCONNECT-OFF, 2 as ON, 3 as STANDBY and 4 as TEST. Any other
            // value is passed over without a call.
            switch (WBS_Statuse)
            {
                case 2:
                    {
                        CommandAction(ws.WorkstationIP, "Status", "ON");
                        break;
                    }
                case 3:
                    {
                        CommandAction(ws.WorkstationIP, "Status", "STANDBY");
                        break;
                    }
                case 1:
                    {
                        CommandAction(ws.WorkstationIP, "Status", "DISCONNECT-OFF");
                        break;
                    }
                case 4:
                    {
                        CommandAction(ws.WorkstationIP, "Status", "TEST");  
                        break;
                    }
                default:
                    {
                   
                        break;
                    }
            }
        }

        private void CommandAction(string ip, string command, string result)
        {
            
        }

    }
}
