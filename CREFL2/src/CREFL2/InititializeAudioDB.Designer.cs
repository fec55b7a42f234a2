namespace CREFL2 {
    partial class InititializeAudioDB {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InititializeAudioDB));
            this.btnInitAudDB = new System.Windows.Forms.Button();
            this.lblInitAudDB = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnInitAudDB
            // 
            this.btnInitAudDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInitAudDB.Location = new System.Drawing.Point(271, 522);
            this.btnInitAudDB.Name = "btnInitAudDB";
            this.btnInitAudDB.Size = new System.Drawing.Size(75, 23);
            this.btnInitAudDB.TabIndex = 0;
            this.btnInitAudDB.Text = "Close";
            this.btnInitAudDB.UseVisualStyleBackColor = true;
            this.btnInitAudDB.Click += new System.EventHandler(this.btnInitAudDB_Click);
            // 
            // lblInitAudDB
            // 
            this.lblInitAudDB.AutoSize = true;
            this.lblInitAudDB.Location = new System.Drawing.Point(28, 23);
            this.lblInitAudDB.Name = "lblInitAudDB";
            this.lblInitAudDB.Size = new System.Drawing.Size(61, 13);
            this.lblInitAudDB.TabIndex = 1;
            this.lblInitAudDB.Text = "Initializing...";
            // 
            // InititializeAudioDB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(619, 568);
            this.Controls.Add(this.lblInitAudDB);
            this.Controls.Add(this.btnInitAudDB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InititializeAudioDB";
            this.Text = "Inititializing Audio Devices...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnInitAudDB;
        private System.Windows.Forms.Label lblInitAudDB;
    }
}
