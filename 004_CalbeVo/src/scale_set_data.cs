/*
 * Shows the items of one scale group in a read-only grid. On load, the group combo is bound to the
 * first table of main.radin_scale(6), with "id" as value and "group_nam" as text, and starts with
 * nothing selected. Each group the user commits clears the grid, then refills it from
 * main.radin_scale(14) queried with that group's id and rebuilds the grid's columns.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CalbeVo
{
    public class scale_set_data : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cmb_group;
        private System.Windows.Forms.Label label1;
        private Janus.Windows.GridEX.GridEX dg_set;
        private System.Windows.Forms.Button button2;

        public scale_set_data()
        {
            InitializeComponent();
        }

        private void scale_set_data_Load(object sender, EventArgs e)
        {
            cmb_group.DataSource = main.radin_scale(6).Tables[0];
            cmb_group.ValueMember = "id";
            cmb_group.DisplayMember = "group_nam";
            // Setting the index in code does not raise SelectionChangeCommitted, so no items load
            // until the user picks a group.
            cmb_group.SelectedIndex = -1;
        }

        /// <summary>
        /// کالاهای گروه انتخاب شده (st 14)
        /// </summary>
        private void cmb_group_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Cleared first, so an empty selection or a result with no tables leaves an empty grid
            // and never the previous group's items.
            dg_set.DataSource = null;
            if (cmb_group.SelectedIndex == -1)
                return;
            // SelectedValue is the "id" column of the chosen row, converted to int for @group_id.
            DataSet item_ds = main.radin_scale(14, "@group_id", Convert.ToInt32(cmb_group.SelectedValue));
            if (item_ds.Tables.Count == 0)
                return;
            dg_set.DataSource = item_ds.Tables[0];
            // Needed on every rebind, because each group's table brings its own columns.
            dg_set.RetrieveStructure();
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
            Janus.Windows.GridEX.GridEXLayout dg_set_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.cmb_group = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dg_set = new Janus.Windows.GridEX.GridEX();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg_set)).BeginInit();
            this.SuspendLayout();
            // 
            // cmb_group
            // 
            this.cmb_group.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmb_group.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_group.Location = new System.Drawing.Point(439, 12);
            this.cmb_group.Name = "cmb_group";
            this.cmb_group.Size = new System.Drawing.Size(146, 22);
            this.cmb_group.TabIndex = 0;
            this.cmb_group.SelectionChangeCommitted += new System.EventHandler(this.cmb_group_SelectionChangeCommitted);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(600, 12);
            this.label1.Name = "label1";
            this.label1.Text = "گروه ترازو";
            // 
            // dg_set
            // 
            this.dg_set.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            this.dg_set.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            dg_set_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition /></RootTable></GridEXLayoutData>";
            this.dg_set.DesignTimeLayout = dg_set_DesignTimeLayout;
            this.dg_set.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
            this.dg_set.GroupByBoxVisible = false;
            this.dg_set.Location = new System.Drawing.Point(12, 40);
            this.dg_set.Name = "dg_set";
            this.dg_set.Size = new System.Drawing.Size(646, 236);
            this.dg_set.TabIndex = 1;
            this.dg_set.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(571, 289);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 25);
            this.button2.TabIndex = 2;
            this.button2.Text = "خروج";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // scale_set_data
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 334);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.dg_set);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_group);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "scale_set_data";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "لیست کالاهای ترازو";
            this.Load += new System.EventHandler(this.scale_set_data_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg_set)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
