namespace Selvaren.Model
{
    /// <summary>
    /// Device user account. Its name is truncated the same way as product names.
    /// </summary>
    public class netUser
    {
        string m_txtUserName;
        /// <summary>
        /// نام کاربری
        /// </summary>
        public string UserName
        {
            get { return m_txtUserName; }
            // Keeps at most 29 characters. A null value throws.
            set { if (value.Length >= Global.MAX_NAME_LENGTH)
                m_txtUserName = value.Substring(0, Global.MAX_NAME_LENGTH - 1);
            else
                    m_txtUserName = value;
            }
        }

        /// <summary>
        /// رمز عبور
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// دسترسی دستبندها برای کاربر
        /// </summary>
        public byte Role { get; set; }
    }
}
