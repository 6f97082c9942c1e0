namespace QuickStepControler
{
    partial class frmQuickSTEP
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQuickSTEP));
            this.lblStatus = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblJobsAtWork = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblNumJobs = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.timerJobs = new System.Windows.Forms.Timer(this.components);
            this.btnStop = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkModelVisible = new System.Windows.Forms.CheckBox();
            this.picBox = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(66, 230);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(118, 16);
            this.lblStatus.TabIndex = 18;
            this.lblStatus.Text = "auf Job warten...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(5, 230);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 16);
            this.label4.TabIndex = 17;
            this.label4.Text = "STATUS:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblJobsAtWork
            // 
            this.lblJobsAtWork.AutoSize = true;
            this.lblJobsAtWork.Location = new System.Drawing.Point(8, 315);
            this.lblJobsAtWork.Name = "lblJobsAtWork";
            this.lblJobsAtWork.Size = new System.Drawing.Size(11, 13);
            this.lblJobsAtWork.TabIndex = 16;
            this.lblJobsAtWork.Text = "-";
            this.lblJobsAtWork.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 290);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Job in Arbeit:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblNumJobs
            // 
            this.lblNumJobs.AutoSize = true;
            this.lblNumJobs.Location = new System.Drawing.Point(165, 258);
            this.lblNumJobs.Name = "lblNumJobs";
            this.lblNumJobs.Size = new System.Drawing.Size(13, 13);
            this.lblNumJobs.TabIndex = 14;
            this.lblNumJobs.Text = "0";
            this.lblNumJobs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 258);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(154, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Anzahl Jobs in Warteschlange:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timerJobs
            // 
            this.timerJobs.Interval = 5000;
            this.timerJobs.Tick += new System.EventHandler(this.timerJobs_Tick);
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.Location = new System.Drawing.Point(151, 342);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(96, 42);
            this.btnStop.TabIndex = 20;
            this.btnStop.Text = "STOP";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkModelVisible);
            this.groupBox1.Location = new System.Drawing.Point(5, 165);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(242, 52);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "CAD-Modus";
            // 
            // chkModelVisible
            // 
            this.chkModelVisible.AutoSize = true;
            this.chkModelVisible.Checked = global::QuickStepControler.Properties.Settings.Default.chkModelVisible;
            this.chkModelVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkModelVisible.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::QuickStepControler.Properties.Settings.Default, "chkModelVisible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkModelVisible.Location = new System.Drawing.Point(6, 20);
            this.chkModelVisible.Name = "chkModelVisible";
            this.chkModelVisible.Size = new System.Drawing.Size(178, 17);
            this.chkModelVisible.TabIndex = 0;
            this.chkModelVisible.Text = "Assembly sichtbar konfigurieren";
            this.chkModelVisible.UseVisualStyleBackColor = true;
            // 
            // picBox
            // 
            this.picBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picBox.Image = ((System.Drawing.Image)(resources.GetObject("picBox.Image")));
            this.picBox.InitialImage = null;
            this.picBox.Location = new System.Drawing.Point(5, 5);
            this.picBox.Name = "picBox";
            this.picBox.Size = new System.Drawing.Size(242, 150);
            this.picBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBox.TabIndex = 23;
            this.picBox.TabStop = false;
            // 
            // frmQuickSTEP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 389);
            this.Controls.Add(this.picBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblJobsAtWork);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblNumJobs);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmQuickSTEP";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Text = "QuickSTEP Controler V9.3 I2020";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmQuickSTEP_FormClosing);
            this.Load += new System.EventHandler(this.frmQuickSTEP_Load);
            this.Shown += new System.EventHandler(this.frmQuickSTEP_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblJobsAtWork;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblNumJobs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerJobs;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkModelVisible;
        private System.Windows.Forms.PictureBox picBox;
    }
}
