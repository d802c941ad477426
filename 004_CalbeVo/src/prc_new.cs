/*
 * Defines a product. On load the group box is filled from radin_scale code 6, with id as value and
 * group_nam as text, and nothing selected; the unit box starts at its first entry. Save requires a
 * name, a direct key and a group, sends all six fields under code 17, shows the saved name and
 * clears the text boxes.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    public class prc_new : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txt_name;
        private System.Windows.Forms.TextBox txt_barcod;
        private Selvaren.CMP.NumberTextBox txt_Directkey;
        private Selvaren.CMP.NumberTextBox txt_price;
        private System.Windows.Forms.ComboBox cmb_utype;
        private System.Windows.Forms.ComboBox cmb_group;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        public prc_new()
        {
            InitializeComponent();
        }

        private void prc_new_Load(object sender, EventArgs e)
        {
            cmb_group.DataSource = main.radin_scale(6).Tables[0];
            cmb_group.ValueMember = "id";
            cmb_group.DisplayMember = "group_nam";
            // The -1 makes the user pick a group, because the save check rejects -1.
            cmb_group.SelectedIndex = -1;
            cmb_utype.SelectedIndex = 0;
        }

        /// <summary>
        /// نوع واحد: 0 وزنی، 1 تعدادی
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Barcode and price may be left blank; only these three are required.
            if (txt_name.Text.Trim() == "" || txt_Directkey.Text == "" || cmb_group.SelectedIndex == -1)
            {
                MessageBox.Show("لطفا نام، کلید مستقیم و گروه کالا را وارد کنید");
                return;
            }
            // @utype is the list index, so the order of cmb_utype's items fixes the stored code:
            // the first entry gives 0 and the second gives 1. SelectedValue is the row's id
            // because ValueMember is id.
            main.radin_scale(17, "@name", txt_name.Text.Trim(), "@barcod", txt_barcod.Text.Trim(), "@Directkey", txt_Directkey.NumberValue,
                "@price", txt_price.NumberValue, "@utype", cmb_utype.SelectedIndex, "@group_id", Convert.ToInt32(cmb_group.SelectedValue));
            lblStatus.Text = "کالا ثبت شد: " + txt_name.Text.Trim();
            // Group and unit are not reset, so the next product keeps them.
            txt_name.Text = txt_barcod.Text = txt_Directkey.Text = txt_price.Text = "";
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txt_name = new System.Windows.Forms.TextBox();
            this.txt_barcod = new System.Windows.Forms.TextBox();
            this.txt_Directkey = new Selvaren.CMP.NumberTextBox();
            this.txt_price = new Selvaren.CMP.NumberTextBox();
            this.cmb_utype = new System.Windows.Forms.ComboBox();
            this.cmb_group = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txt_name
            // 
            this.txt_name.Location = new System.Drawing.Point(100, 12);
            this.txt_name.Name = "txt_name";
            this.txt_name.Size = new System.Drawing.Size(200, 22);
            this.txt_name.TabIndex = 0;
            // 
            // txt_barcod
            // 
            this.txt_barcod.Location = new System.Drawing.Point(100, 40);
            this.txt_barcod.Name = "txt_barcod";
            this.txt_barcod.Size = new System.Drawing.Size(200, 22);
            this.txt_barcod.TabIndex = 1;
            // 
            // txt_Directkey
            // 
            this.txt_Directkey.Location = new System.Drawing.Point(100, 68);
            this.txt_Directkey.Name = "txt_Directkey";
            this.txt_Directkey.Size = new System.Drawing.Size(200, 22);
            this.txt_Directkey.TabIndex = 2;
            // 
            // txt_price
            // 
            this.txt_price.Location = new System.Drawing.Point(100, 96);
            this.txt_price.Name = "txt_price";
            this.txt_price.Size = new System.Drawing.Size(200, 22);
            this.txt_price.TabIndex = 3;
            // 
            // cmb_utype
            // 
            this.cmb_utype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_utype.Items.AddRange(new object[] {
            "وزنی",
            "تعدادی"});
            this.cmb_utype.Location = new System.Drawing.Point(100, 124);
            this.cmb_utype.Name = "cmb_utype";
            this.cmb_utype.Size = new System.Drawing.Size(200, 22);
            this.cmb_utype.TabIndex = 4;
            // 
            // cmb_group
            // 
            this.cmb_group.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_group.Location = new System.Drawing.Point(100, 152);
            this.cmb_group.Name = "cmb_group";
            this.cmb_group.Size = new System.Drawing.Size(200, 22);
            this.cmb_group.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(310, 15);
            this.label1.Name = "label1";
            this.label1.Text = "نام کالا";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(310, 43);
            this.label2.Name = "label2";
            this.label2.Text = "بارکد";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(310, 71);
            this.label3.Name = "label3";
            this.label3.Text = "کلید مستقیم";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(310, 99);
            this.label4.Name = "label4";
            this.label4.Text = "قیمت";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(310, 127);
            this.label5.Name = "label5";
            this.label5.Text = "نوع واحد";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(310, 155);
            this.label6.Name = "label6";
            this.label6.Text = "گروه ترازو";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 220);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Text = "";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(213, 185);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 25);
            this.button1.TabIndex = 6;
            this.button1.Text = "ذخیره";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(120, 185);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 25);
            this.button2.TabIndex = 7;
            this.button2.Text = "خروج";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // prc_new
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 245);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_group);
            this.Controls.Add(this.cmb_utype);
            this.Controls.Add(this.txt_price);
            this.Controls.Add(this.txt_Directkey);
            this.Controls.Add(this.txt_barcod);
            this.Controls.Add(this.txt_name);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "prc_new";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "تعریف کالا";
            this.Load += new System.EventHandler(this.prc_new_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
