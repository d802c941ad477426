/*
 * A read-only grid form that, on load, shows the table radin_scale returns for code 18, with
 * columns built from that table.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    public class kala_list : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Janus.Windows.GridEX.GridEX dg_kala;

        public kala_list()
        {
            InitializeComponent();
        }

        private void kala_list_Load(object sender, EventArgs e)
        {
            // The list is read once on load and does not refresh while the form is open.
            dg_kala.DataSource = main.radin_scale(18).Tables[0];
            dg_kala.RetrieveStructure();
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
            this.dg_kala = new Janus.Windows.GridEX.GridEX();
            ((System.ComponentModel.ISupportInitialize)(this.dg_kala)).BeginInit();
            this.SuspendLayout();
            // 
            // dg_kala
            // 
            this.dg_kala.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            dg_kala_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_kala.DesignTimeLayout = dg_kala_DesignTimeLayout;
            this.dg_kala.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dg_kala.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_kala.GroupByBoxVisible = false;
            this.dg_kala.Name = "dg_kala";
            this.dg_kala.TabIndex = 0;
            this.dg_kala.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            // 
            // kala_list
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 334);
            this.Controls.Add(this.dg_kala);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "kala_list";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "گزارش کالا";
            this.Load += new System.EventHandler(this.kala_list_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg_kala)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
