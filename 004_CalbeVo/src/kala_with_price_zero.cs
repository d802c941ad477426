/*
 * Shows a message given by the caller above a read-only grid of the caller's rows, with one button
 * that closes the form. It reads no data itself and centres on its parent.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    /// <summary>
    /// کالاهایی که ارسال اطلاعات به ترازو را متوقف می کنند، با پیام آن
    /// </summary>
    public class kala_with_price_zero : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_message;
        private Janus.Windows.GridEX.GridEX dg_kala;
        private System.Windows.Forms.Button button1;

        public kala_with_price_zero(DataTable rows, string message)
        {
            InitializeComponent();
            lbl_message.Text = message;
            // The grid shows this table as given, with columns taken from its own columns by
            // RetrieveStructure.
            dg_kala.DataSource = rows;
            dg_kala.RetrieveStructure();
        }

        private void button1_Click(object sender, EventArgs e)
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
            Janus.Windows.GridEX.GridEXLayout dg_kala_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.lbl_message = new System.Windows.Forms.Label();
            this.dg_kala = new Janus.Windows.GridEX.GridEX();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg_kala)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_message
            // 
            this.lbl_message.Location = new System.Drawing.Point(12, 9);
            this.lbl_message.Name = "lbl_message";
            this.lbl_message.Size = new System.Drawing.Size(526, 22);
            this.lbl_message.TabIndex = 0;
            // 
            // dg_kala
            // 
            this.dg_kala.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            dg_kala_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_kala.DesignTimeLayout = dg_kala_DesignTimeLayout;
            this.dg_kala.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_kala.GroupByBoxVisible = false;
            this.dg_kala.Location = new System.Drawing.Point(12, 34);
            this.dg_kala.Name = "dg_kala";
            this.dg_kala.Size = new System.Drawing.Size(526, 200);
            this.dg_kala.TabIndex = 1;
            this.dg_kala.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(451, 242);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "تایید";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // kala_with_price_zero
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 277);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dg_kala);
            this.Controls.Add(this.lbl_message);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "kala_with_price_zero";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "کالاها";
            ((System.ComponentModel.ISupportInitialize)(this.dg_kala)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
