namespace OcrDocs
{
    partial class SettingsForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtUploadServiceUrl = new System.Windows.Forms.TextBox();
            this.cbxUploadServiceUseTls13 = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numPdfToPngConfDpi = new System.Windows.Forms.NumericUpDown();
            this.cbxColorizeDataLabels = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numPdfToPngConfDpi)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Adres usługi:";
            // 
            // txtUploadServiceUrl
            // 
            this.txtUploadServiceUrl.Location = new System.Drawing.Point(160, 12);
            this.txtUploadServiceUrl.Name = "txtUploadServiceUrl";
            this.txtUploadServiceUrl.Size = new System.Drawing.Size(300, 20);
            this.txtUploadServiceUrl.TabIndex = 1;
            // 
            // cbxUploadServiceUseTls13
            // 
            this.cbxUploadServiceUseTls13.AutoSize = true;
            this.cbxUploadServiceUseTls13.Location = new System.Drawing.Point(160, 40);
            this.cbxUploadServiceUseTls13.Name = "cbxUploadServiceUseTls13";
            this.cbxUploadServiceUseTls13.Size = new System.Drawing.Size(100, 17);
            this.cbxUploadServiceUseTls13.TabIndex = 2;
            this.cbxUploadServiceUseTls13.Text = "Używaj TLS 1.3";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Rozdzielczość PDF (DPI):";
            // 
            // numPdfToPngConfDpi
            // 
            this.numPdfToPngConfDpi.Location = new System.Drawing.Point(160, 65);
            this.numPdfToPngConfDpi.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            this.numPdfToPngConfDpi.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPdfToPngConfDpi.Name = "numPdfToPngConfDpi";
            this.numPdfToPngConfDpi.Size = new System.Drawing.Size(80, 20);
            this.numPdfToPngConfDpi.TabIndex = 4;
            this.numPdfToPngConfDpi.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // cbxColorizeDataLabels
            // 
            this.cbxColorizeDataLabels.AutoSize = true;
            this.cbxColorizeDataLabels.Location = new System.Drawing.Point(160, 93);
            this.cbxColorizeDataLabels.Name = "cbxColorizeDataLabels";
            this.cbxColorizeDataLabels.Size = new System.Drawing.Size(140, 17);
            this.cbxColorizeDataLabels.TabIndex = 5;
            this.cbxColorizeDataLabels.Text = "Koloruj etykiety danych";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(304, 122);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Zapisz";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(385, 122);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Anuluj";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(472, 157);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtUploadServiceUrl);
            this.Controls.Add(this.cbxUploadServiceUseTls13);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numPdfToPngConfDpi);
            this.Controls.Add(this.cbxColorizeDataLabels);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ustawienia";
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numPdfToPngConfDpi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUploadServiceUrl;
        private System.Windows.Forms.CheckBox cbxUploadServiceUseTls13;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numPdfToPngConfDpi;
        private System.Windows.Forms.CheckBox cbxColorizeDataLabels;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
