/*
 * Shows one workstation's state on a small bordered panel. Assigning the Workstation property
 * subscribes to its status and invoice events. Each handler first moves itself onto the control's
 * UI thread, then writes the labels. IsSelected only recolours the background. CommandResult
 * writes formatted text to the command label and keeps it in cmdStatus, and Dispose unsubscribes
 * from the workstation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selvaren.Net;
using Selvaren.Model;

namespace Selvaren.CMP
{
    public class ucWorkstation : UserControl
    {
        new public delegate void IsSelectedChangedDelegate();

        /// <summary>
        /// Has the same signature as _workstation_WorkstationStatusChanged, so that handler can be
        /// passed to Invoke and run again on the UI thread.
        /// </summary>
        public delegate void WorkstationStatusChangedDelegate(Workstation ws, WorkstationStatus status);
        private bool _selected;
        /// <summary>
        /// Holds the last formatted CommandResult text and starts empty; bgWorker_DoWork copies it
        /// back into lblCommand.
        /// </summary>
        private string cmdStatus = "";

        private System.ComponentModel.IContainer components = null;
        private Label lblMac;
        private Label lblStatus;
        private Label lblCommand;
        private Label lblLastReceipt;
        private Label lblInvoiceCount;

        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                // Only the colour changes and no event is raised, so setting the same value twice
                // just repaints the same colour.
                if (_selected)
                {
                    this.BackColor = Color.Gold;
                }
                else
                {
                    this.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Matches _workstation_InvoiceReceived so the handler can re-dispatch itself through
        /// Invoke with all four arguments.
        /// </summary>
        public delegate void OnInvoiceReceived(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> receiptDetail, int lastReceiptNo);

        private Workstation _workstation;

        private BackgroundWorker bgWorker = new BackgroundWorker();

        public ucWorkstation()
        {            
            InitializeComponent();
        }

        public string CommandResult
        {
            set
            {
                // The chained assignment stores the formatted text in cmdStatus and shows the same
                // string in lblCommand.
                this.lblCommand.Text  = this.cmdStatus = string.Format("命令执行结果：{0}", value);
            }
        }
        
        public Workstation Workstation
        {
            get
            {
                return _workstation;
            }
            set
            {
                // A null assignment is ignored and the previous workstation stays. The handlers
                // move from the previous workstation to the new one.
                if (value != null)
                {
                    if (_workstation != null)
                    {
                        _workstation.WorkstationStatusChanged -= _workstation_WorkstationStatusChanged;
                        _workstation.InvoiceReceived -= _workstation_InvoiceReceived;
                    }
                    _workstation = value;
                    _workstation.WorkstationStatusChanged += new Workstation.WorkstationStatusChangedDelegate(_workstation_WorkstationStatusChanged);

                    _workstation.InvoiceReceived +=new Workstation.InvoiceReceivedDelegate(_workstation_InvoiceReceived);
                    // FullAddress is read once at assignment, so lblMac does not follow later
                    // changes to the address.
                    this.lblMac.Text = string.Format("本机MAC地址：{0}", _workstation.FullAddress);
                }
            }
        }

        void _workstation_InvoiceReceived(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> receiptDetail, int lastReceiptNo)
        {
            // The event may arrive on a non-UI thread. Invoke runs this method again on the
            // control's thread and blocks until it finishes. The return keeps the labels from
            // being written on the calling thread.
            if (this.InvokeRequired)
            {
                this.lblLastReceipt.Invoke(new OnInvoiceReceived(_workstation_InvoiceReceived), ws, header, receiptDetail, lastReceiptNo);
                return;
                
            }

            // Only the short time of Receipt_time is shown, formatted by the current culture, and
            // the date is dropped.
            this.lblLastReceipt.Text = string.Format("最新账单：{0} — {1}", header.Serial_no, header.Receipt_time.ToShortTimeString());
            this.lblInvoiceCount.Text = string.Format("最近账单数量：{0}", lastReceiptNo);
            
            
        }


        void _workstation_WorkstationStatusChanged(Workstation ws, WorkstationStatus status)
        {
            if (this.InvokeRequired)
            {
                this.lblMac.Invoke(new WorkstationStatusChangedDelegate(_workstation_WorkstationStatusChanged), ws, status);
                return;
            }

            // The text comes from _workstation.WorkstationStatus, not from the status argument, so
            // it shows the workstation's value at the moment the handler runs.
            this.lblStatus.Text = "与服务器通信状态: " +_workstation.WorkstationStatus.ToString();
        }

        private void ucWorkstation_Load(object sender, EventArgs e)
        {
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null Result leaves lblStatus as it was.
            if (e.Result !=null)
                this.lblStatus.Text = e.Result.ToString();
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = "与服务器通信状态: " + _workstation.WorkstationStatus.ToString();

            this.lblCommand.Text = cmdStatus;


            e.Result = true;
                
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A workstation that outlives the control raises no more events into it.
            if (disposing && _workstation != null)
            {
                _workstation.WorkstationStatusChanged -= _workstation_WorkstationStatusChanged;
                _workstation.InvoiceReceived -= _workstation_InvoiceReceived;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each label sits 13 pixels below the previous one, starting at y = 5, and AutoSize lets
        /// its width follow its text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMac = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCommand = new System.Windows.Forms.Label();
            this.lblLastReceipt = new System.Windows.Forms.Label();
            this.lblInvoiceCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMac
            // 
            this.lblMac.AutoSize = true;
            this.lblMac.Location = new System.Drawing.Point(3, 5);
            this.lblMac.Margin = new System.Windows.Forms.Padding(0);
            this.lblMac.Name = "lblMac";
            this.lblMac.Size = new System.Drawing.Size(48, 13);
            this.lblMac.TabIndex = 0;
            this.lblMac.Text = "本机MAC地址：";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(3, 18);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(10, 13);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "-";
            // 
            // lblCommand
            // 
            this.lblCommand.AutoSize = true;
            this.lblCommand.Location = new System.Drawing.Point(3, 31);
            this.lblCommand.Margin = new System.Windows.Forms.Padding(0);
            this.lblCommand.Name = "lblCommand";
            this.lblCommand.Size = new System.Drawing.Size(10, 13);
            this.lblCommand.TabIndex = 2;
            this.lblCommand.Text = "-";
            // 
            // lblLastReceipt
            // 
            this.lblLastReceipt.AutoSize = true;
            this.lblLastReceipt.Location = new System.Drawing.Point(3, 44);
            this.lblLastReceipt.Margin = new System.Windows.Forms.Padding(0);
            this.lblLastReceipt.Name = "lblLastReceipt";
            this.lblLastReceipt.Size = new System.Drawing.Size(10, 13);
            this.lblLastReceipt.TabIndex = 3;
            this.lblLastReceipt.Text = "-";
            // 
            // lblInvoiceCount
            // 
            this.lblInvoiceCount.AutoSize = true;
            this.lblInvoiceCount.Location = new System.Drawing.Point(3, 57);
            this.lblInvoiceCount.Margin = new System.Windows.Forms.Padding(0);
            this.lblInvoiceCount.Name = "lblInvoiceCount";
            this.lblInvoiceCount.Size = new System.Drawing.Size(10, 13);
            this.lblInvoiceCount.TabIndex = 4;
            this.lblInvoiceCount.Text = "-";
            // 
            // ucWorkstation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblInvoiceCount);
            this.Controls.Add(this.lblLastReceipt);
            this.Controls.Add(this.lblCommand);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblMac);
            this.Name = "ucWorkstation";
            this.Padding = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.Size = new System.Drawing.Size(323, 95);
            this.Load += new System.EventHandler(this.ucWorkstation_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
