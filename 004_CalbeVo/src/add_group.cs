/*
 * A form that lists the scale groups and adds new ones. The grid is filled from radin_scale code 6
 * on load and after each save. Save sends the trimmed name as @group_nam under code 7, then clears
 * the box and reloads the list.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    public class add_group : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txt_group_nam;
        private System.Windows.Forms.Label label1;
        private Janus.Windows.GridEX.GridEX dg_group;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        public add_group()
        {
            InitializeComponent();
        }

        private void refresh_group()
        {
            dg_group.DataSource = main.radin_scale(6).Tables[0];
            // RetrieveStructure rebuilds the grid's columns from the new table's columns.
            dg_group.RetrieveStructure();
        }

        private void add_group_Load(object sender, EventArgs e)
        {
            refresh_group();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // A name made only of spaces counts as empty, and nothing is sent.
            if (txt_group_nam.Text.Trim() == "")
            {
                MessageBox.Show("لطفا نام گروه را وارد کنید");
                return;
            }
            main.radin_scale(7, "@group_nam", txt_group_nam.Text.Trim());
            txt_group_nam.Text = "";
            // Reloading shows the new group; the grid is not editable, so this form only adds
            // groups.
            refresh_group();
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
            Janus.Windows.GridEX.GridEXLayout dg_group_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.txt_group_nam = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dg_group = new Janus.Windows.GridEX.GridEX();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg_group)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_group_nam
            // 
            this.txt_group_nam.Location = new System.Drawing.Point(200, 12);
            this.txt_group_nam.Name = "txt_group_nam";
            this.txt_group_nam.Size = new System.Drawing.Size(180, 22);
            this.txt_group_nam.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(390, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "نام گروه";
            // 
            // dg_group
            // 
            this.dg_group.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            dg_group_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_group.DesignTimeLayout = dg_group_DesignTimeLayout;
            this.dg_group.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_group.GroupByBoxVisible = false;
            this.dg_group.Location = new System.Drawing.Point(12, 72);
            this.dg_group.Name = "dg_group";
            this.dg_group.Size = new System.Drawing.Size(436, 220);
            this.dg_group.TabIndex = 4;
            this.dg_group.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(293, 40);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "ذخیره";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(200, 40);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 25);
            this.button2.TabIndex = 3;
            this.button2.Text = "خروج";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // add_group
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 304);
            this.Controls.Add(this.dg_group);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_group_nam);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "add_group";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "گروهای ترازو";
            this.Load += new System.EventHandler(this.add_group_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg_group)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
