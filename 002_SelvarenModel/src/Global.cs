using System;

namespace Selvaren.Model
{
    /// <summary>
    /// Holds limits, packet delimiters and network command codes shared by the client and the
    /// device protocol code.
    /// </summary>
    public class Global
    {

        /// <summary>
        /// تعداد حداکثر بارکدی که با هر کالا می توان داشت
        /// </summary>
        public const int MAX_BARCODE_NUM = 20;

        /// <summary>
        /// تعداد حداکثر کاراکتر قابل استفاده در نام کالا
        /// </summary>
        public const int MAX_NAME_LENGTH = 30;

        /// <summary>
        /// تعداد دستبندهای استفاده شده در یک کالا
        /// </summary>
        public const int MAX_USER_COUNT = 4;

        /// <summary>
        /// تعداد سطرهای هر بخش در حافظه
        /// </summary>
        public const int PLU_In_Sector = 5;

        /// <summary>
        /// تعداد کاراکتر تیتر پاورقی
        /// </summary>
        public const int HEDER_FOOTER_LENGTH = 32;

        /// <summary>
        /// وقفه زمانی پاسخها
        /// </summary>
        public const int WORKSTAION_TIMEOUT = 20;

        /// <summary>
        /// تعداد دفعاتی که باید برای دریافت هر بخش از حافظه به این تعداد تلاش کنیم بعد از این تعداد بخش هایی را که دریافت نشده اند اعلام می کنیم
        /// </summary>
        public const int ACCEPTABLE_DROP_COUNT = 3;

        /// <summary>
        /// شروع بسته اطلاعاتی که از طریق شبکه عرادخ شود
        /// </summary>
        public const string Start_Bytes = "@#@";

        /// <summary>
        /// پایان بسته اطلاعاتی که از طریق شبکه عرادخ شود
        /// </summary>
        public const string End_Bytes = "##";

        /// <summary>
        /// Process-wide setting with no default other than the enum's zero value, which is Kg.
        /// </summary>
        public static WeightUnit ActiveWeightUnit { get; set; }

        /// <summary>
        /// نام بخش
        /// </summary>
        public static string DllName 
        {
            get
            {
                // Reads the name of the assembly that contains this class, so it reports the
                // shared library, not the calling application.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            }
        }

        /// <summary>
        /// برگردان فایل dll
        /// </summary>
        public static string DllVersion 
        {
            get
            {
               return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Command bytes exchanged with the device. The values are not contiguous and some pairs
        /// differ by one, so each value must match what the device expects and must not be
        /// renumbered.
        /// </summary>
        public static class NetCommands
        {
            public const byte Net_Cmd_Update_PLU = 100;
            public const byte Net_Cmd_Update_PLU_Last = 116;
            public const byte Net_Cmd_Update_All_PLU = 101;
            public const byte Net_Cmd_Update_All_PLU_Last = 114;
            public const byte Net_Cmd_Online_Factor = 102;
            public const byte Net_Cmd_System_Setting = 103;
            public const byte Net_Cmd_Printer_Setting = 104;
            public const byte Net_Cmd_Update_User_List = 105;
            public const byte Net_Cmd_Get_PLU_List = 106;
            public const byte Net_Cmd_Get_PLU_List_Completed = 107;
            public const byte Net_Cmd_Get_Invoice_List  = 108;
            public const byte Net_Cmd_Update_Memory_Map = 109;
            public const byte Net_Cmd_Enable_Memory_Map = 110;
            public const byte Net_Cmd_No_New_Invoice = 58;
            public const byte Net_Cmd_Start_PLU_List = 55;
            public const byte Net_Cmd_Next_PLU_List = 56;
            public const byte Net_Cmd_Repeat_PLU_List = 57;
            public const byte Net_Cmd_Start_Factor = 60;
            public const byte Net_Cmd_Next_Factor = 61;
            public const byte Net_Cmd_Repeat_Factor = 62;
            public const byte Net_Cmd_Software_Version = 68;
            public const byte Net_Cmd_Daily_Report_Total = 67;
            public const byte Net_Cmd_Daily_Report_Start = 65;
            public const byte Net_Cmd_Daily_Report_Next = 69;
            public const byte Net_Cmd_Daily_Report = 70;
            public const byte Net_Cmd_Daily_Report_Completed = 71;
            public const byte Net_Cmd_Daily_Report_Z_Start = 66;
            public const byte Net_Cmd_Daily_Report_Z_Next = 72;
            public const byte Net_Cmd_Validate_Permission  = 73;
            public const byte Net_Cmd_Send_Message  = 74;
            public const byte Net_Cmd_Invoice_List_Completed  = 111;
            public const byte Net_Cmd_Message  = 112;
            public const byte Net_Cmd_Ping  = 113;
            public const byte Net_Cmd_Update_PLU_Completed  = 115;
            public const byte Net_Cmd_Invoice_Request  = 117;
            public const byte Net_Cmd_Update_Date_Time  = 118;
            public const byte Net_Cmd_Silent_Ping  = 50;
            public const byte Net_Cmd_Silent_Ping_OK  = 53;
            public const byte Net_Cmd_Data_Pack_OK  = 51;
            public const byte Net_Cmd_Data_Pack_Failed  = 52;
            public const byte Net_Reset_Invoice_No = 49;

        }

        
    }
}
