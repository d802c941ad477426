/*
 * A Windows Forms dialog that reads scale groups, scales and items from SQL Server through the
 * stored procedure radin_scale, called with different st values, and pushes a group's item list to
 * its scales. On Load the group combo box is filled. Committing a group fills g_ds with that
 * group's scales and shows them in the grid. The send button refills g_ds, fills item_ds, runs a
 * chain of validation queries that each stop the send with a list dialog, and then hands the
 * tables to main.send_data_to_radin and send_to_mkii.sent. The hidden button3 instead converts the
 * tables with GetScales and GetItems and calls Cyneto.dll's ItemsSend, writing per-scale results
 * into g_ds.Tables[1], which the same grid then shows.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
namespace CalbeVo
{
    public class scale_send_data : Form
    {
        /// <summary>
        /// The two model strings given to the native library. GetScales picks between them from the
        /// Model column: 0 gives 500RANGE and any other non-empty value gives LSERIES.
        /// </summary>
        private const string MODEL500RANGE = "500RANGE";
        private const string MODELLSERIES = "LSERIES";
        /// <summary>
        /// Passed as closeTime to ItemsSend. GetItems also reuses it as the length of the
        /// expiry-date string, which is ten '0' characters.
        /// </summary>
        public const int TIMEOUT = 10;
        // 
        // r具體的變量： 
        // rister struct
        //
        public struct DibalRegister
        {
            /// <summary>
            /// Each LPWStr string field in these structs is marshalled as a pointer to a UTF-16
            /// string for the native calls.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string register;
            /// <summary>
            /// Private and written only by the constructor, so its value comes only from the second
            /// constructor argument. GetRegisters always passes 0.
            /// </summary>
            int sendCompleted;
            public DibalRegister(string _register, int _sendCompleted)
            {
                register = _register;
                sendCompleted = _sendCompleted;
            }
        }
        /// <summary>
        /// One scale in the shape the native send calls take. C# structs default to sequential
        /// layout, so field order is the marshalled layout, and reordering or inserting fields
        /// changes what the native side reads.
        /// </summary>
        public struct DibalScale
        {
            public int masterAddress;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string IpAddress;
            public int txPort;
            public int rxPort;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string model;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string display;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string section;
            public int group;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string logsPath;
            public DibalScale(int _masterAddress, string _IpAddress, int _txPort, int _rxPort, string _model, string _display, string _section, int _group, string _logsPath)
            {
                masterAddress = _masterAddress;
                IpAddress = _IpAddress;
                txPort = _txPort;
                rxPort = _rxPort;
                model = _model;
                display = _display;
                section = _section;
                group = _group;
                logsPath = _logsPath;
            }
        }

        /// <summary>
        /// One item in the shape ItemsSend takes. As with DibalScale, the order of these fields is
        /// the marshalled layout and must not be changed casually.
        /// </summary>
        public struct DibalItem
        {
            public int code;
            public int directKey;
            public double price;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string itemName;
            public int type;
            public int section;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string expiryDate;
            public int alterPrice;
            public int number;
            public int priceFactor;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string textG;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string barcode;
            public DibalItem(int _code, int _directKey, double _price, string _name, int _type, int _section, string _expiryDate, int _alterPrice, int _number, int _priceFactor, string _textG)
            {
                code = _code;
                directKey = _directKey;
                price = _price;
                itemName = _name;
                type = _type;
                section = _section;
                expiryDate = _expiryDate;
                alterPrice = _alterPrice;
                number = _number;
                priceFactor = _priceFactor;
                textG = _textG;
                // A fixed barcode until GetItems sets the row's own.
                barcode = "2584589652145";
            }
        }

        /// <summary>
        /// Entry points of Cyneto.dll, resolved from the DLL search path on first call.
        /// UpdateResultTable reads the string returned by the send calls as OK, No commL.dll, or a
        /// ';'-separated list of addresses.
        /// </summary>
        [DllImport("Cyneto.dll", EntryPoint = "ItemsSend")]
        internal static extern string ItemsSend(DibalScale[] myScales, int numberScales, DibalItem[] myItems, int numberItems, int showWindow, int closeTime);
        [DllImport("Cyneto.dll", EntryPoint = "DataSend")]
        private static extern string DataSend();
        [DllImport("Cyneto.dll", EntryPoint = "RegistersSend")]
        private static extern string RegistersSend(DibalScale[] myScales, int numberScales, DibalRegister[] myRegisters, int numberRegisters, int showWindow, int closeTime);
        /// <summary>
        /// serverHandle is passed by ref to both ReadRegister and CancelReadRegister, so the native
        /// side can read and write the caller's variable. register goes as a raw byte buffer, and
        /// only pathLogs has an explicit UTF-16 marshalling.
        /// </summary>
        [DllImport("Cyneto.dll", EntryPoint = "ReadRegister")]
        private static extern int ReadRegister(
            ref int serverHandle,
            byte[] register,
            string scaleIpAddress,
            int scalePortTx,
            string pcIpAddress,
            int pcPorRx,
            int timeOut,
            [MarshalAs(UnmanagedType.LPWStr)] string pathLogs);

        [DllImport("Cyneto.dll", EntryPoint = "CancelReadRegister")]
        private static extern int CancelReadRegister(ref int serverHandle, [MarshalAs(UnmanagedType.LPWStr)] string pathLogs);
        /// <summary>
        /// Log file path at the root of drive C, in the form the register calls take as pathLogs.
        /// </summary>
        private string pathLogs = @"C:\Logsdll.log";

        private delegate void SetText(string text);
        private delegate void SetResultDs(string a, int b);
        /// <summary>
        /// Holds the Result and Registers tables that UpdateResultTable(string) and GetRegisters
        /// index by name. Both methods throw if those tables are absent.
        /// </summary>
        private System.Data.DataSet ds = new System.Data.DataSet();
        private string PcIp = string.Empty;
        private bool cancel;
        private delegate void SetRegisterDs(int a, string b, string c);
        private bool finish;
        private System.Net.IPAddress[] Addresses;
        private System.Threading.Thread[] oExportScaleThread;
        private int totalRegisters;
        private bool exportContinuous;
        /// <summary>
        /// Scales of the selected group. Tables[0] feeds the grid, GetScales and the first send
        /// path. Tables[1] feeds the second send path and also receives the per-scale results
        /// written by UpdateResultTable.
        /// </summary>
        private System.Data.DataSet g_ds = new System.Data.DataSet();
        /// <summary>
        /// Result of the items query. Tables[0] holds the items that are sent; rows in Tables[1] or
        /// Tables[2] block a send.
        /// </summary>
        private System.Data.DataSet item_ds = new System.Data.DataSet();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cmb_group;
        private System.Windows.Forms.Label label1;
        private Janus.Windows.GridEX.GridEX dg_send;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox txtExportFilePath;
        private System.Windows.Forms.TextBox txtLogsFilePath;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button button3;

        /// <summary>
        /// Only builds the controls; group data is loaded by the Load handler.
        /// </summary>
        public scale_send_data()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Collects version strings and the local address. Both version lookups throw if the
        /// executable or Cyneto.dll is missing from the startup folder.
        /// </summary>
        private void DataLoad()
        {
            string version = FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.ExecutablePath).FileVersion;
            string CynetoVersion = FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.StartupPath + "\\Cyneto.dll").FileVersion;
            CynetoVersion = CynetoVersion.Replace(" ", "");
            CynetoVersion = CynetoVersion.Replace(',', '.');






            //通过计算机名取PC号
            string strName = System.Net.Dns.GetHostName();
            //得到本机IP地址  

            Addresses = System.Net.Dns.GetHostAddresses(strName);

            // Takes the first address DNS returns for this host's name, so indexing throws when
            // the list is empty. Which address family comes first depends on the machine.
            PcIp = Convert.ToString(Addresses[0]);
            this.txtExportFilePath.Text = System.Windows.Forms.Application.StartupPath;
            this.txtLogsFilePath.Text = string.Empty;
            
        }

        // metodo que nos devuelve una estructura SD-Scale apartir de la info de la DB
        internal static DibalScale[] GetScales(System.Data.DataTable dtScales)
        {
            DibalScale sScale;
            DibalScale[] DbScale;
            System.Collections.ArrayList liste = new System.Collections.ArrayList();
            try
            {
                // Sized to the row count, so an empty table returns a zero-length array. When
                // there are rows, the array is replaced by a copy of the list after every row, and
                // the last copy is returned.
                DbScale = new DibalScale[dtScales.Rows.Count];
                liste = new System.Collections.ArrayList();

                // These locals carry across rows. A row with an empty Model keeps the previous
                // row's model. For the Scales table, txPort keeps 3001 because only the other
                // branch reads it. display, section, group and logsPath stay empty or 0 for every
                // scale.
                int masterAddress = 0;
                string IpAddress = string.Empty;
                int txPort = 3001;
                int rxPort = 3000;
                string model = MODEL500RANGE;
                string display = string.Empty;
                string section = string.Empty;
                int group = 0;
                string logsPath = string.Empty;
                foreach (System.Data.DataRow rowData in dtScales.Rows)
                {
                    // An empty address stays empty; it is not the previous row's.
                    IpAddress = string.Empty;
                    // The table name picks the column set. A table named Scales uses
                    // MasterAddress, IpAddress, ReceptionPortRx and Model. Any other name uses the
                    // Ex-prefixed columns, also reads ExSendPortTx, and leaves model at 500RANGE.
                    if (dtScales.TableName == "Scales")
                    {
                        // int.TryParse writes 0 on failure, so an empty or non-numeric
                        // MasterAddress or port becomes 0 rather than the earlier value. The
                        // initial rxPort of 3000 is therefore overwritten by every row's parse.
                        int.TryParse(Convert.ToString(rowData["MasterAddress"]), out masterAddress);
                        if (!string.IsNullOrEmpty(Convert.ToString(rowData["IpAddress"])))
                        {
                            IpAddress = Convert.ToString(rowData["IpAddress"]);
                        }
                        int.TryParse(Convert.ToString(rowData["ReceptionPortRx"]), out rxPort);
                        if (!string.IsNullOrEmpty(Convert.ToString(rowData["Model"])))
                        {
                            // Only the exact text "0" gives 500RANGE. For example, "1" or "L" both
                            // give LSERIES.
                            if (Convert.ToString(rowData["Model"]) == "0")
                            {
                                model = MODEL500RANGE;
                            }
                            else
                            {
                                model = MODELLSERIES;
                            }
                        }
                    }
                    else
                    {
                        int.TryParse(Convert.ToString(rowData["ExMasterAddress"]), out masterAddress);
                        if (!string.IsNullOrEmpty(Convert.ToString(rowData["ExIpAddress"])))
                        {
                            IpAddress = Convert.ToString(rowData["ExIpAddress"]);
                        }
                        int.TryParse(Convert.ToString(rowData["ExReceptionPortRx"]), out rxPort);
                        int.TryParse(Convert.ToString(rowData["ExSendPortTx"]), out txPort);
                    }
                    sScale = new DibalScale(masterAddress, IpAddress, txPort, rxPort, model, display, section, group, logsPath);
                    liste.Add(sScale);
                    DbScale = (DibalScale[])liste.ToArray(typeof(DibalScale));
                }
                return DbScale;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Maps the items table to DibalItem. section, alterPrice, number, priceFactor and textG
        /// are always 0 or empty.
        /// </summary>
        internal static DibalItem[] GetItems(System.Data.DataTable items)
        {
            DibalItem dItem;
            DibalItem[] tItem;
            System.Collections.ArrayList liste = new System.Collections.ArrayList();
            try
            {
                // Sized to the row count, so an empty table yields a zero-length array. With rows,
                // it is replaced by the list's copy after each row.
                tItem = new DibalItem[items.Rows.Count];
                liste = new System.Collections.ArrayList();

                int code = 0;
                int directKey = 0;
                double price = 0;
                string name = string.Empty;
                int type = 0;
                int section = 0;
                // Built from TIMEOUT as ten '0' characters and shared by every item as its expiry
                // date.
                string expiryDate = new string('0', TIMEOUT);
                int alterPrice = 0;
                int number = 0;
                int priceFactor = 0;
                string textG = string.Empty;
                foreach (System.Data.DataRow rowData in items.Rows)
                {
                    int.TryParse(Convert.ToString(rowData["Code"]), out code);
                    int.TryParse(Convert.ToString(rowData["DirectKey"]), out directKey);
                    // Code, direct key and price fall to 0 when unparsable. An empty Name stays
                    // empty; it is not the previous row's.
                    double.TryParse(Convert.ToString(rowData["Price"]), out price);
                    name = string.Empty;
                    if (!string.IsNullOrEmpty(Convert.ToString(rowData["Name"])))
                    {
                        name = Convert.ToString(rowData["Name"]);
                    }
                     // Converted with Convert.ToInt32 instead of TryParse, so a DBNull or
                     // non-numeric utype throws. The catch rethrows it, which aborts the whole
                     // conversion.
                     type = Convert.ToInt32(rowData["utype"]);
                    dItem = new DibalItem(code, directKey, price, name, type, section, expiryDate, alterPrice, number, priceFactor, textG);
                    // Replaces the constructor's fixed barcode. A DBNull barcod becomes an empty
                    // string through Convert.ToString.
                    dItem.barcode = Convert.ToString(rowData["barcod"]);
                    liste.Add(dItem);
                    tItem = (DibalItem[])liste.ToArray(typeof(DibalItem));
                }
                return tItem;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds one DibalRegister per row of ds.Tables["Registers"], each with sendCompleted 0.
        /// register is set only when the column has text, so a row with an empty Register reuses
        /// the last non-empty value; leading empty rows get an empty string.
        /// </summary>
        private DibalRegister[] GetRegisters()
        {
            try
            {
                DibalRegister patron;
                DibalRegister[] tRegister = new DibalRegister[ds.Tables["Registers"].Rows.Count];
                System.Collections.ArrayList liste = new System.Collections.ArrayList();
                string register = string.Empty;

                foreach (System.Data.DataRow rowData in ds.Tables["Registers"].Rows)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(rowData["Register"])))
                    {
                        register = Convert.ToString(rowData["Register"]);
                    }
                    patron = new DibalRegister(register, 0);
                    liste.Add(patron);
                    tRegister = (DibalRegister[])liste.ToArray(typeof(DibalRegister));
                }
                return tRegister;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Rebuilds g_ds.Tables[1] with one row per scale, in the order of myScale, and then
        /// rebinds the grid to it. The table must have IpAddress and Result columns. OK and No
        /// commL.dll mark every scale with that text; any other string is matched against the
        /// scales' addresses.
        /// </summary>
        private void UpdateResultTable(string result, DibalScale[] myScale)
        {
            int i = 0, j = 0;

            // BeginLoadData suspends notifications, index upkeep and constraints while rows are
            // cleared and added. EndLoadData turns them back on.
            this.g_ds.Tables[1].BeginLoadData();
            this.g_ds.Tables[1].Rows.Clear();
            if (result == "OK")
            {
                for (i = 0; i < myScale.Length; i++)
                {
                    System.Data.DataRow row = g_ds.Tables[1].NewRow();
                    row["IpAddress"] = myScale[i].IpAddress;
                    row["Result"] = "OK";
                    this.g_ds.Tables[1].Rows.Add(row);
                }
            }
            else if (result == "No commL.dll")
            {
                for (i = 0; i < myScale.Length; i++)
                {
                    System.Data.DataRow row = g_ds.Tables[1].NewRow();
                    row["IpAddress"] = myScale[i].IpAddress;
                    row["Result"] = "No commL.dll";
                    this.g_ds.Tables[1].Rows.Add(row);
                }
            }
            else
            {
                // Any other result is treated as a ';'-separated list of addresses that failed.
                string[] Result = result.Split(';');
                for (i = 0; i < myScale.Length; i++)
                {
                    System.Data.DataRow row = g_ds.Tables[1].NewRow();
                    row["IpAddress"] = myScale[i].IpAddress;
                    for (j = 0; j < Result.Length; j++)
                    {

                        // With scales A and B and result "A;", Split gives ["A",""]. A matches at
                        // j=0 and becomes ERROR; B matches nothing and ends OK. An empty result
                        // splits to [""], so every scale is ERROR. A scale with an empty IpAddress
                        // also matches a trailing empty piece.
                        if ((Result[0] == "") || (Result[j] == myScale[i].IpAddress))
                        {
                            row["Result"] = "ERROR";
                            break;
                        }
                        else
                        {
                            row["Result"] = "OK";
                        }
                    }
                    this.g_ds.Tables[1].Rows.Add(row);
                }
            }
            this.g_ds.Tables[1].EndLoadData();
            // Clearing DataSource before reassigning it makes the grid rebind. RetrieveStructure
            // then rebuilds the grid's columns from the table.
            this.dg_send.DataSource = null;
            this.dg_send.DataSource = g_ds.Tables[1];
            this.dg_send.RetrieveStructure();
        }

        /// <summary>
        /// Single-result form that writes into ds.Tables["Result"]. It produces one OK or No
        /// commL.dll row with no IpAddress, or one ERROR row per ';' piece. It lists only failures,
        /// so "A;" yields two ERROR rows: A and an empty address.
        /// </summary>
        private void UpdateResultTable(string result)
        {
            try
            {


                this.ds.Tables["Result"].BeginLoadData();
                this.ds.Tables["Result"].Rows.Clear();
                if (result == "OK")
                {
                    System.Data.DataRow row = ds.Tables["Result"].NewRow();
                    row["Result"] = "OK";
                    this.ds.Tables["Result"].Rows.Add(row);
                }
                else if (result == "No commL.dll")
                {
                    System.Data.DataRow row = ds.Tables["Result"].NewRow();
                    row["Result"] = "No commL.dll";
                    this.ds.Tables["Result"].Rows.Add(row);
                }
                else
                {
                    int i = 0;
                    string[] Result = result.Split(';');
                    for (i = 0; i < Result.Length; i++)
                    {
                        System.Data.DataRow row = ds.Tables["Result"].NewRow();
                        row["IpAddress"] = Result[i];
                        row["Result"] = "ERROR";
                        this.ds.Tables["Result"].Rows.Add(row);
                    }
                }
                this.ds.Tables["Result"].EndLoadData();
                this.dg_send.DataSource = null;
                this.dg_send.DataSource = ds.Tables["Result"];
                this.dg_send.RetrieveStructure();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Read result file
        /// <summary>
        /// Reads only the first line of cynetoResults.txt beside the executing assembly. It
        /// returns null if the file is empty.
        /// </summary>
        private string GetResultFile()
        {
            try
            {
                // Folder of the executing assembly's first module file, where cynetoResults.txt is
                // expected.
                string rutaApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                // If the file does not exist, the constructor throws FileNotFoundException, which
                // the catch passes on to the caller.
                StreamReader reader = new StreamReader(rutaApp + "\\cynetoResults.txt");

                string Result = reader.ReadLine();
                reader.Close();
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
      
       
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fills the group combo box from radin_scale with st 6, binding id as the value and
        /// group_nam as the display text. Resetting SelectedIndex to -1 afterwards leaves no group
        /// chosen, so the selection and send handlers do nothing until the user picks one.
        /// </summary>
        private void scale_set_data_Load(object sender, EventArgs e)
        {
          
            System.Data.DataSet dss = new System.Data.DataSet();
            SqlConnection mycon = new SqlConnection(main.ConString());
            try
            {
               
                    SqlCommand cmds = new SqlCommand();
                    cmds.Connection = mycon;
                    mycon.Open();
                    cmds.CommandType = CommandType.StoredProcedure;
                    cmds.CommandText = "radin_scale";
                    cmds.Parameters.AddWithValue("st", 6);
                    SqlDataAdapter das = new SqlDataAdapter(cmds);
                    das.Fill(dss);
                
                    cmb_group.DataSource = dss.Tables[0];
                    cmb_group.ValueMember = "id";
                    cmb_group.DisplayMember = "group_nam";
                
            }
            catch (Exception es)
            {
                MessageBox.Show(es.Message, "");
                // This return skips the SelectedIndex reset below, but the finally still closes
                // the connection.
                return;
            }
            finally
            {
                mycon.Close();
            }
         
            cmb_group.SelectedIndex = -1;
            return;
        }

        /// <summary>
        /// Loads one group's scales (st 13) into g_ds and shows Tables[0]. g_ds and the grid are
        /// cleared first, so an id of -1 or a failed query leaves an empty grid instead of the
        /// previous group's scales.
        /// </summary>
        private void refresh_gr(int id_group)
        {
            g_ds.Clear();
            dg_send.DataSource = null;
            if (id_group == -1)
                return;
            SqlConnection mycon = new SqlConnection(main.ConString());
            try
            {
                
                    SqlCommand cmds = new SqlCommand();
                    cmds.Connection = mycon;
                    mycon.Open();
                    cmds.CommandType = CommandType.StoredProcedure;
                    cmds.CommandText = "radin_scale";
                    cmds.Parameters.AddWithValue("st", 13);
                    cmds.Parameters.AddWithValue("@group_id", id_group);
                    SqlDataAdapter das = new SqlDataAdapter(cmds);

                    das.Fill(g_ds);
                
            }
            catch (Exception es)
            {
                MessageBox.Show(es.Message, "");
                return;
            }
            finally
            {
                mycon.Close();
            }
            dg_send.DataSource = g_ds.Tables[0];
            dg_send.RetrieveStructure();
            return;
        }

        private void cmb_group_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires on user changes only. This branch clears the grid
            // when no item is selected.
            if (cmb_group.SelectedIndex == -1)
            {
                dg_send.DataSource = null;
                dg_send.Refresh();
                return;
            }
            // SelectedValue is the group's id because ValueMember was set to id on load.
            int id_group = Convert.ToInt32(cmb_group.SelectedValue);
            refresh_gr(id_group);
          
        }

        private void dg_set_DoubleClick(object sender, EventArgs e)
        {
            
        }

        private void dg_set_KeyDown(object sender, KeyEventArgs e)
        {
           
        }
    

        /// <summary>
        /// Sends the selected group's items. Queries run in order and each returns on failure: st
        /// 28 refills g_ds with the group's scale tables, st 14 fills item_ds, and st 31 returns
        /// further check tables. Any non-empty check table is shown modally in
        /// kala_with_price_zero, owned by the MDI parent, and nothing is sent.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            if (cmb_group.SelectedIndex == -1)
            {
                MessageBox.Show("لطفا گروه را انتخاب کنید");
                return;
            }
            int id_group = Convert.ToInt32(cmb_group.SelectedValue);
            g_ds.Clear();
            // A single SqlConnection object is opened and closed around each query. Closing it in
            // each finally lets the next block call Open on the same object again.
            SqlConnection mycon = new SqlConnection(main.ConString());
            
            try
            {

                SqlCommand cmds = new SqlCommand();
                cmds.Connection = mycon;
                mycon.Open();
                cmds.CommandType = CommandType.StoredProcedure;
                cmds.CommandText = "radin_scale";
                cmds.Parameters.AddWithValue("st", 28);
                cmds.Parameters.AddWithValue("@group_id", id_group);

                SqlDataAdapter das = new SqlDataAdapter(cmds);

                das.Fill(g_ds);

            }
            catch (Exception es)
            {
                // The 1, 2 and 3 shown before the error text tell which of the three queries
                // failed.
                MessageBox.Show("1");
                MessageBox.Show(es.Message, "");
                return;
            }
            finally
            {
                mycon.Close();
            }
            item_ds.Clear();

          
            SqlCommand cmds1 = new SqlCommand();
            try
            {

                cmds1.Connection = mycon;
                mycon.Open();
                cmds1.CommandType = CommandType.StoredProcedure;
                cmds1.CommandText = "radin_scale";
                cmds1.Parameters.AddWithValue("st", 14);
                cmds1.Parameters.AddWithValue("@group_id", id_group);

                SqlDataAdapter das = new SqlDataAdapter(cmds1);

                das.Fill(item_ds);

            }
            catch (Exception es)
            {
                MessageBox.Show("2");
                MessageBox.Show(es.Message, "");
                return;
            }
            finally
            {
                mycon.Close();
            }

            string txt = "";
            // Tables[1] is read without a count check, so the st 14 query must return at least two
            // tables. Any row in it stops the send before the st 31 query runs.
            if (item_ds.Tables[1].Rows.Count > 0)
            {
                txt = "به دلیل صفر بودن قیمت این کالاها امکان ارسال لیست به ترازوها وجود ندارد";
                kala_with_price_zero frm = new kala_with_price_zero(item_ds.Tables[1], txt);
                frm.Owner = this.MdiParent;
                frm.ShowDialog();
                return;
            }
            // Tables[2] is optional and checked only when the query returned it.
            if ((item_ds.Tables.Count > 2) && (item_ds.Tables[2].Rows.Count > 0))
            {
                txt = "به دلیل تکراری بودن کالاهای زیر در لیست امکان ارسال اطلاعات وجود ندارد";
                kala_with_price_zero frm = new kala_with_price_zero(item_ds.Tables[2], txt);
                frm.Owner = this.MdiParent;
                frm.ShowDialog();
                return;
            }
            else
            {
                System.Data.DataSet c1 = new System.Data.DataSet();

                SqlCommand cmcmds = new SqlCommand();
                try
                {

                    cmcmds.Connection = mycon;
                    mycon.Open();
                    cmcmds.CommandType = CommandType.StoredProcedure;
                    cmcmds.CommandText = "radin_scale";
                    cmcmds.Parameters.AddWithValue("st", 31);
                    cmcmds.Parameters.AddWithValue("@group_id", id_group);

                    SqlDataAdapter das = new SqlDataAdapter(cmcmds);

                    das.Fill(c1);

                }
                catch (Exception es)
                {
                    MessageBox.Show("3");
                    MessageBox.Show(es.Message, "");
                    return;
                }
                finally
                {
                    mycon.Close();
                }
                // Up to three st 31 tables are checked in order. The first non-empty one is shown
                // and ends the handler.
                if (c1.Tables.Count > 0 && c1.Tables[0].Rows.Count > 0)
                {
                    txt = "به دلیل تعریف نشدن بارکد کالاهای زیر امکان ارسال اطلاعات وجود ندارد";
                    kala_with_price_zero frm = new kala_with_price_zero(c1.Tables[0], txt);
                    frm.Owner = this.MdiParent;
                    frm.ShowDialog();
                    return;
                }
                if (c1.Tables.Count > 1 && c1.Tables[1].Rows.Count > 0)
                {
                    txt = "به دلیل عدد نبودن بارکد کالاهای زیر امکان ارسال اطلاعات وجود ندارد";
                    kala_with_price_zero frm = new kala_with_price_zero(c1.Tables[1], txt);
                    frm.Owner = this.MdiParent;
                    frm.ShowDialog();
                    return;
                }
                if (c1.Tables.Count > 2 && c1.Tables[2].Rows.Count > 0)
                {
                    txt = "به دلیل منفی بودن بارکد لیست کالاهای زیر امکان ارسال اطلاعات وجود ندارد";
                    kala_with_price_zero frm = new kala_with_price_zero(c1.Tables[2], txt);
                    frm.Owner = this.MdiParent;
                    frm.ShowDialog();
                    return;
                }
                // Disabled before any send, so a second click cannot start another send while the
                // await below yields the UI thread.
                this.button1.Enabled = false;
                this.lblStatus.Text = "در حال ارسال";
                this.lblStatus.Refresh();
                int numberScales = item_ds.Tables.Count;
                // The first scale table goes to main.send_data_to_radin and the second to
                // send_to_mkii.sent. Each is skipped when empty. The button comes back even when
                // a send throws.
                try
                {
                    if (g_ds.Tables[0].Rows.Count > 0)
                    {
                        // The st 28 result must hold at least two tables, since Tables[1] is read
                        // next. Both paths receive the same item table.
                        main.send_data_to_radin(g_ds.Tables[0], item_ds.Tables[0]);
                    }
                    if (g_ds.Tables[1].Rows.Count > 0)
                    {
                        // The await resumes on the UI thread, so the message, label and button
                        // below run there. A non-empty return is shown as the scales that failed,
                        // and the status text still changes afterwards.
                        string failed = await send_to_mkii.sent(g_ds.Tables[1], item_ds.Tables[0]);
                        if (failed != "")
                            MessageBox.Show("ارسال اطلاعات به این ترازوها انجام نشد:\r\n" + failed, "");
                    }
                    this.lblStatus.Text = "اطلاعات ارسال شد";
                }
                finally
                {
                    this.button1.Enabled = true;
                }
            }
        }

     

        /// <summary>
        /// Sends through Cyneto.dll directly. g_ds.Tables[0] must already hold the scales,
        /// loaded by a group selection or a send, because only the items are queried here.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (cmb_group.SelectedIndex == -1)
            {
                MessageBox.Show("لطفا گروه را انتخاب کنید");
                return;
            }
            int id_group = Convert.ToInt32(cmb_group.SelectedValue);
            // Only item_ds is refreshed here; g_ds keeps whatever the last group selection or send
            // loaded.
            item_ds.Clear();
            SqlConnection mycon = new SqlConnection(main.ConString());


            SqlCommand cmds1 = new SqlCommand();
            try
            {

                cmds1.Connection = mycon;
                mycon.Open();
                cmds1.CommandType = CommandType.StoredProcedure;
                cmds1.CommandText = "radin_scale";
                cmds1.Parameters.AddWithValue("st", 14);
                cmds1.Parameters.AddWithValue("@group_id", id_group);

                SqlDataAdapter das = new SqlDataAdapter(cmds1);

                das.Fill(item_ds);

            }
            catch (Exception es)
            {
                MessageBox.Show(es.Message, "");
                return;
            }
            finally
            {
                mycon.Close();

            }
            // Both arrays are replaced by the results of GetScales and GetItems below.
            DibalItem[] Items = new DibalItem[item_ds.Tables[0].Rows.Count];
            DibalScale[] Scales = new DibalScale[g_ds.Tables[0].Rows.Count];
            string result = string.Empty;
            // g_ds.Tables[1] must already exist, as it does after a send with st 28.
            // UpdateResultTable later rewrites it with one row per scale.
            g_ds.Tables[1].Rows.Clear();
            // Only button1 is disabled. ItemsSend blocks the UI thread, so no click is handled
            // until it returns.
            this.button1.Enabled = false;

            Scales = GetScales(g_ds.Tables[0]);
            Items = GetItems(item_ds.Tables[0]);
            this.lblStatus.Text = "در حال ارسال";
            // Refresh paints the status text before the blocking native call starts.
            this.lblStatus.Refresh();
            try
            {
                // showWindow is 0 and closeTime is TIMEOUT. The returned string decides each
                // scale's OK or ERROR row.
                result = ItemsSend(Scales, Scales.Length, Items, Items.Length, 0, TIMEOUT);
                this.lblStatus.Text = "اطلاعات ارسال شد";
                UpdateResultTable(result, Scales);
            }
            finally
            {
                this.button1.Enabled = true;
            }
        }

        /// <summary>
        /// Disposes the designer components when disposing is true, then lets Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a right-to-left form in Tahoma 9 with a read-only grid, the group combo
        /// wired to SelectionChangeCommitted, and button1 and button2 for send and close. button3,
        /// txtExportFilePath and txtLogsFilePath are created hidden, so the direct Cyneto path in
        /// button3_Click runs only if that button is made visible.
        /// </summary>
        private void InitializeComponent()
        {
            Janus.Windows.GridEX.GridEXLayout dg_send_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.cmb_group = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dg_send = new Janus.Windows.GridEX.GridEX();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.txtExportFilePath = new System.Windows.Forms.TextBox();
            this.txtLogsFilePath = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg_send)).BeginInit();
            this.SuspendLayout();
            // 
            // cmb_group
            // 
            this.cmb_group.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmb_group.FormattingEnabled = true;
            this.cmb_group.Location = new System.Drawing.Point(439, 12);
            this.cmb_group.Name = "cmb_group";
            this.cmb_group.Size = new System.Drawing.Size(146, 22);
            this.cmb_group.TabIndex = 0;
            this.cmb_group.SelectionChangeCommitted += new System.EventHandler(this.cmb_group_SelectionChangeCommitted);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(600, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "گروه ترازو";
            // 
            // dg_send
            // 
            this.dg_send.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            this.dg_send.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            dg_send_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_send.DesignTimeLayout = dg_send_DesignTimeLayout;
            this.dg_send.EnterKeyBehavior = Janus.Windows.GridEX.EnterKeyBehavior.NextCell;
            this.dg_send.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.dg_send.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_send.GroupByBoxVisible = false;
            this.dg_send.Location = new System.Drawing.Point(12, 40);
            this.dg_send.Name = "dg_send";
            this.dg_send.Size = new System.Drawing.Size(646, 236);
            this.dg_send.TabIndex = 2;
            this.dg_send.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            this.dg_send.DoubleClick += new System.EventHandler(this.dg_set_DoubleClick);
            this.dg_send.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dg_set_KeyDown);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(571, 289);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 25);
            this.button1.TabIndex = 3;
            this.button1.Tag = "scale_acc_tmp";
            this.button1.Text = "ارسال";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(483, 290);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 25);
            this.button2.TabIndex = 4;
            this.button2.Tag = "scale_acc_tmp";
            this.button2.Text = "خروج";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // txtExportFilePath
            // 
            this.txtExportFilePath.Location = new System.Drawing.Point(119, 292);
            this.txtExportFilePath.Name = "txtExportFilePath";
            this.txtExportFilePath.Size = new System.Drawing.Size(40, 22);
            this.txtExportFilePath.TabIndex = 6;
            this.txtExportFilePath.Visible = false;
            // 
            // txtLogsFilePath
            // 
            this.txtLogsFilePath.Location = new System.Drawing.Point(119, 289);
            this.txtLogsFilePath.Name = "txtLogsFilePath";
            this.txtLogsFilePath.Size = new System.Drawing.Size(23, 22);
            this.txtLogsFilePath.TabIndex = 7;
            this.txtLogsFilePath.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(107, 290);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(38, 14);
            this.lblStatus.TabIndex = 8;
            this.lblStatus.Text = "label2";
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.Location = new System.Drawing.Point(198, 289);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(109, 25);
            this.button3.TabIndex = 9;
            this.button3.Tag = "scale_acc_tmp";
            this.button3.Text = "ارسال و حذف  کدهای اضافه ترازو";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // scale_send_data
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 334);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.txtLogsFilePath);
            this.Controls.Add(this.txtExportFilePath);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dg_send);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_group);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "scale_send_data";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ارسال اطلاعات به ترازو";
            this.Load += new System.EventHandler(this.scale_set_data_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg_send)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
