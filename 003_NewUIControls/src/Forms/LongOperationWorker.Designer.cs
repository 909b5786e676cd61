namespace NewUIControls.Forms
{
	partial class LongOperationWorker
	{
		/// <summary>
		/// Designer variables
		/// </summary>
		
		
		private System.Windows.Forms.ProgressBar pbTotal;
		private AdvancedLabel lblTProgress;
		private System.Windows.Forms.ProgressBar pbCurrent;
		private AdvancedLabel lblCurrentTaskPercent;
		private AdvancedLabel lblTotalTaskPercent;
		private AdvancedLabel lblProgress;
		private AdvancedLabel lblCurrentProgress;
		private AdvancedLabel lblTotalProgress;
		private AdvancedButton btnAbort;
		private AdvancedLabel lbAttentionMessage;
		
		/// <summary>
		/// Designer method - Do not modify the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.pbTotal = new System.Windows.Forms.ProgressBar();
			this.pbCurrent = new System.Windows.Forms.ProgressBar();
			this.lblTProgress = new AdvancedLabel();
			this.lblTotalTaskPercent = new AdvancedLabel();
			this.lblCurrentTaskPercent = new AdvancedLabel();
			this.lblProgress = new AdvancedLabel();
			this.lblTotalProgress = new AdvancedLabel();
			this.lblCurrentProgress = new AdvancedLabel();
			this.btnAbort = new AdvancedButton();
			this.lbAttentionMessage = new AdvancedLabel();
			((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).BeginInit();
			this.ContentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnAbort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// ContentPanel
			// 
			this.ContentPanel.Controls.Add(this.lbAttentionMessage);
			this.ContentPanel.Controls.Add(this.btnAbort);
			this.ContentPanel.Controls.Add(this.lblCurrentTaskPercent);
			this.ContentPanel.Controls.Add(this.lblTotalTaskPercent);
			this.ContentPanel.Controls.Add(this.lblProgress);
			this.ContentPanel.Controls.Add(this.lblCurrentProgress);
			this.ContentPanel.Controls.Add(this.lblTotalProgress);
			this.ContentPanel.Controls.Add(this.lblTProgress);
			this.ContentPanel.Controls.Add(this.pbCurrent);
			this.ContentPanel.Controls.Add(this.pbTotal);
			this.ContentPanel.Location = new System.Drawing.Point(1, 24);
			this.ContentPanel.Size = new System.Drawing.Size(518, 141);
			// 
			// statusBarArea
			// 
			this.statusBarArea.Size = new System.Drawing.Size(520, 1);
			// 
			// advancedFormHeader
			// 
			this.advancedFormHeader.Size = new System.Drawing.Size(520, 24);
			// 
			// pbTotal
			// 
			this.pbTotal.Location = new System.Drawing.Point(22, 35);
			this.pbTotal.Name = "pbTotal";
			this.pbTotal.Size = new System.Drawing.Size(445, 23);
			this.pbTotal.TabIndex = 0;
			// 
			// pbCurrent
			// 
			this.pbCurrent.Location = new System.Drawing.Point(22, 80);
			this.pbCurrent.Name = "pbCurrent";
			this.pbCurrent.Size = new System.Drawing.Size(445, 23);
			this.pbCurrent.TabIndex = 0;
			// 
			// lblTProgress
			// 
			this.lblTProgress.AutoSize = true;
			this.lblTProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblTProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTProgress.FontSizeOffset = 0F;
			this.lblTProgress.ForeColor = System.Drawing.Color.Black;
			this.lblTProgress.Location = new System.Drawing.Point(24, 18);
			this.lblTProgress.Name = "lblTProgress";
			this.lblTProgress.Size = new System.Drawing.Size(77, 13);
			this.lblTProgress.TabIndex = 1;
			this.lblTProgress.Text = "Total progress:";
			// 
			// lblTotalTaskPercent
			// 
			this.lblTotalTaskPercent.AutoSize = true;
			this.lblTotalTaskPercent.BackColor = System.Drawing.Color.Transparent;
			this.lblTotalTaskPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTotalTaskPercent.FontSizeOffset = 0F;
			this.lblTotalTaskPercent.ForeColor = System.Drawing.Color.Black;
			this.lblTotalTaskPercent.Location = new System.Drawing.Point(477, 40);
			this.lblTotalTaskPercent.Name = "lblTotalTaskPercent";
			this.lblTotalTaskPercent.Size = new System.Drawing.Size(33, 13);
			this.lblTotalTaskPercent.TabIndex = 1;
			this.lblTotalTaskPercent.Text = "100%";
			// 
			// lblCurrentTaskPercent
			// 
			this.lblCurrentTaskPercent.AutoSize = true;
			this.lblCurrentTaskPercent.BackColor = System.Drawing.Color.Transparent;
			this.lblCurrentTaskPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblCurrentTaskPercent.FontSizeOffset = 0F;
			this.lblCurrentTaskPercent.ForeColor = System.Drawing.Color.Black;
			this.lblCurrentTaskPercent.Location = new System.Drawing.Point(477, 85);
			this.lblCurrentTaskPercent.Name = "lblCurrentTaskPercent";
			this.lblCurrentTaskPercent.Size = new System.Drawing.Size(33, 13);
			this.lblCurrentTaskPercent.TabIndex = 1;
			this.lblCurrentTaskPercent.Text = "100%";
			// 
			// lblProgress
			// 
			this.lblProgress.AutoSize = true;
			this.lblProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblProgress.FontSizeOffset = 0F;
			this.lblProgress.ForeColor = System.Drawing.Color.Black;
			this.lblProgress.Location = new System.Drawing.Point(24, 64);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(87, 13);
			this.lblProgress.TabIndex = 1;
			this.lblProgress.Text = "Current progress:";
			// 
			// lblTotalProgress
			// 
			this.lblTotalProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblTotalProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTotalProgress.FontSizeOffset = 0F;
			this.lblTotalProgress.ForeColor = System.Drawing.Color.Black;
			this.lblTotalProgress.Location = new System.Drawing.Point(121, 18);
			this.lblTotalProgress.Name = "lblTotalProgress";
			this.lblTotalProgress.Size = new System.Drawing.Size(386, 13);
			this.lblTotalProgress.TabIndex = 1;
			// 
			// lblCurrentProgress
			// 
			this.lblCurrentProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblCurrentProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblCurrentProgress.FontSizeOffset = 0F;
			this.lblCurrentProgress.ForeColor = System.Drawing.Color.Black;
			this.lblCurrentProgress.Location = new System.Drawing.Point(114, 64);
			this.lblCurrentProgress.Name = "lblCurrentProgress";
			this.lblCurrentProgress.Size = new System.Drawing.Size(397, 13);
			this.lblCurrentProgress.TabIndex = 1;
			// 
			// btnAbort
			// 
			this.btnAbort.BackColor = System.Drawing.Color.Transparent;
			this.btnAbort.Caption = "ABORT";
			this.btnAbort.DisabledColor = System.Drawing.Color.DimGray;
			this.btnAbort.IsDefault = false;
			this.btnAbort.Location = new System.Drawing.Point(213, 110);
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.Size = new System.Drawing.Size(93, 23);
			this.btnAbort.TabIndex = 2;
			this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
			// 
			// lbAttentionMessage
			// 
			this.lbAttentionMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbAttentionMessage.BackColor = System.Drawing.Color.Transparent;
			this.lbAttentionMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbAttentionMessage.FontSizeOffset = 0F;
			this.lbAttentionMessage.ForeColor = System.Drawing.Color.Black;
			this.lbAttentionMessage.Location = new System.Drawing.Point(0, 110);
			this.lbAttentionMessage.Name = "lbAttentionMessage";
			this.lbAttentionMessage.Size = new System.Drawing.Size(518, 23);
			this.lbAttentionMessage.TabIndex = 3;
			this.lbAttentionMessage.Text = "lbAttentionMessage";
			this.lbAttentionMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbAttentionMessage.Visible = false;
			// 
			// LongOperationWorker
			// 
			this.AdvancedFormBorderStyle = EAdvancedFormBorderStyle.FixedTool;
			this.ClientSize = new System.Drawing.Size(520, 166);
			this.Name = "LongOperationWorker";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Processing...";
			this.Load += new System.EventHandler(this.LongOperationWorker_Load);
			((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).EndInit();
			this.ContentPanel.ResumeLayout(false);
			this.ContentPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarArea)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedFormHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.advancedSkinManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnAbort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
