namespace Selvaren.Model
{
    public class netPLU
    {
        private static netPLU _empty;
        private static netPLU _blank;

        public string name
        {
            get { return m_strName; }
            set 
            { 
                // Names are cut to MAX_NAME_LENGTH - 1 characters, so the longest stored name is
                // 29 characters. A null value throws here.
                if(value.Length>=Global.MAX_NAME_LENGTH)
                    m_strName = value.Substring(0, Global.MAX_NAME_LENGTH - 1);
                else
                    m_strName = value;
            }
        }
        /// <summary>
        /// شماره خانه حافظه از 1 الی ده هزار که با کلید های میانبر در دستگاه هماهنگی دارد.
        /// </summary>
        public int memory
        {
            // memory is one-based and plu_index is zero-based: memory 1 maps to plu_index 0.
            get {return plu_index + 1; }
            set { plu_index = value - 1; }
        }

        public int plu_index{get;set;}

        /// <summary>
        /// کد کالا
        /// </summary>
        public int prod_id { get; set; }

        /// <summary>
        /// قیمت تک
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// تخفیف تک
        /// </summary>
        public int discount { get; set; }

        /// <summary>
        /// بارکدهای کالا
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// واحد کالا {وزن ، تعداد ، سیستم}
        /// </summary>
        public byte unit { get; set; }

        /// <summary>
        /// صفت کالا {بلان، خالی، عادی}
        /// </summary>
        public byte attrib { get; set; }

        /// <summary>
        /// مالیات
        /// </summary>
        public byte tax { get; set; }

        /// <summary>
        /// قیمت شناور {بلی ، خیر}
        /// </summary>
        public bool change_price { get; set; }

        /// <summary>
        /// مجموع قیمت
        /// </summary>
        public int total_price { get; set; }

        /// <summary>
        /// مجموع تعداد و یا وزن
        /// </summary>
        public int total_quantity { get; set; }

        /// <summary>
        /// مجموع تخفیفها
        /// </summary>
        public int total_discount { get; set; }

        public int purchase_price { get; set; }
        public int stock { get; set; }
        public int point_order { get; set; }
        public byte reserve { get; set; }


        string m_strName = "";

        /// <summary>
        /// Each call builds a new object and also overwrites the shared static field. Attribute 69
        /// is 'E' and unit 32 is ' ', matching ConstDefines.Attib.Empty and Unit.None.
        /// </summary>
        public static netPLU EmptyPLU()
        {
            _empty = new netPLU()
            {
                attrib = 69,
                barcode = string.Empty,
                name = string.Empty,
                plu_index = 0,
                price = 0,
                unit = 32,
                change_price = false,
                discount = 0,
                tax = 0,
                reserve = 0
            };
            return _empty;

        }
        /// <summary>
        /// Attribute 66 is 'B' and unit 65 is 'A'. hot_key is stored as plu_index unchanged, so it
        /// is zero-based and not passed through memory.
        /// </summary>
        public static netPLU BlankPLU(int hot_key)
        {
            netPLU PLUBlank = new netPLU()
            {
                attrib = 66,
                barcode = string.Empty,
                name = string.Empty,
                plu_index = hot_key,
                price = 0,
                unit = 65,
                change_price = false,
                discount = 0,
                tax = 0,
                reserve = 0

            };
            return PLUBlank;

        }


    }
}
