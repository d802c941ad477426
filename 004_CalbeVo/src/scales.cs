/*
 * Registers scales. On load, the group combo is bound to main.radin_scale(6), the first scale type
 * is selected and the grid is filled. Saving sends number, IP, group id and type to
 * main.radin_scale(16), then reloads the grid, so the list shows the new row.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    public class scales : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Selvaren.CMP.NumberTextBox txt_scale_no;
        private Selvaren.CMP.TextBoxIP txt_scale_ip;
        private System.Windows.Forms.ComboBox cmb_group;
        private System.Windows.Forms.ComboBox cmb_type;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private Janus.Windows.GridEX.GridEX dg_scales;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        public scales()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds the grid to a fresh main.radin_scale(15) table and rebuilds its columns; called
        /// on load and after each save.
        /// </summary>
        private void refresh_scales()
        {
            dg_scales.DataSource = main.radin_scale(15).Tables[0];
            dg_scales.RetrieveStructure();
        }

        private void scales_Load(object sender, EventArgs e)
        {
            cmb_group.DataSource = main.radin_scale(6).Tables[0];
            cmb_group.ValueMember = "id";
            cmb_group.DisplayMember = "group_nam";
            cmb_group.SelectedIndex = -1;
            // The type combo's index is sent as @scale_type, so the order of its items fixes the
            // stored codes.
            cmb_type.SelectedIndex = 0;
            refresh_scales();
        }

        /// <summary>
        /// نوع ترازو: 0 رادین، 1 MKII
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // An empty number, an IP the box rejects, or no group stops the save; the type combo
            // always has a selection from Load.
            if (txt_scale_no.Text == "" || !txt_scale_ip.IsValid || cmb_group.SelectedIndex == -1)
            {
                MessageBox.Show("لطفا شماره، آی پی و گروه ترازو را وارد کنید");
                return;
            }
            // Parameters go as alternating name and value arguments.
            main.radin_scale(16, "@scale_no", txt_scale_no.NumberValue, "@scale_ip", txt_scale_ip.Text,
                "@group_id", Convert.ToInt32(cmb_group.SelectedValue), "@scale_type", cmb_type.SelectedIndex);
            // Group and type are kept, so several scales of one group can be entered in a row.
            txt_scale_no.Text = "";
            txt_scale_ip.Text = "";
            refresh_scales();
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
            Janus.Windows.GridEX.GridEXLayout dg_scales_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.txt_scale_no = new Selvaren.CMP.NumberTextBox();
            this.txt_scale_ip = new Selvaren.CMP.TextBoxIP();
            this.cmb_group = new System.Windows.Forms.ComboBox();
            this.cmb_type = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dg_scales = new Janus.Windows.GridEX.GridEX();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg_scales)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_scale_no
            // 
            this.txt_scale_no.Location = new System.Drawing.Point(440, 12);
            this.txt_scale_no.Name = "txt_scale_no";
            this.txt_scale_no.Size = new System.Drawing.Size(120, 22);
            this.txt_scale_no.TabIndex = 0;
            // 
            // txt_scale_ip
            // 
            this.txt_scale_ip.Location = new System.Drawing.Point(440, 40);
            this.txt_scale_ip.Name = "txt_scale_ip";
            this.txt_scale_ip.Size = new System.Drawing.Size(120, 22);
            this.txt_scale_ip.TabIndex = 1;
            // 
            // cmb_group
            // 
            this.cmb_group.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_group.Location = new System.Drawing.Point(170, 12);
            this.cmb_group.Name = "cmb_group";
            this.cmb_group.Size = new System.Drawing.Size(146, 22);
            this.cmb_group.TabIndex = 2;
            // 
            // cmb_type
            // 
            this.cmb_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_type.Items.AddRange(new object[] {
            "رادین",
            "MKII"});
            this.cmb_type.Location = new System.Drawing.Point(170, 40);
            this.cmb_type.Name = "cmb_type";
            this.cmb_type.Size = new System.Drawing.Size(146, 22);
            this.cmb_type.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(570, 15);
            this.label1.Name = "label1";
            this.label1.Text = "شماره ترازو";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(570, 43);
            this.label2.Name = "label2";
            this.label2.Text = "آی پی ترازو";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(330, 15);
            this.label3.Name = "label3";
            this.label3.Text = "گروه ترازو";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(330, 43);
            this.label4.Name = "label4";
            this.label4.Text = "نوع ترازو";
            // 
            // dg_scales
            // 
            this.dg_scales.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            dg_scales_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_scales.DesignTimeLayout = dg_scales_DesignTimeLayout;
            this.dg_scales.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_scales.GroupByBoxVisible = false;
            this.dg_scales.Location = new System.Drawing.Point(12, 100);
            this.dg_scales.Name = "dg_scales";
            this.dg_scales.Size = new System.Drawing.Size(626, 220);
            this.dg_scales.TabIndex = 6;
            this.dg_scales.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(551, 70);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 25);
            this.button1.TabIndex = 4;
            this.button1.Text = "ذخیره";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(458, 70);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 25);
            this.button2.TabIndex = 5;
            this.button2.Text = "خروج";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // scales
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 332);
            this.Controls.Add(this.dg_scales);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_type);
            this.Controls.Add(this.cmb_group);
            this.Controls.Add(this.txt_scale_ip);
            this.Controls.Add(this.txt_scale_no);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "scales";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "ترازوها";
            this.Load += new System.EventHandler(this.scales_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg_scales)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
