namespace OcrDocs
{
    partial class MainForm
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
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.btnAddFiles = new System.Windows.Forms.Button();
            this.btnDownloadQueue = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Firma:";
            // 
            // cmbCompany
            // 
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.Location = new System.Drawing.Point(60, 12);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(350, 21);
            this.cmbCompany.TabIndex = 1;
            this.cmbCompany.SelectedIndexChanged += new System.EventHandler(this.cmbCompany_SelectedIndexChanged);
            // 
            // btnAddFiles
            // 
            this.btnAddFiles.Enabled = false;
            this.btnAddFiles.Location = new System.Drawing.Point(12, 45);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new System.Drawing.Size(195, 30);
            this.btnAddFiles.TabIndex = 2;
            this.btnAddFiles.Text = "Dodaj dokumenty z plików";
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
            // 
            // btnDownloadQueue
            // 
            this.btnDownloadQueue.Enabled = false;
            this.btnDownloadQueue.Location = new System.Drawing.Point(215, 45);
            this.btnDownloadQueue.Name = "btnDownloadQueue";
            this.btnDownloadQueue.Size = new System.Drawing.Size(195, 30);
            this.btnDownloadQueue.TabIndex = 3;
            this.btnDownloadQueue.Text = "Pobierz kolejkę OCR";
            this.btnDownloadQueue.Click += new System.EventHandler(this.btnDownloadQueue_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(12, 85);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(85, 23);
            this.btnSettings.TabIndex = 4;
            this.btnSettings.Text = "Ustawienia";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Dokumenty (*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.pdf)|*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.pdf";
            this.openFileDialog1.Multiselect = true;
            this.openFileDialog1.Title = "Wybierz dokumenty";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbCompany);
            this.Controls.Add(this.btnAddFiles);
            this.Controls.Add(this.btnDownloadQueue);
            this.Controls.Add(this.btnSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "OcrDocs";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Button btnAddFiles;
        private System.Windows.Forms.Button btnDownloadQueue;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
