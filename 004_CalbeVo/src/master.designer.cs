namespace CalbeVo
{
    partial class master
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.تعریفترازوToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.لیستToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.گروهاToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.تنظیماتToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.تعریفکالاToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.تنظیماطلاعاتترازوToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.لیستToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ارسالاطلاعاتToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.گزارشکالاToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.تغییررمزکاربرToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.خروجToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer_auto_scale = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.تعریفترازوToolStripMenuItem,
            this.تنظیماطلاعاتترازوToolStripMenuItem,
            this.گزارشکالاToolStripMenuItem,
            this.تغییررمزکاربرToolStripMenuItem,
            this.خروجToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // تعریفترازوToolStripMenuItem
            // 
            this.تعریفترازوToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.لیستToolStripMenuItem,
            this.گروهاToolStripMenuItem,
            this.تنظیماتToolStripMenuItem,
            this.تعریفکالاToolStripMenuItem1});
            this.تعریفترازوToolStripMenuItem.Name = "تعریفترازوToolStripMenuItem";
            this.تعریفترازوToolStripMenuItem.Size = new System.Drawing.Size(69, 20);
            this.تعریفترازوToolStripMenuItem.Text = "تعریف ترازو";
            this.تعریفترازوToolStripMenuItem.Click += new System.EventHandler(this.تعریفترازوToolStripMenuItem_Click);
            // 
            // لیستToolStripMenuItem
            // 
            this.لیستToolStripMenuItem.Name = "لیستToolStripMenuItem";
            this.لیستToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.لیستToolStripMenuItem.Text = "ترازوها";
            this.لیستToolStripMenuItem.Click += new System.EventHandler(this.لیستToolStripMenuItem_Click);
            // 
            // گروهاToolStripMenuItem
            // 
            this.گروهاToolStripMenuItem.Name = "گروهاToolStripMenuItem";
            this.گروهاToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.گروهاToolStripMenuItem.Text = "گروهای ترازو";
            this.گروهاToolStripMenuItem.Click += new System.EventHandler(this.گروهاToolStripMenuItem_Click);
            // 
            // تنظیماتToolStripMenuItem
            // 
            this.تنظیماتToolStripMenuItem.Name = "تنظیماتToolStripMenuItem";
            this.تنظیماتToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.تنظیماتToolStripMenuItem.Text = "تنظیمات";
            this.تنظیماتToolStripMenuItem.Visible = false;
            this.تنظیماتToolStripMenuItem.Click += new System.EventHandler(this.تنظیماتToolStripMenuItem_Click);
            // 
            // تعریفکالاToolStripMenuItem1
            // 
            this.تعریفکالاToolStripMenuItem1.Name = "تعریفکالاToolStripMenuItem1";
            this.تعریفکالاToolStripMenuItem1.Size = new System.Drawing.Size(133, 22);
            this.تعریفکالاToolStripMenuItem1.Text = "تعریف کالا";
            this.تعریفکالاToolStripMenuItem1.Click += new System.EventHandler(this.تعریفکالاToolStripMenuItem1_Click);
            // 
            // تنظیماطلاعاتترازوToolStripMenuItem
            // 
            this.تنظیماطلاعاتترازوToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.لیستToolStripMenuItem1,
            this.ارسالاطلاعاتToolStripMenuItem});
            this.تنظیماطلاعاتترازوToolStripMenuItem.Name = "تنظیماطلاعاتترازوToolStripMenuItem";
            this.تنظیماطلاعاتترازوToolStripMenuItem.Size = new System.Drawing.Size(109, 20);
            this.تنظیماطلاعاتترازوToolStripMenuItem.Text = "تنظیم اطلاعات ترازو";
            // 
            // لیستToolStripMenuItem1
            // 
            this.لیستToolStripMenuItem1.Name = "لیستToolStripMenuItem1";
            this.لیستToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.لیستToolStripMenuItem1.Text = "لیست";
            this.لیستToolStripMenuItem1.Click += new System.EventHandler(this.لیستToolStripMenuItem1_Click);
            // 
            // ارسالاطلاعاتToolStripMenuItem
            // 
            this.ارسالاطلاعاتToolStripMenuItem.Name = "ارسالاطلاعاتToolStripMenuItem";
            this.ارسالاطلاعاتToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.ارسالاطلاعاتToolStripMenuItem.Text = "ارسال اطلاعات";
            this.ارسالاطلاعاتToolStripMenuItem.Click += new System.EventHandler(this.ارسالاطلاعاتToolStripMenuItem_Click);
            // 
            // گزارشکالاToolStripMenuItem
            // 
            this.گزارشکالاToolStripMenuItem.Name = "گزارشکالاToolStripMenuItem";
            this.گزارشکالاToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
            this.گزارشکالاToolStripMenuItem.Text = "گزارش کالا";
            this.گزارشکالاToolStripMenuItem.Click += new System.EventHandler(this.گزارشکالاToolStripMenuItem_Click);
            // 
            // تغییررمزکاربرToolStripMenuItem
            // 
            this.تغییررمزکاربرToolStripMenuItem.Name = "تغییررمزکاربرToolStripMenuItem";
            this.تغییررمزکاربرToolStripMenuItem.Size = new System.Drawing.Size(82, 20);
            this.تغییررمزکاربرToolStripMenuItem.Text = "تغییر رمز کاربر";
            this.تغییررمزکاربرToolStripMenuItem.Visible = false;
            this.تغییررمزکاربرToolStripMenuItem.Click += new System.EventHandler(this.تغییررمزکاربرToolStripMenuItem_Click);
            // 
            // خروجToolStripMenuItem
            // 
            this.خروجToolStripMenuItem.Name = "خروجToolStripMenuItem";
            this.خروجToolStripMenuItem.Size = new System.Drawing.Size(43, 20);
            this.خروجToolStripMenuItem.Text = "خروج";
            this.خروجToolStripMenuItem.Click += new System.EventHandler(this.خروجToolStripMenuItem_Click_1);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 540);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(784, 22);
            this.statusStrip1.TabIndex = 48;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 60000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timer_auto_scale
            // 
            this.timer_auto_scale.Enabled = true;
            this.timer_auto_scale.Interval = 3000;
            this.timer_auto_scale.Tick += new System.EventHandler(this.timer_auto_scale_Tick);
            // 
            // master
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "master";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "کنترل ترازو";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.master_FormClosing);
            this.Load += new System.EventHandler(this.master_Load);
            this.Shown += new System.EventHandler(this.master_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem تعریفترازوToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem لیستToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem گروهاToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem تنظیماطلاعاتترازوToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem لیستToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem ارسالاطلاعاتToolStripMenuItem;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem گزارشکالاToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem تنظیماتToolStripMenuItem;
        public System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer_auto_scale;
        private System.Windows.Forms.ToolStripMenuItem تعریفکالاToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem خروجToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem تغییررمزکاربرToolStripMenuItem;
    }
}
