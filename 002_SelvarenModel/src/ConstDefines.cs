/*
 * Groups the byte codes used across the model into nested static classes: product attributes, font
 * sizes, currency, invoice-number reset mode, units, user roles and invoice types. The attribute
 * and unit codes are ASCII character values, so they can be compared directly with a single
 * character read from device text.
 */
namespace Selvaren.Model
{
    public static class ConstDefines
    {
        /// <summary>
        /// کد مشخصات کدهای کالا
        /// </summary>
        public static class Attib
        {
            /// <summary>
            /// عادی
            /// </summary>
            public const byte Normal = (byte)'N';

            /// <summary>
            /// خالی
            /// </summary>
            public const byte Blank = (byte)'B';

            /// <summary>
            /// بلان
            /// </summary>
            public const byte Empty = (byte)'E';

            /// <summary>
            /// تعریف نشده
            /// </summary>
            public const byte None = (byte)' ';
        }

        /// <summary>
        /// نوع فونت
        /// </summary>
        public static class FontSize
        {

            public const byte Normal = 0;
            public const byte Large = 1;
        }

        /// <summary>
        /// واحد پولی
        /// </summary>
        public static class CurrencyType
        {
            public const byte Toman = (byte)3;
            public const byte Rial = (byte)4;
        }

        public static class ResetInvoiceNumber
        {
            public const byte Manual = (byte)0;
            public const byte Auto = (byte)1;
        }

        /// <summary>
        /// نوع واحد مورد استفاده در کالا
        /// </summary>
        public static class Unit
        {
            /// <summary>
            /// Unit codes are ASCII letters; netReceiptDetail compares the first character of its
            /// unit text with 'W' and, on a match, divides the line total and discount by 1000.
            /// </summary>
            public const byte Weight = (byte)'W';
            public const byte Quantity = (byte)'Q';
            public const byte Auto = (byte)'A';
            public const byte None = (byte)' ';
        }

        public static class UserRole
        {
            /// <summary>
            /// Unlike the other codes, these are static fields, not const, so they cannot be used
            /// as switch case labels.
            /// </summary>
            public static byte NormalUser=0;
            public static byte AdminUser=2;
        }


        public static class InvoiceType
        {
            /// <summary>
            /// netReceiptHeader.Create subtracts '0' from the first character of the invoice type
            /// text, so "0" yields Sale and "1" yields Reject.
            /// </summary>
            public const byte Sale = (byte)0;
            public const byte Reject = (byte)1;
        }
    }
}
