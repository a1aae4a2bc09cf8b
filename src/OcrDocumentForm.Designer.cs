using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OcrDocs
{
    public partial class OcrDocumentForm
    {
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
            this.label8 = new System.Windows.Forms.Label();
            this.lbDocument = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lbPage = new System.Windows.Forms.Label();
            this.btnPrevPage = new System.Windows.Forms.Button();
            this.btnNextPage = new System.Windows.Forms.Button();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.btnDetectedLang = new System.Windows.Forms.Button();
            this.llOriginalFileName = new System.Windows.Forms.LinkLabel();
            this.lbLoading = new System.Windows.Forms.Label();
            this.plScrollBox = new DevExpress.XtraEditors.XtraScrollableControl();
            this.pbScan = new System.Windows.Forms.PictureBox();
            this.txtValidationResult = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.lbCompanyName = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.cmbDocumentType = new System.Windows.Forms.ComboBox();
            this.btnCheckDoc = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtInvoiceNo = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtSellerTaxid = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPayerTaxid = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtIssueDate = new System.Windows.Forms.MaskedTextBox();
            this.btnSetIssueDate = new System.Windows.Forms.Button();
            this.btnIssueDateFromSaleDate = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSaleDate = new System.Windows.Forms.MaskedTextBox();
            this.btnSetSaleDate = new System.Windows.Forms.Button();
            this.btnSaleDateFromIssueDate = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPaymentTerm = new System.Windows.Forms.MaskedTextBox();
            this.btnSetPaymentTerm = new System.Windows.Forms.Button();
            this.txtPaymentTermAddDays = new System.Windows.Forms.NumericUpDown();
            this.btnPaymentTermFromIssueDate = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.txtReceiptDate = new System.Windows.Forms.MaskedTextBox();
            this.btnSetReceiptDate = new System.Windows.Forms.Button();
            this.btnReceiptDateFromIssueDate = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.txtPaymentName = new System.Windows.Forms.TextBox();
            this.btnPmTransfer = new System.Windows.Forms.Button();
            this.btnPmCash = new System.Windows.Forms.Button();
            this.btnPmCreditCard = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.txtBankAccountNo = new System.Windows.Forms.MaskedTextBox();
            this.cbxPL_IBAN = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCurrency = new System.Windows.Forms.TextBox();
            this.btnCurrencyPLN = new System.Windows.Forms.Button();
            this.btnCurrencyEUR = new System.Windows.Forms.Button();
            this.btnCurrencyUSD = new System.Windows.Forms.Button();
            this.btnCurrencyGBP = new System.Windows.Forms.Button();
            this.btnCurrencyCHF = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.txtCurrencyRate = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.cmbVehiclePlate = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtComments = new System.Windows.Forms.TextBox();
            this.btnAddTaxRate23 = new System.Windows.Forms.Button();
            this.btnAddTaxRate8 = new System.Windows.Forms.Button();
            this.btnAddTaxRate5 = new System.Windows.Forms.Button();
            this.btnReverseAmountsSign = new System.Windows.Forms.Button();
            this.dgAmounts = new System.Windows.Forms.DataGridView();
            this.TaxRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Netto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Vat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Brutto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label11 = new System.Windows.Forms.Label();
            this.txtTotalNetto = new System.Windows.Forms.TextBox();
            this.txtTotalVat = new System.Windows.Forms.TextBox();
            this.txtTotalGross = new System.Windows.Forms.TextBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.cmsImage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miAddTaxRate = new System.Windows.Forms.ToolStripMenuItem();
            this.miClearTaxRateAmounts = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeleteTaxRate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.miCalcFromBrutto = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsLanguages = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsAllDates = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaymentTermAddDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAmounts)).BeginInit();
            this.plScrollBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.cmsGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 13);
            this.label8.Name = "label8";
            this.label8.Text = "Dokument:";
            // 
            // lbDocument
            // 
            this.lbDocument.AutoSize = true;
            this.lbDocument.Location = new System.Drawing.Point(68, 13);
            this.lbDocument.Name = "lbDocument";
            this.lbDocument.Text = "0 / 0";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(120, 13);
            this.label9.Name = "label9";
            this.label9.Text = "Strona:";
            // 
            // lbPage
            // 
            this.lbPage.AutoSize = true;
            this.lbPage.Location = new System.Drawing.Point(165, 13);
            this.lbPage.Name = "lbPage";
            this.lbPage.Text = "0 / 0";
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Location = new System.Drawing.Point(210, 8);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(30, 23);
            this.btnPrevPage.Text = "<";
            this.btnPrevPage.Click += new System.EventHandler(this.btnPrevPage_Click);
            // 
            // btnNextPage
            // 
            this.btnNextPage.Location = new System.Drawing.Point(245, 8);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new System.Drawing.Size(30, 23);
            this.btnNextPage.Text = ">";
            this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
            // 
            // trackBar1
            // 
            this.trackBar1.AutoSize = false;
            this.trackBar1.LargeChange = 50;
            this.trackBar1.Location = new System.Drawing.Point(280, 6);
            this.trackBar1.Maximum = 400;
            this.trackBar1.Minimum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(150, 28);
            this.trackBar1.SmallChange = 25;
            this.trackBar1.TickFrequency = 50;
            this.trackBar1.Value = 100;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // btnDetectedLang
            // 
            this.btnDetectedLang.Location = new System.Drawing.Point(435, 8);
            this.btnDetectedLang.Name = "btnDetectedLang";
            this.btnDetectedLang.Size = new System.Drawing.Size(90, 23);
            this.btnDetectedLang.Text = "Język";
            this.btnDetectedLang.Click += new System.EventHandler(this.btnChangeLanguage_Click);
            // 
            // llOriginalFileName
            // 
            this.llOriginalFileName.AutoSize = true;
            this.llOriginalFileName.Location = new System.Drawing.Point(530, 13);
            this.llOriginalFileName.Name = "llOriginalFileName";
            this.llOriginalFileName.Text = "-";
            this.llOriginalFileName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llOriginalFileName_LinkClicked);
            // 
            // lbLoading
            // 
            this.lbLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbLoading.BackColor = System.Drawing.Color.White;
            this.lbLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.lbLoading.Location = new System.Drawing.Point(8, 40);
            this.lbLoading.Name = "lbLoading";
            this.lbLoading.Size = new System.Drawing.Size(660, 852);
            this.lbLoading.Text = "Wczytywanie...";
            this.lbLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbLoading.Visible = false;
            // 
            // plScrollBox
            // 
            this.plScrollBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plScrollBox.Controls.Add(this.pbScan);
            this.plScrollBox.Location = new System.Drawing.Point(8, 40);
            this.plScrollBox.Name = "plScrollBox";
            this.plScrollBox.Size = new System.Drawing.Size(660, 852);
            this.plScrollBox.SizeChanged += new System.EventHandler(this.plScrollBox_SizeChanged);
            // 
            // pbScan
            // 
            this.pbScan.Location = new System.Drawing.Point(0, 0);
            this.pbScan.Name = "pbScan";
            this.pbScan.Size = new System.Drawing.Size(660, 852);
            this.pbScan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbScan.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScan_Paint);
            this.pbScan.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbScan_MouseClick);
            this.pbScan.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbScan_MouseDown);
            this.pbScan.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbScan_MouseMove);
            this.pbScan.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbScan_MouseUp);
            // 
            // txtValidationResult
            // 
            this.txtValidationResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValidationResult.ForeColor = System.Drawing.Color.DarkRed;
            this.txtValidationResult.Location = new System.Drawing.Point(676, 8);
            this.txtValidationResult.Multiline = true;
            this.txtValidationResult.Name = "txtValidationResult";
            this.txtValidationResult.ReadOnly = true;
            this.txtValidationResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtValidationResult.Size = new System.Drawing.Size(556, 120);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.lbCompanyName);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.cmbDocumentType);
            this.panel1.Controls.Add(this.btnCheckDoc);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtInvoiceNo);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.txtSellerTaxid);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtPayerTaxid);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtIssueDate);
            this.panel1.Controls.Add(this.btnSetIssueDate);
            this.panel1.Controls.Add(this.btnIssueDateFromSaleDate);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtSaleDate);
            this.panel1.Controls.Add(this.btnSetSaleDate);
            this.panel1.Controls.Add(this.btnSaleDateFromIssueDate);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.txtPaymentTerm);
            this.panel1.Controls.Add(this.btnSetPaymentTerm);
            this.panel1.Controls.Add(this.txtPaymentTermAddDays);
            this.panel1.Controls.Add(this.btnPaymentTermFromIssueDate);
            this.panel1.Controls.Add(this.label17);
            this.panel1.Controls.Add(this.txtReceiptDate);
            this.panel1.Controls.Add(this.btnSetReceiptDate);
            this.panel1.Controls.Add(this.btnReceiptDateFromIssueDate);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.txtPaymentName);
            this.panel1.Controls.Add(this.btnPmTransfer);
            this.panel1.Controls.Add(this.btnPmCash);
            this.panel1.Controls.Add(this.btnPmCreditCard);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.txtBankAccountNo);
            this.panel1.Controls.Add(this.cbxPL_IBAN);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.txtCurrency);
            this.panel1.Controls.Add(this.btnCurrencyPLN);
            this.panel1.Controls.Add(this.btnCurrencyEUR);
            this.panel1.Controls.Add(this.btnCurrencyUSD);
            this.panel1.Controls.Add(this.btnCurrencyGBP);
            this.panel1.Controls.Add(this.btnCurrencyCHF);
            this.panel1.Controls.Add(this.label16);
            this.panel1.Controls.Add(this.txtCurrencyRate);
            this.panel1.Controls.Add(this.label18);
            this.panel1.Controls.Add(this.cmbVehiclePlate);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.txtComments);
            this.panel1.Controls.Add(this.btnAddTaxRate23);
            this.panel1.Controls.Add(this.btnAddTaxRate8);
            this.panel1.Controls.Add(this.btnAddTaxRate5);
            this.panel1.Controls.Add(this.btnReverseAmountsSign);
            this.panel1.Controls.Add(this.dgAmounts);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.txtTotalNetto);
            this.panel1.Controls.Add(this.txtTotalVat);
            this.panel1.Controls.Add(this.txtTotalGross);
            this.panel1.Controls.Add(this.btnRegister);
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Location = new System.Drawing.Point(676, 136);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(556, 756);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(3, 6);
            this.label15.Name = "label15";
            this.label15.Text = "Firma:";
            // 
            // lbCompanyName
            // 
            this.lbCompanyName.AutoSize = true;
            this.lbCompanyName.Location = new System.Drawing.Point(120, 6);
            this.lbCompanyName.Name = "lbCompanyName";
            this.lbCompanyName.Text = "";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 31);
            this.label13.Name = "label13";
            this.label13.Text = "Typ dokumentu:";
            // 
            // cmbDocumentType
            // 
            this.cmbDocumentType.Items.AddRange(new object[] {
            "",
            "sprzedażowy",
            "zakupowy"});
            this.cmbDocumentType.Location = new System.Drawing.Point(120, 28);
            this.cmbDocumentType.Name = "cmbDocumentType";
            this.cmbDocumentType.Size = new System.Drawing.Size(150, 21);
            this.cmbDocumentType.SelectedIndexChanged += new System.EventHandler(this.txt_TextChanged);
            this.cmbDocumentType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbDocumentType_KeyPress);
            // 
            // btnCheckDoc
            // 
            this.btnCheckDoc.Location = new System.Drawing.Point(280, 27);
            this.btnCheckDoc.Name = "btnCheckDoc";
            this.btnCheckDoc.Size = new System.Drawing.Size(150, 23);
            this.btnCheckDoc.Text = "Sprawdź w eKsięgowym";
            this.btnCheckDoc.Click += new System.EventHandler(this.btnCheckDoc_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 56);
            this.label1.Name = "label1";
            this.label1.Text = "Numer faktury:";
            // 
            // txtInvoiceNo
            // 
            this.txtInvoiceNo.Location = new System.Drawing.Point(120, 53);
            this.txtInvoiceNo.Name = "txtInvoiceNo";
            this.txtInvoiceNo.Size = new System.Drawing.Size(260, 20);
            this.txtInvoiceNo.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(3, 81);
            this.label12.Name = "label12";
            this.label12.Text = "NIP sprzedawcy:";
            // 
            // txtSellerTaxid
            // 
            this.txtSellerTaxid.Location = new System.Drawing.Point(120, 78);
            this.txtSellerTaxid.Name = "txtSellerTaxid";
            this.txtSellerTaxid.Size = new System.Drawing.Size(150, 20);
            this.txtSellerTaxid.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 106);
            this.label2.Name = "label2";
            this.label2.Text = "NIP nabywcy:";
            // 
            // txtPayerTaxid
            // 
            this.txtPayerTaxid.Location = new System.Drawing.Point(120, 103);
            this.txtPayerTaxid.Name = "txtPayerTaxid";
            this.txtPayerTaxid.Size = new System.Drawing.Size(150, 20);
            this.txtPayerTaxid.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 132);
            this.label3.Name = "label3";
            this.label3.Text = "Data wystawienia:";
            // 
            // txtIssueDate
            // 
            this.txtIssueDate.Location = new System.Drawing.Point(120, 129);
            this.txtIssueDate.Mask = "0000-00-00";
            this.txtIssueDate.Name = "txtIssueDate";
            this.txtIssueDate.Size = new System.Drawing.Size(80, 20);
            this.txtIssueDate.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnSetIssueDate
            // 
            this.btnSetIssueDate.Location = new System.Drawing.Point(205, 128);
            this.btnSetIssueDate.Name = "btnSetIssueDate";
            this.btnSetIssueDate.Size = new System.Drawing.Size(30, 23);
            this.btnSetIssueDate.Text = "...";
            this.btnSetIssueDate.Click += new System.EventHandler(this.btnSetIssueDate_Click);
            // 
            // btnIssueDateFromSaleDate
            // 
            this.btnIssueDateFromSaleDate.Location = new System.Drawing.Point(240, 128);
            this.btnIssueDateFromSaleDate.Name = "btnIssueDateFromSaleDate";
            this.btnIssueDateFromSaleDate.Size = new System.Drawing.Size(150, 23);
            this.btnIssueDateFromSaleDate.Text = "= data sprzedaży";
            this.btnIssueDateFromSaleDate.Click += new System.EventHandler(this.btnIssueDateFromSaleDate_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 158);
            this.label4.Name = "label4";
            this.label4.Text = "Data sprzedaży:";
            // 
            // txtSaleDate
            // 
            this.txtSaleDate.Location = new System.Drawing.Point(120, 155);
            this.txtSaleDate.Mask = "0000-00-00";
            this.txtSaleDate.Name = "txtSaleDate";
            this.txtSaleDate.Size = new System.Drawing.Size(80, 20);
            this.txtSaleDate.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnSetSaleDate
            // 
            this.btnSetSaleDate.Location = new System.Drawing.Point(205, 154);
            this.btnSetSaleDate.Name = "btnSetSaleDate";
            this.btnSetSaleDate.Size = new System.Drawing.Size(30, 23);
            this.btnSetSaleDate.Text = "...";
            this.btnSetSaleDate.Click += new System.EventHandler(this.btnSetSaleDate_Click);
            // 
            // btnSaleDateFromIssueDate
            // 
            this.btnSaleDateFromIssueDate.Location = new System.Drawing.Point(240, 154);
            this.btnSaleDateFromIssueDate.Name = "btnSaleDateFromIssueDate";
            this.btnSaleDateFromIssueDate.Size = new System.Drawing.Size(150, 23);
            this.btnSaleDateFromIssueDate.Text = "= data wystawienia";
            this.btnSaleDateFromIssueDate.Click += new System.EventHandler(this.btnSaleDateFromIssueDate_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 184);
            this.label5.Name = "label5";
            this.label5.Text = "Termin płatności:";
            // 
            // txtPaymentTerm
            // 
            this.txtPaymentTerm.Location = new System.Drawing.Point(120, 181);
            this.txtPaymentTerm.Mask = "0000-00-00";
            this.txtPaymentTerm.Name = "txtPaymentTerm";
            this.txtPaymentTerm.Size = new System.Drawing.Size(80, 20);
            this.txtPaymentTerm.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnSetPaymentTerm
            // 
            this.btnSetPaymentTerm.Location = new System.Drawing.Point(205, 180);
            this.btnSetPaymentTerm.Name = "btnSetPaymentTerm";
            this.btnSetPaymentTerm.Size = new System.Drawing.Size(30, 23);
            this.btnSetPaymentTerm.Text = "...";
            this.btnSetPaymentTerm.Click += new System.EventHandler(this.btnSetPaymentTerm_Click);
            // 
            // txtPaymentTermAddDays
            // 
            this.txtPaymentTermAddDays.Location = new System.Drawing.Point(240, 181);
            this.txtPaymentTermAddDays.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.txtPaymentTermAddDays.Name = "txtPaymentTermAddDays";
            this.txtPaymentTermAddDays.Size = new System.Drawing.Size(50, 20);
            this.txtPaymentTermAddDays.Value = new decimal(new int[] {
            14,
            0,
            0,
            0});
            this.txtPaymentTermAddDays.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPaymentTermAddDays_KeyDown);
            // 
            // btnPaymentTermFromIssueDate
            // 
            this.btnPaymentTermFromIssueDate.Location = new System.Drawing.Point(295, 180);
            this.btnPaymentTermFromIssueDate.Name = "btnPaymentTermFromIssueDate";
            this.btnPaymentTermFromIssueDate.Size = new System.Drawing.Size(150, 23);
            this.btnPaymentTermFromIssueDate.Text = "= wystawienia + dni";
            this.btnPaymentTermFromIssueDate.Click += new System.EventHandler(this.btnPaymentTermFromIssueDate_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(3, 210);
            this.label17.Name = "label17";
            this.label17.Text = "Data otrzymania:";
            // 
            // txtReceiptDate
            // 
            this.txtReceiptDate.Location = new System.Drawing.Point(120, 207);
            this.txtReceiptDate.Mask = "0000-00-00";
            this.txtReceiptDate.Name = "txtReceiptDate";
            this.txtReceiptDate.Size = new System.Drawing.Size(80, 20);
            this.txtReceiptDate.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnSetReceiptDate
            // 
            this.btnSetReceiptDate.Location = new System.Drawing.Point(205, 206);
            this.btnSetReceiptDate.Name = "btnSetReceiptDate";
            this.btnSetReceiptDate.Size = new System.Drawing.Size(30, 23);
            this.btnSetReceiptDate.Text = "...";
            this.btnSetReceiptDate.Click += new System.EventHandler(this.btnSetReceiptDate_Click);
            // 
            // btnReceiptDateFromIssueDate
            // 
            this.btnReceiptDateFromIssueDate.Location = new System.Drawing.Point(240, 206);
            this.btnReceiptDateFromIssueDate.Name = "btnReceiptDateFromIssueDate";
            this.btnReceiptDateFromIssueDate.Size = new System.Drawing.Size(150, 23);
            this.btnReceiptDateFromIssueDate.Text = "= data wystawienia";
            this.btnReceiptDateFromIssueDate.Click += new System.EventHandler(this.btnReceiptDateFromIssueDate_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 236);
            this.label14.Name = "label14";
            this.label14.Text = "Forma płatności:";
            // 
            // txtPaymentName
            // 
            this.txtPaymentName.Location = new System.Drawing.Point(120, 233);
            this.txtPaymentName.Name = "txtPaymentName";
            this.txtPaymentName.Size = new System.Drawing.Size(150, 20);
            this.txtPaymentName.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnPmTransfer
            // 
            this.btnPmTransfer.Location = new System.Drawing.Point(275, 232);
            this.btnPmTransfer.Name = "btnPmTransfer";
            this.btnPmTransfer.Size = new System.Drawing.Size(70, 23);
            this.btnPmTransfer.Text = "Przelew";
            this.btnPmTransfer.Click += new System.EventHandler(this.btnPmTransfer_Click);
            // 
            // btnPmCash
            // 
            this.btnPmCash.Location = new System.Drawing.Point(350, 232);
            this.btnPmCash.Name = "btnPmCash";
            this.btnPmCash.Size = new System.Drawing.Size(70, 23);
            this.btnPmCash.Text = "Gotówka";
            this.btnPmCash.Click += new System.EventHandler(this.btnPmCash_Click);
            // 
            // btnPmCreditCard
            // 
            this.btnPmCreditCard.Location = new System.Drawing.Point(425, 232);
            this.btnPmCreditCard.Name = "btnPmCreditCard";
            this.btnPmCreditCard.Size = new System.Drawing.Size(70, 23);
            this.btnPmCreditCard.Text = "Karta";
            this.btnPmCreditCard.Click += new System.EventHandler(this.btnPmCreditCard_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 262);
            this.label6.Name = "label6";
            this.label6.Text = "Numer rachunku:";
            // 
            // txtBankAccountNo
            // 
            this.txtBankAccountNo.Location = new System.Drawing.Point(120, 259);
            this.txtBankAccountNo.Mask = "00 0000 0000 0000 0000 0000 0000";
            this.txtBankAccountNo.Name = "txtBankAccountNo";
            this.txtBankAccountNo.Size = new System.Drawing.Size(260, 20);
            this.txtBankAccountNo.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // cbxPL_IBAN
            // 
            this.cbxPL_IBAN.AutoSize = true;
            this.cbxPL_IBAN.Checked = true;
            this.cbxPL_IBAN.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxPL_IBAN.Location = new System.Drawing.Point(390, 261);
            this.cbxPL_IBAN.Name = "cbxPL_IBAN";
            this.cbxPL_IBAN.Text = "Polski rachunek (IBAN PL)";
            this.cbxPL_IBAN.CheckedChanged += new System.EventHandler(this.cbxPL_IBAN_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 288);
            this.label7.Name = "label7";
            this.label7.Text = "Waluta:";
            // 
            // txtCurrency
            // 
            this.txtCurrency.Location = new System.Drawing.Point(120, 285);
            this.txtCurrency.Name = "txtCurrency";
            this.txtCurrency.Size = new System.Drawing.Size(50, 20);
            this.txtCurrency.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnCurrencyPLN
            // 
            this.btnCurrencyPLN.Location = new System.Drawing.Point(175, 284);
            this.btnCurrencyPLN.Name = "btnCurrencyPLN";
            this.btnCurrencyPLN.Size = new System.Drawing.Size(45, 23);
            this.btnCurrencyPLN.Text = "PLN";
            this.btnCurrencyPLN.Click += new System.EventHandler(this.btnCurrencyPLN_Click);
            // 
            // btnCurrencyEUR
            // 
            this.btnCurrencyEUR.Location = new System.Drawing.Point(222, 284);
            this.btnCurrencyEUR.Name = "btnCurrencyEUR";
            this.btnCurrencyEUR.Size = new System.Drawing.Size(45, 23);
            this.btnCurrencyEUR.Text = "EUR";
            this.btnCurrencyEUR.Click += new System.EventHandler(this.btnCurrencyEUR_Click);
            // 
            // btnCurrencyUSD
            // 
            this.btnCurrencyUSD.Location = new System.Drawing.Point(269, 284);
            this.btnCurrencyUSD.Name = "btnCurrencyUSD";
            this.btnCurrencyUSD.Size = new System.Drawing.Size(45, 23);
            this.btnCurrencyUSD.Text = "USD";
            this.btnCurrencyUSD.Click += new System.EventHandler(this.btnCurrencyUSD_Click);
            // 
            // btnCurrencyGBP
            // 
            this.btnCurrencyGBP.Location = new System.Drawing.Point(316, 284);
            this.btnCurrencyGBP.Name = "btnCurrencyGBP";
            this.btnCurrencyGBP.Size = new System.Drawing.Size(45, 23);
            this.btnCurrencyGBP.Text = "GBP";
            this.btnCurrencyGBP.Click += new System.EventHandler(this.btnCurrencyGBP_Click);
            // 
            // btnCurrencyCHF
            // 
            this.btnCurrencyCHF.Location = new System.Drawing.Point(363, 284);
            this.btnCurrencyCHF.Name = "btnCurrencyCHF";
            this.btnCurrencyCHF.Size = new System.Drawing.Size(45, 23);
            this.btnCurrencyCHF.Text = "CHF";
            this.btnCurrencyCHF.Click += new System.EventHandler(this.btnCurrencyCHF_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(3, 314);
            this.label16.Name = "label16";
            this.label16.Text = "Kurs waluty:";
            // 
            // txtCurrencyRate
            // 
            this.txtCurrencyRate.Location = new System.Drawing.Point(120, 311);
            this.txtCurrencyRate.Name = "txtCurrencyRate";
            this.txtCurrencyRate.Size = new System.Drawing.Size(80, 20);
            this.txtCurrencyRate.TextChanged += new System.EventHandler(this.txt_TextChanged);
            this.txtCurrencyRate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCurrencyRate_KeyDown);
            this.txtCurrencyRate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCurrencyRate_KeyPress);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(3, 340);
            this.label18.Name = "label18";
            this.label18.Text = "Pojazd:";
            // 
            // cmbVehiclePlate
            // 
            this.cmbVehiclePlate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVehiclePlate.Location = new System.Drawing.Point(120, 337);
            this.cmbVehiclePlate.Name = "cmbVehiclePlate";
            this.cmbVehiclePlate.Size = new System.Drawing.Size(150, 21);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 366);
            this.label10.Name = "label10";
            this.label10.Text = "Uwagi:";
            // 
            // txtComments
            // 
            this.txtComments.Location = new System.Drawing.Point(120, 363);
            this.txtComments.Name = "txtComments";
            this.txtComments.Size = new System.Drawing.Size(410, 20);
            this.txtComments.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // btnAddTaxRate23
            // 
            this.btnAddTaxRate23.Location = new System.Drawing.Point(120, 389);
            this.btnAddTaxRate23.Name = "btnAddTaxRate23";
            this.btnAddTaxRate23.Size = new System.Drawing.Size(60, 23);
            this.btnAddTaxRate23.Text = "+ 23%";
            this.btnAddTaxRate23.Click += new System.EventHandler(this.btnAddTaxRate23_Click);
            // 
            // btnAddTaxRate8
            // 
            this.btnAddTaxRate8.Location = new System.Drawing.Point(185, 389);
            this.btnAddTaxRate8.Name = "btnAddTaxRate8";
            this.btnAddTaxRate8.Size = new System.Drawing.Size(60, 23);
            this.btnAddTaxRate8.Text = "+ 8%";
            this.btnAddTaxRate8.Click += new System.EventHandler(this.btnAddTaxRate8_Click);
            // 
            // btnAddTaxRate5
            // 
            this.btnAddTaxRate5.Location = new System.Drawing.Point(250, 389);
            this.btnAddTaxRate5.Name = "btnAddTaxRate5";
            this.btnAddTaxRate5.Size = new System.Drawing.Size(60, 23);
            this.btnAddTaxRate5.Text = "+ 5%";
            this.btnAddTaxRate5.Click += new System.EventHandler(this.btnAddTaxRate5_Click);
            // 
            // btnReverseAmountsSign
            // 
            this.btnReverseAmountsSign.Location = new System.Drawing.Point(315, 389);
            this.btnReverseAmountsSign.Name = "btnReverseAmountsSign";
            this.btnReverseAmountsSign.Size = new System.Drawing.Size(150, 23);
            this.btnReverseAmountsSign.Text = "Odwróć znak kwot";
            this.btnReverseAmountsSign.Click += new System.EventHandler(this.btnReverseAmountsSign_Click);
            // 
            // dgAmounts
            // 
            this.dgAmounts.AllowUserToAddRows = false;
            this.dgAmounts.AllowUserToDeleteRows = false;
            this.dgAmounts.AutoGenerateColumns = false;
            this.dgAmounts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgAmounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TaxRate,
            this.Netto,
            this.Vat,
            this.Brutto});
            this.dgAmounts.ContextMenuStrip = this.cmsGrid;
            this.dgAmounts.Location = new System.Drawing.Point(3, 418);
            this.dgAmounts.Name = "dgAmounts";
            this.dgAmounts.RowHeadersWidth = 25;
            this.dgAmounts.Size = new System.Drawing.Size(527, 150);
            this.dgAmounts.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgAmounts_CellEnter);
            this.dgAmounts.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgAmounts_CellValidating);
            this.dgAmounts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgAmounts_CellValueChanged);
            this.dgAmounts.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgAmounts_DataBindingComplete);
            this.dgAmounts.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgAmounts_DataError);
            this.dgAmounts.DataSourceChanged += new System.EventHandler(this.dgAmounts_DataSourceChanged);
            // 
            // TaxRate
            // 
            this.TaxRate.DataPropertyName = "TaxRate";
            this.TaxRate.HeaderText = "Stawka VAT";
            this.TaxRate.Name = "TaxRate";
            this.TaxRate.Width = 100;
            // 
            // Netto
            // 
            this.Netto.DataPropertyName = "Netto";
            this.Netto.DefaultCellStyle.Format = "N2";
            this.Netto.HeaderText = "Netto";
            this.Netto.Name = "Netto";
            this.Netto.Width = 125;
            // 
            // Vat
            // 
            this.Vat.DataPropertyName = "Vat";
            this.Vat.DefaultCellStyle.Format = "N2";
            this.Vat.HeaderText = "VAT";
            this.Vat.Name = "Vat";
            this.Vat.Width = 125;
            // 
            // Brutto
            // 
            this.Brutto.DataPropertyName = "Brutto";
            this.Brutto.DefaultCellStyle.Format = "N2";
            this.Brutto.HeaderText = "Brutto";
            this.Brutto.Name = "Brutto";
            this.Brutto.Width = 125;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 579);
            this.label11.Name = "label11";
            this.label11.Text = "Razem:";
            // 
            // txtTotalNetto
            // 
            this.txtTotalNetto.Location = new System.Drawing.Point(120, 576);
            this.txtTotalNetto.Name = "txtTotalNetto";
            this.txtTotalNetto.ReadOnly = true;
            this.txtTotalNetto.Size = new System.Drawing.Size(130, 20);
            this.txtTotalNetto.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalVat
            // 
            this.txtTotalVat.Location = new System.Drawing.Point(255, 576);
            this.txtTotalVat.Name = "txtTotalVat";
            this.txtTotalVat.ReadOnly = true;
            this.txtTotalVat.Size = new System.Drawing.Size(130, 20);
            this.txtTotalVat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalGross
            // 
            this.txtTotalGross.Location = new System.Drawing.Point(390, 576);
            this.txtTotalGross.Name = "txtTotalGross";
            this.txtTotalGross.ReadOnly = true;
            this.txtTotalGross.Size = new System.Drawing.Size(130, 20);
            this.txtTotalGross.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(120, 606);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(200, 30);
            this.btnRegister.Text = "Zarejestruj dokument";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(330, 606);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(200, 30);
            this.btnDelete.Text = "Usuń dokument";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // cmsImage
            // 
            this.cmsImage.Name = "cmsImage";
            this.cmsImage.Size = new System.Drawing.Size(61, 4);
            // 
            // cmsGrid
            // 
            this.cmsGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddTaxRate,
            this.miClearTaxRateAmounts,
            this.miDeleteTaxRate,
            this.toolStripMenuItem1,
            this.miCalcFromBrutto});
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.Size = new System.Drawing.Size(200, 98);
            this.cmsGrid.Opening += new System.ComponentModel.CancelEventHandler(this.cmsGrid_Opening);
            // 
            // miAddTaxRate
            // 
            this.miAddTaxRate.Name = "miAddTaxRate";
            this.miAddTaxRate.Size = new System.Drawing.Size(199, 22);
            this.miAddTaxRate.Text = "Dodaj stawkę VAT";
            // 
            // miClearTaxRateAmounts
            // 
            this.miClearTaxRateAmounts.Name = "miClearTaxRateAmounts";
            this.miClearTaxRateAmounts.Size = new System.Drawing.Size(199, 22);
            this.miClearTaxRateAmounts.Text = "Wyczyść kwoty";
            this.miClearTaxRateAmounts.Click += new System.EventHandler(this.miClearTaxRateAmounts_Click);
            // 
            // miDeleteTaxRate
            // 
            this.miDeleteTaxRate.Name = "miDeleteTaxRate";
            this.miDeleteTaxRate.Size = new System.Drawing.Size(199, 22);
            this.miDeleteTaxRate.Text = "Usuń stawkę VAT";
            this.miDeleteTaxRate.Click += new System.EventHandler(this.miDeleteTaxRate_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(196, 6);
            // 
            // miCalcFromBrutto
            // 
            this.miCalcFromBrutto.Name = "miCalcFromBrutto";
            this.miCalcFromBrutto.Size = new System.Drawing.Size(199, 22);
            this.miCalcFromBrutto.Text = "Przelicz z kwoty brutto";
            this.miCalcFromBrutto.Click += new System.EventHandler(this.miCalcFromBrutto_Click);
            // 
            // cmsLanguages
            // 
            this.cmsLanguages.Name = "cmsLanguages";
            this.cmsLanguages.Size = new System.Drawing.Size(61, 4);
            // 
            // cmsAllDates
            // 
            this.cmsAllDates.Name = "cmsAllDates";
            this.cmsAllDates.Size = new System.Drawing.Size(61, 4);
            // 
            // OcrDocumentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1240, 900);
            this.Controls.Add(this.lbLoading);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lbDocument);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lbPage);
            this.Controls.Add(this.btnPrevPage);
            this.Controls.Add(this.btnNextPage);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.btnDetectedLang);
            this.Controls.Add(this.llOriginalFileName);
            this.Controls.Add(this.plScrollBox);
            this.Controls.Add(this.txtValidationResult);
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.Name = "OcrDocumentForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Rozpoznawanie dokumentów";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OcrDocumentForm_FormClosing);
            this.Load += new System.EventHandler(this.OcrDocumentForm_Load);
            this.Shown += new System.EventHandler(this.OcrDocumentForm_Shown);
            this.SizeChanged += new System.EventHandler(this.OcrDocumentForm_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OcrDocumentForm_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OcrDocumentForm_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OcrDocumentForm_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaymentTermAddDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAmounts)).EndInit();
            this.plScrollBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.cmsGrid.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private void miCalcFromBrutto_Click(object sender, EventArgs e)
        {
            decimal vatValue = 0;
            decimal nettoValue = 0;
            decimal vatRate = 0;

            System.Data.DataRow dR = ((System.Data.DataRowView)dgAmounts.CurrentRow.DataBoundItem).Row;

            if (dR[nameof(Brutto)] == System.DBNull.Value)
                return;

            decimal bruttoValue = Math.Round(Convert.ToDecimal(dR[nameof(Brutto)]), 2, MidpointRounding.AwayFromZero);
            string vatRateS = Convert.ToString(dR[nameof(TaxRate)]);

            if (decimal.TryParse(vatRateS, out vatRate) && vatRate != 0)
            {
                nettoValue = Math.Round(bruttoValue / (1 + (vatRate / 100)), 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                nettoValue = bruttoValue;
            }

            vatValue = bruttoValue - nettoValue;

            dR[nameof(Brutto)] = bruttoValue;
            dR[nameof(Netto)] = nettoValue;
            dR[nameof(Vat)] = vatValue;

            dgAmounts.Refresh();

            CalculateSummary();
            ValidateFormWithResult(dgAmounts);
        }

        private void btnSetIssueDate_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetIssueDate), (Button)sender);
        }

        private void SetCmsAllDates(string source, Button button)
        {
            cmsAllDates.Items.Clear();

            Dictionary<string, DateTime> dictDates = new Dictionary<string, DateTime>();

            string currDate;

            foreach (var d in allDates)
            {
                if (((DateTime)d.Data < DateTime.Now.AddYears(-2)) || ((DateTime)d.Data > DateTime.Now.AddYears(2)))
                {
                    continue;
                }

                currDate = ((DateTime)d.Data).ToString("yyyy-MM-dd");

                if (!dictDates.ContainsKey(currDate))
                {
                    dictDates.Add(currDate, (DateTime)d.Data);
                }
            }

            var sortedDictDates = dictDates.OrderBy(key => key.Key);

            Dictionary<string, DateTime> sortedAllDates = sortedDictDates.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

            foreach (string date in sortedAllDates.Keys)
            {
                ToolStripMenuItem allDatesItem = new ToolStripMenuItem();

                allDatesItem.Text = date;
                allDatesItem.Tag = dictDates[date];
                allDatesItem.ToolTipText = source;

                allDatesItem.Click += cmsAllDatesItem_Click;

                cmsAllDates.Items.Add(allDatesItem);
            }

            if (source == nameof(btnSetReceiptDate))
            {
                ToolStripSeparator toolStripSeparator = new ToolStripSeparator();

                cmsAllDates.Items.Add(toolStripSeparator);

                ToolStripMenuItem allDatesItem = new ToolStripMenuItem();

                allDatesItem.Text = DateTime.Now.ToString("yyyy-MM-dd") + " (bieżąca)";
                allDatesItem.Tag = DateTime.Now.ToString("yyyy-MM-dd");
                allDatesItem.ToolTipText = nameof(btnSetReceiptDate);

                allDatesItem.Click += cmsAllDatesItem_Click;

                cmsAllDates.Items.Add(allDatesItem);
            }

            cmsAllDates.Show(button, 0, button.Height);
        }

        private void cmsAllDatesItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            if (item.ToolTipText == nameof(btnSetIssueDate))
            {
                txtIssueDate.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetSaleDate))
            {
                txtSaleDate.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetPaymentTerm))
            {
                txtPaymentTerm.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetReceiptDate))
            {
                txtReceiptDate.Text = item.Text;
            }
        }

        private void btnSetSaleDate_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetSaleDate), (Button)sender);
        }

        private void btnSetPaymentTerm_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetPaymentTerm), (Button)sender);
        }

        private void txtPaymentTermAddDays_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                btnPaymentTermFromIssueDate.PerformClick();
            }
        }

        private void btnPmCash_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "GOTÓWKA";
        }

        private void btnPmTransfer_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "PRZELEW";
        }

        private void btnPmCreditCard_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "KARTA";

        }

        private void btnCheckDoc_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtInvoiceNo.Text) ||
                cmbDocumentType.SelectedIndex <= 0 ||
                !(((cmbDocumentType.SelectedIndex == 1) && !string.IsNullOrEmpty(txtPayerTaxid.Text)) ||
                  ((cmbDocumentType.SelectedIndex == 2) && !string.IsNullOrEmpty(txtSellerTaxid.Text))) ||
                string.IsNullOrEmpty(txtIssueDate.Text.Replace("-", "").Replace(" ", ""))
                )
            {
                MessageBox.Show("Aby sprawdzić czy dokument już istnieje w systemie eKsięgowy, należy uzupełnić pola:\r\n" +
                                "- numer faktury,\r\n" +
                                "- typ dokumentu,\r\n" +
                                "- nip nabywcy dla typu dokumentu \"sprzedażowy\",\r\n" +
                                "- lub nip sprzedawcy dla typu dokumentu \"zakupowy\",\r\n" +
                                "- data wystawienia",
                                "Błąd",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            this.Cursor = Cursors.WaitCursor;


            try
            {
                if (DocumentAlreadyRegistered(txtInvoiceNo.Text, cmbDocumentType.SelectedIndex, txtPayerTaxid.Text, txtSellerTaxid.Text, txtIssueDate.Text))
                {
                    this.Cursor = Cursors.Arrow;
                    MessageBox.Show(string.Format("Dokument o numerze {0} został już zarejestrowany w systemie eKsięgowy!", txtInvoiceNo.Text),
                    "Ostrzeżenie",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Można zarejestować dokument o numerze {0}.", txtInvoiceNo.Text),
                    "Informacja",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    this.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                string msg = GetHttpError(ex);

                this.Cursor = Cursors.Arrow;

                MessageBox.Show(string.IsNullOrEmpty(msg) ? ex.Message : msg,
                    "Błąd",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }
        }

        internal static string GetHttpError(Exception ex)
        {
            string msg = null;

            if (ex is System.Net.WebException)
            {
                System.Net.WebException wex = (System.Net.WebException)ex;

                if (wex.Response != null)
                {
                    using (var stream = wex.Response.GetResponseStream())
                    {
                        var sr = new System.IO.StreamReader(stream);
                        msg = sr.ReadToEnd();
                    }

                    wex.Response.Close();
                }
            }

            return msg;
        }

        private void btnSetReceiptDate_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetReceiptDate), (Button)sender);
        }

        private void txtCurrencyRate_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtCurrencyRate_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != ',' && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
                return;
            }
            else
            {
                if (char.IsPunctuation(e.KeyChar) && txtCurrencyRate.Text.Contains(','))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void OcrDocumentForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.Height < 910)
            {
                if (txtValidationResult.Height > 50)
                {
                    txtValidationResult.Height = 50;
                    panel1.Top -= 70;
                    panel1.Height += 70;
                }
            }
            else
            {
                if (txtValidationResult.Height < 120)
                {
                    txtValidationResult.Height = 120;
                    panel1.Top += 70;
                    panel1.Height -= 70;
                }
            }
        }

        private void btnReceiptDateFromIssueDate_Click(object sender, EventArgs e)
        {
            txtReceiptDate.Text = txtIssueDate.Text;
        }

        private void btnPrevPage_Click(object sender, EventArgs e)
        {
            if (currentPageIndex > 0)
            {
                currentPageIndex--;
                onMouseStr = null;
                ShowPage();
            }
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            if (currentPageIndex + 1 < sourceDocuments[currentDocIndex].Pages.Count)
            {
                currentPageIndex++;
                onMouseStr = null;
                ShowPage();
            }
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            if (!haltScaleEvent && pbScan.Image != null)
            {
                ScaleImage();
            }
        }

        private void plScrollBox_SizeChanged(object sender, EventArgs e)
        {
            if (pbScan.Image != null)
            {
                ScaleImage();
            }
        }

        private void btnCurrencyPLN_Click(object sender, EventArgs e)
        {
            this.txtCurrency.Text = "PLN";
        }

        private void btnCurrencyEUR_Click(object sender, EventArgs e)
        {
            this.txtCurrency.Text = "EUR";
        }

        private void btnCurrencyGBP_Click(object sender, EventArgs e)
        {
            this.txtCurrency.Text = "GBP";
        }

        private void btnCurrencyCHF_Click(object sender, EventArgs e)
        {
            this.txtCurrency.Text = "CHF";
        }

        private void cmsGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            miAddTaxRate.DropDownItems.Clear();
            foreach (string rate in allTaxRates)
            {
                miAddTaxRate.DropDownItems.Add(rate, null, miAddTaxRateItem_Click);
            }
        }

        private void miAddTaxRateItem_Click(object sender, EventArgs e)
        {
            SetTaxRate(((ToolStripItem)sender).Text);
        }

        private void miClearTaxRateAmounts_Click(object sender, EventArgs e)
        {
            if (dgAmounts.CurrentRow == null)
                return;

            System.Data.DataRow dR = ((System.Data.DataRowView)dgAmounts.CurrentRow.DataBoundItem).Row;
            dR[nameof(Netto)] = System.DBNull.Value;
            dR[nameof(Vat)] = System.DBNull.Value;
            dR[nameof(Brutto)] = System.DBNull.Value;

            CalculateSummary();
            ValidateFormWithResult(dgAmounts);
        }

        private void miDeleteTaxRate_Click(object sender, EventArgs e)
        {
            if (dgAmounts.CurrentRow == null)
                return;

            System.Data.DataRow dR = ((System.Data.DataRowView)dgAmounts.CurrentRow.DataBoundItem).Row;
            dR.Table.Rows.Remove(dR);

            CalculateSummary();
            ValidateFormWithResult(dgAmounts);
        }
    }
}
