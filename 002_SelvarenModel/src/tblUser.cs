/*
 * Defines a DataTable with UserName, Password and Role columns and converts its rows into netUser
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Selvaren.Model
{
    public class tblUser : DataTable
    {
        public tblUser()
        {
            Columns.Add("UserName", typeof(string));
            Columns.Add("Password", typeof(string));
            Columns.Add("Role", typeof(byte));
        }

        public IList<netUser> GetList()
        {
            // Returns null, not an empty list, when the table has no rows, so callers must check
            // for null.
            if (this.Rows.Count == 0) return null;
            IList<netUser> users = new List<netUser>();
            foreach (DataRow dRow in Rows)
            {
                // The UserName setter cuts names of 30 or more characters down to 29.
                // Convert.ToByte throws if a Role cell holds DBNull or a value above 255.
                users.Add(new netUser()
                {
                    UserName = dRow["UserName"].ToString(),
                    Password = dRow["Password"].ToString(),
                    Role = Convert.ToByte(dRow["Role"])
                });
            }
            return users;
        }
    }
}
