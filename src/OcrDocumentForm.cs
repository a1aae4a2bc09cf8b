/*
 * Shows the scanned pages of a list of source documents, recognises the current document and lets
 * the user check and correct the data extracted from it. LoadDocumentImage takes the recognised
 * document from restDocsQueue or recognises it on the spot, and starts a background thread that
 * recognises the documents after it. It then loads the config for the detected language, extracts
 * scalar fields and per-rate amounts into result, and fills the text boxes and the amounts grid.
 * pbScan_Paint outlines, on the current page, the strings behind each extracted value, the hovered
 * or selected strings and, after F2, the text lines. Mouse handlers select strings and build a
 * context menu whose items write the chosen text into a field and into result. LoadConfig must
 * have filled FieldPens and selectionPen, and result and allStrings must be set, before painting
 * and the mouse handlers do anything.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace OcrDocs
{
    public partial class OcrDocumentForm : Form
    {
        /// <summary>
        /// Pixel size of the page image shown, set by ShowPage; getScaleFactor divides the picture
        /// box client size by these to map image coordinates to control coordinates.
        /// </summary>
        int imageWidth;
        int imageHeight;

        /// <summary>
        /// Languages read from languages.xml when the form loads; each one also becomes an item of
        /// cmsLanguages.
        /// </summary>
        private List<OcrLanguage> languages = null;
        /// <summary>
        /// Extraction result of the current document; it stays null until the first document has
        /// loaded, and the paint and mouse handlers do nothing while it is null.
        /// </summary>
        private OcrResult result = null;
        /// <summary>
        /// Every recognised string of the current document across all pages; each string's
        /// PageIndex decides whether it is hit-tested or drawn on the page shown.
        /// </summary>
        private List<OcrString> allStrings = new List<OcrString>();
        /// <summary>
        /// Strings picked by click or drag; while it is non-empty it is drawn instead of the
        /// hovered string, and a right click offers their joined text.
        /// </summary>
        private List<OcrString> selectedStrings = new List<OcrString>();
        /// <summary>
        /// String under the mouse pointer on the current page, found by pbScan_MouseMove; it is
        /// drawn only when nothing is selected.
        /// </summary>
        private OcrString onMouseStr = null;
        /// <summary>
        /// True between a left MouseDown and the next MouseUp; the two points are control
        /// coordinates of the drag rectangle.
        /// </summary>
        private bool mouseSelectionStarted = false;
        private Point mouseSelectionStartPoint = Point.Empty;
        private Point mouseSelectionCurrentPoint = Point.Empty;
        private Pen selectionPen;
        /// <summary>
        /// Follows the Ctrl key from KeyDown and KeyUp; when true, clicks and drags add to
        /// selectedStrings instead of replacing it.
        /// </summary>
        private bool controlKeyDown = false;
        /// <summary>
        /// True only while ShowPage resets trackBar1.Value to its minimum.
        /// </summary>
        private bool haltScaleEvent = false;

        /// <summary>
        /// One pen per field type, rebuilt by LoadConfig from the configured colours; pbScan_Paint
        /// and the context menu colours look up pens here by field type.
        /// </summary>
        private Dictionary<OcrFields, Pen> FieldPens = new Dictionary<OcrFields, Pen>();

        private List<SourceDocument> sourceDocuments = null;
        private List<OcrExtractedData> allDates = null;

        private int currentDocIndex = 0;
        private int currentPageIndex = 0;

        private List<string> allTaxRates = new List<string> { "23", "8", "5", "0", "NP", "ZW" };
        private OcrDocument currentOcrDoc = null;
        /// <summary>
        /// Recognised documents keyed by SourceDocument.Id, shared by the UI thread and the
        /// background thread; GetOrAdd means a document is recognised once and then reused when the
        /// user returns to it or changes the language.
        /// </summary>
        private ConcurrentDictionary<string, OcrDocument> restDocsQueue = new ConcurrentDictionary<string, OcrDocument>();
        /// <summary>
        /// Created once, on the first LoadDocumentImage, and never restarted.
        /// </summary>
        private Thread restProcessDocsThread = null;

        private bool showLineBlocks = false;
        /// <summary>
        /// True while LoadDocumentImage writes into the controls; the finally block resets it even
        /// when loading fails.
        /// </summary>
        private bool haltEvents = false;
        private OcrLanguage currentLanguage = null;
        private bool fullScreen = false;
        /// <summary>
        /// Set when the form closes; RestProcessDocs checks it before each document, so a
        /// recognition already running finishes first.
        /// </summary>
        private bool restProcessesDocAbort = false;

        private PictureBox pbScan;
        private ContextMenuStrip cmsImage;
        private TextBox txtInvoiceNo;
        private Label label1;
        private Label label6;
        private MaskedTextBox txtBankAccountNo;
        private Label label5;
        private MaskedTextBox txtPaymentTerm;
        private Label label4;
        private MaskedTextBox txtSaleDate;
        private Label label3;
        private MaskedTextBox txtIssueDate;
        private Label label2;
        private TextBox txtPayerTaxid;
        private ToolTip ttToolTip;
        private DataGridView dgAmounts;
        private Label label7;
        private TextBox txtCurrency;
        private ContextMenuStrip cmsGrid;
        private ToolStripMenuItem miAddTaxRate;
        private ToolStripMenuItem miClearTaxRateAmounts;
        private ToolStripMenuItem miDeleteTaxRate;
        private XtraScrollableControl plScrollBox;
        private IContainer components = null;
        private TrackBar trackBar1;
        private Label lbLoading;
        private Label label8;
        private Label label9;
        private Label lbDocument;
        private Label lbPage;
        private Button btnNextPage;
        private Button btnPrevPage;
        private Button btnRegister;
        private Label label11;
        private Button btnCurrencyPLN;
        private Button btnCurrencyEUR;
        private Button btnCurrencyGBP;
        private Button btnCurrencyCHF;
        private Button btnIssueDateFromSaleDate;
        private Button btnSaleDateFromIssueDate;
        private Button btnPaymentTermFromIssueDate;
        private NumericUpDown txtPaymentTermAddDays;
        private TextBox txtValidationResult;
        private Button btnDelete;
        private Button btnCurrencyUSD;
        private CheckBox cbxPL_IBAN;
        private TextBox txtSellerTaxid;
        private Label label12;
        private Button btnReverseAmountsSign;
        private ComboBox cmbDocumentType;
        private Label label13;
        private Button btnAddTaxRate23;
        private Button btnAddTaxRate8;
        private Button btnAddTaxRate5;
        private LinkLabel llOriginalFileName;
        private Button btnDetectedLang;
        private ContextMenuStrip cmsLanguages;
        private TextBox txtTotalNetto;
        private TextBox txtTotalVat;
        private TextBox txtTotalGross;
        private Label label15;
        private Label lbCompanyName;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem miCalcFromBrutto;
        private Button btnSetIssueDate;
        private ContextMenuStrip cmsAllDates;
        private Button btnSetSaleDate;
        private Button btnSetPaymentTerm;
        private Label label10;
        private TextBox txtComments;
        private TextBox txtPaymentName;
        private Label label14;
        private Button btnPmCreditCard;
        private Button btnPmTransfer;
        private Button btnPmCash;
        private Button btnCheckDoc;
        private Button btnSetReceiptDate;
        private MaskedTextBox txtReceiptDate;
        private Label label17;
        private TextBox txtCurrencyRate;
        private Label label16;
        private DataGridViewTextBoxColumn TaxRate;
        private DataGridViewTextBoxColumn Netto;
        private DataGridViewTextBoxColumn Vat;
        private DataGridViewTextBoxColumn Brutto;
        private Label label18;
        private ComboBox cmbVehiclePlate;
        private Panel panel1;
        private Button btnReceiptDateFromIssueDate;

        /// <summary>
        /// Keeps the list before the designer code runs; currentDocIndex indexes into it from the
        /// first load on.
        /// </summary>
        public OcrDocumentForm(List<SourceDocument> sourceDocuments)
        {
            this.sourceDocuments = sourceDocuments;
            InitializeComponent();
        }

        private void OcrDocumentForm_Load(object sender, EventArgs e)
        {
            // Stored bounds are restored only for a non-maximised window and only when the saved
            // left and top are not negative; otherwise the designer's position stays.
            if (!Properties.Settings.Default.OcrDocumentForm_windowMaximized)
            {
                if (Properties.Settings.Default.OcrDocumentForm_windowLeft >= 0 && Properties.Settings.Default.OcrDocumentForm_windowTop >= 0)
                {
                    this.Left = Properties.Settings.Default.OcrDocumentForm_windowLeft;
                    this.Top = Properties.Settings.Default.OcrDocumentForm_windowTop;
                    this.Height = Properties.Settings.Default.OcrDocumentForm_windowHeight;
                    this.Width = Properties.Settings.Default.OcrDocumentForm_windowWidth;
                }
            }
            else
                this.WindowState = FormWindowState.Maximized;

            // languages.xml is read from the executable's folder, and every language gets a menu
            // item carrying the language object in Tag for miLang_Click.
            string langFilePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "languages.xml");
            languages = OcrLanguage.Load(langFilePath);
            foreach (OcrLanguage lang in languages)
            {
                ToolStripMenuItem miLang = new ToolStripMenuItem();
                miLang.Text = lang.Name;
                miLang.Tag = lang;
                miLang.Click += new EventHandler(miLang_Click);
                cmsLanguages.Items.Add(miLang);
            }

            // The placeholder vehicle with ID 0 sits at index 0 and means no vehicle;
            // SelectVehicle skips it and LoadDocumentImage falls back to index 0.
            EK_Vehicle v = new EK_Vehicle();
            v.ID = 0;
            v.NAZWA = "Brak";
            v.NR_REJ = "Brak";
            cmbVehiclePlate.Items.Add(v);
            foreach (EK_Vehicle vehicle in MainForm.Vehicles)
            {
                cmbVehiclePlate.Items.Add(vehicle);
            }
            cmbVehiclePlate.SelectedIndex = 0;

            // Polish config is loaded first so FieldPens exists before any paint;
            // LoadDocumentImage loads the config of the detected language later.
            LoadConfig("pl");
        }

        private void miLang_Click(object sender, EventArgs e)
        {
            // LoadDocumentImage is called with keepLanguage true so the chosen language is not
            // replaced by detection; the recognised document comes from restDocsQueue, so only
            // extraction runs again, and the page, selection and hover are reset.
            currentLanguage = (OcrLanguage)((ToolStripMenuItem)sender).Tag;
            LoadDocumentImage(true);
        }

        private void LoadConfig(string lang)
        {
            try
            {
                // The config file name is built from the language code, for example "pl" gives
                // ocrconfig-pl.xml in the executable's folder; a missing file throws into the
                // catch below, which shows the error and closes the form.
                string configFilePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ocrconfig-" + lang + ".xml");
                if (!File.Exists(configFilePath))
                {
                    throw new Exception("Brak pliku konfiguracyjnego dla języka: " + lang);
                }
                OcrConfig.Config = OcrConfig.Load(configFilePath);
                int penWidth = 2;

                // LoadConfig runs once per loaded document, and Dictionary.Add throws on a key
                // already present, so the old pens are cleared first.
                FieldPens.Clear();
                FieldPens.Add(OcrFields.AmountNetto, new Pen(OcrConfig.Config.Amounts.NettoColor, penWidth));
                FieldPens.Add(OcrFields.AmountVat, new Pen(OcrConfig.Config.Amounts.VatColor, penWidth));
                FieldPens.Add(OcrFields.AmountGross, new Pen(OcrConfig.Config.Amounts.GrossColor, penWidth));
                FieldPens.Add(OcrFields.TaxRate, new Pen(OcrConfig.Config.Amounts.TaxRateColor, penWidth));
                FieldPens.Add(OcrFields.BankAccount, new Pen(OcrConfig.Config.Scalars.BankAccount.Color, penWidth));
                FieldPens.Add(OcrFields.Currency, new Pen(OcrConfig.Config.Scalars.Currency.Color, penWidth));
                FieldPens.Add(OcrFields.InvoiceNo, new Pen(OcrConfig.Config.Scalars.InvoiceNo.Color, penWidth));
                FieldPens.Add(OcrFields.IssueDate, new Pen(OcrConfig.Config.Scalars.IssueDate.Color, penWidth));
                FieldPens.Add(OcrFields.PayerTaxid, new Pen(OcrConfig.Config.Scalars.PayerTaxid.Color, penWidth));
                FieldPens.Add(OcrFields.SellerTaxid, new Pen(OcrConfig.Config.Scalars.SellerTaxid.Color, penWidth));
                // PaymentTerm is drawn with the colour configured for PaymentDate.
                FieldPens.Add(OcrFields.PaymentTerm, new Pen(OcrConfig.Config.Scalars.PaymentDate.Color, penWidth));
                FieldPens.Add(OcrFields.SaleDate, new Pen(OcrConfig.Config.Scalars.SaleDate.Color, penWidth));
                FieldPens.Add(OcrFields.ReceiptDate, new Pen(OcrConfig.Config.Scalars.ReceiptDate.Color, penWidth));
                FieldPens.Add(OcrFields.Comments, new Pen(OcrConfig.Config.Scalars.Comments.Color, penWidth));
                FieldPens.Add(OcrFields.PaymentName, new Pen(OcrConfig.Config.Scalars.PaymentName.Color, penWidth));
                FieldPens.Add(OcrFields.VehicleRegistrationPlates, new Pen(OcrConfig.Config.Scalars.VehicleRegistrationPlates.Color, penWidth));
                selectionPen = new Pen(OcrConfig.Config.SelectionColor, penWidth);

                // With this setting each data label and grid header takes its field's colour, so
                // the labels match the outlines on the image.
                if (Properties.Settings.Default.ColorizeDataLabels)
                {
                    this.label1.BackColor = Color.White;
                    this.label2.BackColor = Color.White;
                    this.label3.BackColor = Color.White;
                    this.label4.BackColor = Color.White;
                    this.label5.BackColor = Color.White;
                    this.label6.BackColor = Color.White;
                    this.label7.BackColor = Color.White;
                    this.label12.BackColor = Color.White;
                    this.label10.BackColor = Color.White;
                    this.label14.BackColor = Color.White;
                    this.label17.BackColor = Color.White;
                    this.label18.BackColor = Color.White;

                    this.label1.ForeColor = OcrConfig.Config.Scalars.InvoiceNo.Color;
                    this.label2.ForeColor = OcrConfig.Config.Scalars.PayerTaxid.Color;
                    this.label12.ForeColor = OcrConfig.Config.Scalars.SellerTaxid.Color;
                    this.label3.ForeColor = OcrConfig.Config.Scalars.IssueDate.Color;
                    this.label4.ForeColor = OcrConfig.Config.Scalars.SaleDate.Color;
                    this.label5.ForeColor = OcrConfig.Config.Scalars.PaymentDate.Color;
                    this.label6.ForeColor = OcrConfig.Config.Scalars.BankAccount.Color;
                    this.label7.ForeColor = OcrConfig.Config.Scalars.Currency.Color;
                    this.label10.ForeColor = OcrConfig.Config.Scalars.Comments.Color;
                    this.label14.ForeColor = OcrConfig.Config.Scalars.PaymentName.Color;
                    this.label17.ForeColor = OcrConfig.Config.Scalars.ReceiptDate.Color;
                    this.label18.ForeColor = OcrConfig.Config.Scalars.VehicleRegistrationPlates.Color;

                    // WinForms ignores header cell styles while visual header styles are enabled,
                    // so they are turned off before the header colours are set.
                    dgAmounts.EnableHeadersVisualStyles = false;
                    this.TaxRate.HeaderCell.Style.ForeColor = OcrConfig.Config.Amounts.TaxRateColor;
                    this.Netto.HeaderCell.Style.ForeColor = OcrConfig.Config.Amounts.NettoColor;
                    this.Vat.HeaderCell.Style.ForeColor = OcrConfig.Config.Amounts.VatColor;
                    this.Brutto.HeaderCell.Style.ForeColor = OcrConfig.Config.Amounts.GrossColor;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message+"\r\n"+ex.StackTrace, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }

        #region ImageControl
        private void pbScan_Paint(object sender, PaintEventArgs e)
        {
            if (pbScan.Image != null)
            {
                // A null scale factor means no image, so nothing is drawn.
                ImageScaleFactor sf = getScaleFactor();

                if (sf == null) return;

                if (result != null)
                {
                    //select all extracted data so its bounding borders are shown on the image
                    //paramatric value showing borders of the extracted data
                    foreach (OcrFields fieldType in result.Scalars.Keys)
                    {
                        // Outlines of every scalar field come first, in the colour of its field
                        // type, and only for strings on the page shown.
                        OcrExtractedData ocrData = result.Scalars[fieldType];
                        foreach (OcrString os in ocrData.FromStrings)
                        {
                            if (os.PageIndex != currentPageIndex)
                                continue;

                            Rectangle r = new Rectangle();

                            // Image coordinates are scaled and shifted by the centring offset,
                            // then padded by 3 pixels on each side; for HPos 100, scale 0.5 and
                            // XOffset 20 this gives X = 50 + 20 - 3 = 67, and a width of 40 gives
                            // 20 + 6 = 26.
                            r.X = (int)(os.HPos * sf.ScaleFactor) + sf.XOffset - 3;
                            r.Y = (int)(os.VPos * sf.ScaleFactor) + sf.YOffset - 3;
                            r.Width = (int)(os.Width * sf.ScaleFactor) + 6;
                            r.Height = (int)(os.Height * sf.ScaleFactor) + 6;

                            e.Graphics.DrawRectangle(FieldPens[ocrData.FieldType], r);
                        }
                    }

                    foreach (string key in result.Amounts.Keys)
                    {
                        // Each rate key can hold a netto, a VAT, a gross and a tax-rate entry, and
                        // each is outlined with its own field type's pen.
                        foreach (OcrExtractedData ocrData in result.Amounts[key])
                        {
                            foreach (OcrString os in ocrData.FromStrings)
                            {
                                if (os.PageIndex != currentPageIndex)
                                    continue;

                                Rectangle r = new Rectangle();

                                r.X = (int)(os.HPos * sf.ScaleFactor) + sf.XOffset - 3;
                                r.Y = (int)(os.VPos * sf.ScaleFactor) + sf.YOffset - 3;
                                r.Width = (int)(os.Width * sf.ScaleFactor) + 6;
                                r.Height = (int)(os.Height * sf.ScaleFactor) + 6;

                                e.Graphics.DrawRectangle(FieldPens[ocrData.FieldType], r);
                            }
                        }
                    }


                    //mouse selection
                    if (mouseSelectionStarted)
                    {
                        Rectangle r = new Rectangle();

                        // Min and Abs keep the rectangle valid whatever the drag direction;
                        // dragging from (50,80) up to (10,30) gives X 10, Y 30, width 40, height
                        // 50.
                        r.X = Math.Min(mouseSelectionStartPoint.X, mouseSelectionCurrentPoint.X);
                        r.Y = Math.Min(mouseSelectionStartPoint.Y, mouseSelectionCurrentPoint.Y);
                        r.Width = Math.Abs(mouseSelectionStartPoint.X - mouseSelectionCurrentPoint.X);
                        r.Height = Math.Abs(mouseSelectionStartPoint.Y - mouseSelectionCurrentPoint.Y);

                        e.Graphics.DrawRectangle(Pens.Silver, r);
                    }
                    else
                    {
                        // The selection takes precedence over the hovered string, so a hover
                        // outline is shown only while nothing is selected.
                        if (selectedStrings.Count > 0)
                        {
                            foreach (OcrString ocrString in selectedStrings)
                            {
                                if (ocrString.PageIndex != currentPageIndex)
                                    continue;

                                Rectangle r = new Rectangle();
                                r.X = (int)(ocrString.HPos * sf.ScaleFactor) + sf.XOffset - 3;
                                r.Y = (int)(ocrString.VPos * sf.ScaleFactor) + sf.YOffset - 3;
                                r.Width = (int)(ocrString.Width * sf.ScaleFactor) + 6;
                                r.Height = (int)(ocrString.Height * sf.ScaleFactor) + 6;

                                e.Graphics.DrawRectangle(selectionPen, r);
                            }
                        }
                        else
                        {
                            if (onMouseStr != null)
                            {
                                Rectangle r = new Rectangle();
                                r.X = (int)(onMouseStr.HPos * sf.ScaleFactor) + sf.XOffset - 3;
                                r.Y = (int)(onMouseStr.VPos * sf.ScaleFactor) + sf.YOffset - 3;
                                r.Width = (int)(onMouseStr.Width * sf.ScaleFactor) + 6;
                                r.Height = (int)(onMouseStr.Height * sf.ScaleFactor) + 6;

                                e.Graphics.DrawRectangle(selectionPen, r);
                            }
                        }
                    }

                    //show text block borders
                    if (showLineBlocks)
                    {
                        // Counts every drawn line of the page so neighbouring lines alternate
                        // between two colours.
                        var currentIndex = 0;
                        OcrPage page;

                        for (int i = 0; i < currentOcrDoc.Pages.Count; i++)
                        {
                            page = currentOcrDoc.Pages[i];

                            // Pages are walked in order and only the one whose position equals
                            // currentPageIndex is outlined.
                            if (i == currentPageIndex)
                            {
                                foreach (OcrComposedBlock block in page.ComposedBlocks)
                                {
                                    foreach (OcrTextBlock textBlock in block.TextBlocks)
                                    {
                                        foreach (OcrTextLine textLine in textBlock.TextLines)
                                        {
                                            // Lines under a tenth as wide as they are tall are
                                            // skipped; for width 5 and height 80 the ratio is
                                            // 0.0625.
                                            if ((double)textLine.Width / textLine.Height < 0.1)
                                                continue;

                                            Rectangle r = new Rectangle();
                                            r.X = (int)(textLine.HPos * sf.ScaleFactor) + sf.XOffset - 3;
                                            r.Y = (int)(textLine.VPos * sf.ScaleFactor) + sf.YOffset - 3;
                                            r.Width = (int)(textLine.Width * sf.ScaleFactor) + 6;
                                            r.Height = (int)(textLine.Height * sf.ScaleFactor) + 6;

                                            e.Graphics.DrawRectangle(currentIndex % 2 == 0 ? Pens.PaleGreen : Pens.NavajoWhite, r);

                                            currentIndex++;
                                        }
                                    }

                                 
                                }
                            }
                        }

                    }
                }
            }
        }
        #endregion
        private void pbScan_MouseClick(object sender, MouseEventArgs e)
        {
            if (result != null)
            {
                // The wait cursor is reset before each return below, including the early return
                // when there is no image.
                this.Cursor = Cursors.WaitCursor;

                ttToolTip.RemoveAll();
                object selectedObject = null;
                string amountValue = "";

                ImageScaleFactor sf = getScaleFactor();
                if (sf == null)
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }

                // Control coordinates are mapped back to image coordinates; with XOffset 20 and
                // scale 0.5 (reverse 2) a click at X 120 gives (120 - 20) * 2 = 200.
                int clickedPointX = Convert.ToInt32((e.X - sf.XOffset) * sf.ScaleFactorRev);
                int clickedPointY = Convert.ToInt32((e.Y - sf.YOffset) * sf.ScaleFactorRev);

                if (e.Button == MouseButtons.Right)
                {
                    // With no selection, a right click uses the hovered string or else the first
                    // string of the current page whose box, edges included, holds the point.
                    if (selectedStrings.Count == 0)
                    {
                        if (onMouseStr != null)
                        {
                            selectedObject = onMouseStr;
                            amountValue = onMouseStr.Content;
                        }
                        else
                        {
                            //select single string
                            foreach (OcrString os in allStrings)
                            {
                                if (os.PageIndex != currentPageIndex)
                                    continue;

                                if (os.HPos <= clickedPointX && os.HPos + os.Width >= clickedPointX && os.VPos <= clickedPointY && os.VPos + os.Height >= clickedPointY)
                                {
                                    selectedObject = os;
                                    amountValue = os.Content;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a selection, the menu header shows the joined text cut to 50
                        // characters plus "...", and the item tags hold selectedStrings itself.
                        List<string> vals = new List<string>();
                        foreach (OcrString os in selectedStrings)
                        {
                            vals.Add(os.Content);
                        }
                        amountValue = String.Join(" ", vals.ToArray());
                        if (amountValue.Length > 50) amountValue = amountValue.Substring(0, 50) + "...";
                        selectedObject = selectedStrings;
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    // A left click replaces the selection unless Ctrl is held; it adds the first
                    // string under the point that is not a space or blank, so a space box over the
                    // same spot is passed over.
                    if (!controlKeyDown)
                    {
                        selectedStrings.Clear();
                    }
                    //select single string
                    foreach (OcrString os in allStrings)
                    {
                        if (os.PageIndex != currentPageIndex)
                            continue;

                        if (os.HPos <= clickedPointX && os.HPos + os.Width >= clickedPointX && os.VPos <= clickedPointY && os.VPos + os.Height >= clickedPointY)
                        {
                            if (os.IsSpace || string.IsNullOrEmpty(os.Content) || os.Content.Trim() == "")
                            {
                                continue;
                            }
                            selectedStrings.Add(os);
                            break;
                        }
                    }
                    // The left button only changes the selection and never opens the menu.
                    this.Cursor = Cursors.Arrow;
                    return;
                }

                ContextMenuStrip ctxMenu = cmsImage;
                if (e.Button == MouseButtons.Right && selectedObject != null)
                {
                    bool colorized = Properties.Settings.Default.ColorizeDataLabels;
                    // The menu is rebuilt on every right click; miImageClick tells the items apart
                    // by their exact Text, so a change to an item text must be made in its switch
                    // too.
                    ctxMenu.Items.Clear();
                    // Disabled first item that only shows the text picked.
                    ToolStripMenuItem mi = new ToolStripMenuItem();
                    mi.Text = amountValue;
                    mi.Enabled = false;
                    ctxMenu.Items.Add(mi);
                    ToolStripSeparator sep = new ToolStripSeparator();
                    ctxMenu.Items.Add(sep);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Numer faktury";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.InvoiceNo].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    // Tax id items are offered only while their text boxes are enabled.
                    if (txtPayerTaxid.Enabled)
                    {
                        mi = new ToolStripMenuItem();
                        mi.Text = "-> NIP Nabywcy";
                        mi.Tag = selectedObject;
                        if (colorized) mi.ForeColor = FieldPens[OcrFields.PayerTaxid].Color;
                        mi.Click += new EventHandler(miImageClick);
                        ctxMenu.Items.Add(mi);
                    }

                    if (txtSellerTaxid.Enabled)
                    {
                        mi = new ToolStripMenuItem();
                        mi.Text = "-> NIP Sprzedawcy";
                        mi.Tag = selectedObject;
                        if (colorized) mi.ForeColor = FieldPens[OcrFields.SellerTaxid].Color;
                        mi.Click += new EventHandler(miImageClick);
                        ctxMenu.Items.Add(mi);
                    }

                    sep = new ToolStripSeparator();
                    ctxMenu.Items.Add(sep);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Data wystawienia";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.IssueDate].Color;
                    mi.Click += new EventHandler(miImageClick);

                    ctxMenu.Items.Add(mi);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Data sprzedaży";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.SaleDate].Color;
                    mi.Click += new EventHandler(miImageClick);

                    ctxMenu.Items.Add(mi);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Termin płatności";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.PaymentTerm].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Forma płatności";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.PaymentName].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Data otrzymania dokumentu";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.ReceiptDate].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);
                    sep = new ToolStripSeparator();
                    ctxMenu.Items.Add(sep);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Numer rachunku bankowego";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.BankAccount].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);
                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Numer rejestracyjny pojazdu";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.VehicleRegistrationPlates].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);
                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Waluta";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = FieldPens[OcrFields.Currency].Color;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);
                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Uwagi";
                    mi.Tag = selectedObject;
                    if (colorized) mi.ForeColor = Color.DarkCyan;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    mi = new ToolStripMenuItem();
                    mi.Text = "-> Stawka VAT";
                    mi.Tag = selectedObject;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    // One group of netto, VAT and gross items per grid row; the grid's DataTable
                    // is set by LoadDocumentImage.
                    DataTable dt = (DataTable)dgAmounts.DataSource;
                    foreach (DataRow item in dt.Rows)
                    {
                        sep = new ToolStripSeparator();
                        ctxMenu.Items.Add(sep);

                        // Rates starting with a digit get a percent sign for display, so "23"
                        // shows as "23%" while "ZW" stays as it is; ToolTipText keeps the trimmed
                        // upper-case rate that miImageClick uses to find the grid row and the key
                        // in result.Amounts.
                        string taxRate = Convert.ToString(item["TaxRate"]).Trim().ToUpper();
                        string taxRateShow = taxRate;
                        if (taxRate.Length > 0 && Char.IsDigit(taxRate[0]))
                            taxRateShow = taxRate + "%";

                        mi = new ToolStripMenuItem();
                        mi.Text = string.Format("-> {0}, kwota netto", taxRateShow);
                        mi.Tag = selectedObject;
                        mi.ToolTipText = taxRate;
                        if (colorized) mi.ForeColor = FieldPens[OcrFields.AmountNetto].Color;
                        mi.Click += new EventHandler(miImageClick);
                        ctxMenu.Items.Add(mi);

                        mi = new ToolStripMenuItem();
                        mi.Text = string.Format("-> {0}, kwota VAT", taxRateShow);
                        mi.Tag = selectedObject;
                        mi.ToolTipText = taxRate;
                        if (colorized) mi.ForeColor = FieldPens[OcrFields.AmountVat].Color;
                        mi.Click += new EventHandler(miImageClick);
                        ctxMenu.Items.Add(mi);

                        mi = new ToolStripMenuItem();
                        mi.Text = string.Format("-> {0}, kwota brutto", taxRateShow);
                        mi.Tag = selectedObject;
                        mi.ToolTipText = taxRate;
                        if (colorized) mi.ForeColor = FieldPens[OcrFields.AmountGross].Color;
                        mi.Click += new EventHandler(miImageClick);
                        ctxMenu.Items.Add(mi);
                    }

                    sep = new ToolStripSeparator();
                    ctxMenu.Items.Add(sep);

                    mi = new ToolStripMenuItem();
                    mi.Text = "Kopiuj";
                    mi.Tag = selectedObject;
                    mi.Click += new EventHandler(miImageClick);
                    ctxMenu.Items.Add(mi);

                    // The menu opens at the click point inside pbScan.
                    ctxMenu.Show(pbScan, e.X, e.Y);
                }
                this.Cursor = Cursors.Arrow;
            }
        }

        private void OcrDocumentForm_Shown(object sender, EventArgs e)
        {
            // Runs after the window is on screen, so the form is visible while the first document
            // is recognised.
            lbCompanyName.Text = MainForm.Company.name;
            LoadDocumentImage();
        }

        private void OcrDocumentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.OcrDocumentForm_windowMaximized = this.WindowState == FormWindowState.Maximized;
            // Bounds are saved only in the normal state, as a maximised or minimised window
            // reports other values; the maximised flag is saved on its own.
            if (this.WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.OcrDocumentForm_windowLeft = this.Left;
                Properties.Settings.Default.OcrDocumentForm_windowTop = this.Top;
                Properties.Settings.Default.OcrDocumentForm_windowWidth = this.Width;
                Properties.Settings.Default.OcrDocumentForm_windowHeight = this.Height;
            }
            Properties.Settings.Default.Save();
            // Tells the background thread to stop before its next document.
            restProcessesDocAbort = true;
        }

        private void OcrDocumentForm_KeyDown(object sender, KeyEventArgs e)
        {
            // e.Control reflects the Ctrl modifier on every key press; F2 toggles the text-line
            // outlines and repaints.
            controlKeyDown = e.Control;
            if (e.KeyCode == Keys.F2)
            {
                showLineBlocks = !showLineBlocks;
                e.Handled = true;
                pbScan.Invalidate();
            }
        }

        private void OcrDocumentForm_KeyUp(object sender, KeyEventArgs e)
        {
            // Only releasing Ctrl itself clears the flag.
            if (e.KeyCode == Keys.ControlKey)
                controlKeyDown = false;
        }

        private void LoadDocumentImage()
        {
            LoadDocumentImage(false);
        }

        /// <summary>
        /// Recognises the current document (or takes it from restDocsQueue), extracts its data and
        /// fills the form. keepLanguage keeps the language chosen from the menu.
        /// </summary>
        private void LoadDocumentImage(bool keepLanguage)
        {
            // Page, selection and hover are reset before ShowPage, since the strings of the
            // previous document no longer apply.
            SourceDocument doc = sourceDocuments[currentDocIndex];
            currentPageIndex = 0;
            selectedStrings.Clear();
            onMouseStr = null;
            mouseSelectionStarted = false;
            ShowPage();
            Cursor = Cursors.WaitCursor;
            ShowLoadingInfo("Rozpoznawanie dokumentu...");
            try
            {
                // Returns the stored document if the background thread has finished it, otherwise
                // recognises it here on the UI thread; if both threads build the same id at once,
                // only one result is stored and both get it. An exception passes to the caller
                // after the finally block.
                OcrDocument ocrDoc = restDocsQueue.GetOrAdd(doc.Id, id => Recognise(doc));
                if (restProcessDocsThread == null)
                {
                    // Started once, with the documents after the current one at that time; a later
                    // load does not start another thread.
                    restProcessDocsThread = new Thread(RestProcessDocs);
                    restProcessDocsThread.IsBackground = true;
                    restProcessDocsThread.Start(sourceDocuments.Skip(currentDocIndex + 1).ToList());
                }
                currentOcrDoc = ocrDoc;
                // Language is detected from the recognised text unless the call keeps a language
                // already chosen.
                if (!keepLanguage || currentLanguage == null)
                    currentLanguage = OcrLanguage.DetectLanguage(languages, ocrDoc);
                btnDetectedLang.Text = currentLanguage.Name;
                // The config of the current language is loaded before extraction, which also
                // rebuilds the pens and label colours.
                LoadConfig(currentLanguage.Code);
                result = ocrDoc.ExtractData();
                allStrings = ocrDoc.GetAllStrings();
                allDates = ocrDoc.FindAllDates();

                haltEvents = true;
                txtInvoiceNo.Text = ScalarText(OcrFields.InvoiceNo);
                txtPayerTaxid.Text = ScalarText(OcrFields.PayerTaxid);
                txtSellerTaxid.Text = ScalarText(OcrFields.SellerTaxid);
                txtIssueDate.Text = ScalarText(OcrFields.IssueDate);
                txtSaleDate.Text = ScalarText(OcrFields.SaleDate);
                txtPaymentTerm.Text = ScalarText(OcrFields.PaymentTerm);
                txtReceiptDate.Text = ScalarText(OcrFields.ReceiptDate);
                txtPaymentName.Text = ScalarText(OcrFields.PaymentName);
                txtBankAccountNo.Text = ScalarText(OcrFields.BankAccount);
                txtCurrency.Text = ScalarText(OcrFields.Currency);
                txtComments.Text = ScalarText(OcrFields.Comments);
                txtCurrencyRate.Text = "";

                // One row per rate key in result.Amounts, with netto, VAT and gross taken from the
                // entries of matching field type; a missing amount stays DBNull, so a rate with
                // only a gross entry shows two empty cells.
                DataTable dt = new DataTable();
                dt.Columns.Add("TaxRate", typeof(string));
                dt.Columns.Add("Netto", typeof(decimal));
                dt.Columns.Add("Vat", typeof(decimal));
                dt.Columns.Add("Brutto", typeof(decimal));
                foreach (string rate in result.Amounts.Keys)
                {
                    DataRow row = dt.NewRow();
                    row["TaxRate"] = rate;
                    foreach (OcrExtractedData ed in result.Amounts[rate])
                    {
                        if (ed.FieldType == OcrFields.AmountNetto) row["Netto"] = ed.Data;
                        else if (ed.FieldType == OcrFields.AmountVat) row["Vat"] = ed.Data;
                        else if (ed.FieldType == OcrFields.AmountGross) row["Brutto"] = ed.Data;
                    }
                    dt.Rows.Add(row);
                }
                dgAmounts.DataSource = dt;

                // Queue files are named queue_ocr_<type>_<id>_<vehicle>.pdf.
                string[] fl = doc.OriginalFileName.StartsWith("queue_ocr_") ? doc.OriginalFileName.Split('_') : new string[0];
                cmbVehiclePlate.SelectedIndex = 0;
                // A vehicle found from the recognised plates wins; only when none matches is the
                // vehicle ID from the queue file name used, and with neither the placeholder stays
                // selected.
                if (!SelectVehicle(ScalarText(OcrFields.VehicleRegistrationPlates)) && fl.Length >= 5)
                {
                    foreach (EK_Vehicle v in cmbVehiclePlate.Items)
                        if (v.ID.ToString() == Path.GetFileNameWithoutExtension(fl[4]))
                            cmbVehiclePlate.SelectedItem = v;
                }
                cmbDocumentType.SelectedIndex = 0;
                // Queue files set the type from the name, index 1 for "sale" and index 2 for
                // anything else.
                if (fl.Length >= 4)
                    cmbDocumentType.SelectedIndex = fl[2] == "sale" ? 1 : 2;
                else
                    setDocumentType();
                // Register is enabled only after a document has loaded without an exception.
                btnRegister.Enabled = true;
                ValidateFormWithResult(null);
            }
            finally
            {
                haltEvents = false;
                HideLoadingInfo();
                Cursor = Cursors.Arrow;
            }
            // Repaints the outlines only when loading succeeded, since an exception leaves the
            // method in the finally block.
            pbScan.Invalidate();
        }

        private string ScalarText(OcrFields field)
        {
            // Missing or null fields give an empty string; dates are written as yyyy-MM-dd, the
            // format ValidateForm parses back.
            if (!result.Scalars.ContainsKey(field) || result.Scalars[field].Data == null)
                return "";
            object data = result.Scalars[field].Data;
            return data is DateTime ? ((DateTime)data).ToString("yyyy-MM-dd") : Convert.ToString(data);
        }

        private bool SelectVehicle(string plates)
        {
            // Both sides drop spaces and hyphens and are upper-cased, so "wx 123-45" matches
            // "WX12345"; an empty plate never matches, and on no match the selection is left
            // unchanged and false is returned.
            plates = plates.Replace(" ", "").Replace("-", "").ToUpper();
            foreach (EK_Vehicle v in cmbVehiclePlate.Items)
            {
                if (v.ID != 0 && plates != "" && (v.NR_REJ ?? "").Replace(" ", "").Replace("-", "").ToUpper() == plates)
                {
                    cmbVehiclePlate.SelectedItem = v;
                    return true;
                }
            }
            return false;
        }

        private void RestProcessDocs(object docs)
        {
            // Runs on the background thread with its own copy of the list; only restDocsQueue is
            // shared with the UI thread.
            foreach (SourceDocument doc in (List<SourceDocument>)docs)
            {
                if (restProcessesDocAbort) return;
                try
                {
                    // If Recognise throws, GetOrAdd stores nothing, so LoadDocumentImage tries
                    // again when the user opens that document.
                    restDocsQueue.GetOrAdd(doc.Id, id => Recognise(doc));
                }
                catch (Exception)
                {
                    // The form recognises the document itself when it opens it and reports the error.
                }
            }
        }

        /// <summary>
        /// Recognises every page of the document.
        /// </summary>
        private static OcrDocument Recognise(SourceDocument doc)
        {
            // Pages are loaded into one OcrDocument in the order of doc.Pages.
            OcrDocument ocrDoc = new OcrDocument();
            foreach (ImagePage page in doc.Pages)
                ocrDoc.Load(page.FileName);
            return ocrDoc;
        }

        private void ShowPage()
        {
            SourceDocument doc = sourceDocuments[currentDocIndex];
            Image old = pbScan.Image;
            // Image.FromFile keeps the file locked until the image is disposed, so a copy is shown
            // and the file image is disposed at once.
            using (Image img = Image.FromFile(doc.Pages[currentPageIndex].FileName))
                pbScan.Image = new Bitmap(img);
            // The old image is disposed only after pbScan holds the new one.
            if (old != null) old.Dispose();
            imageWidth = pbScan.Image.Width;
            imageHeight = pbScan.Image.Height;
            lbDocument.Text = string.Format("{0} / {1}", currentDocIndex + 1, sourceDocuments.Count);
            lbPage.Text = string.Format("{0} / {1}", currentPageIndex + 1, doc.Pages.Count);
            llOriginalFileName.Text = doc.OriginalFileName;
            // Every page starts at the lowest zoom.
            haltScaleEvent = true;
            trackBar1.Value = trackBar1.Minimum;
            haltScaleEvent = false;
            ScaleImage();
        }

        private void ScaleImage()
        {
            // Scroll position and box location are reset first, then the box gets trackBar1.Value
            // percent of the scroll area; at 150 an 800x600 area gives 1200x900.
            plScrollBox.AutoScrollPosition = Point.Empty;
            pbScan.Location = Point.Empty;
            pbScan.Size = new Size(plScrollBox.Width * trackBar1.Value / 100, plScrollBox.Height * trackBar1.Value / 100);
            pbScan.Invalidate();
        }

        private ImageScaleFactor getScaleFactor()
        {
            if (pbScan.Image == null)
                return null;
            ImageScaleFactor sf = new ImageScaleFactor();
            // Fits the whole image into the client area with one scale and centres it; a 2480x3508
            // image in 1200x900 gives min(0.4839, 0.2566) = 0.2566, about 636 pixels wide, so
            // XOffset is (1200 - 636.3) / 2 = 281 and YOffset 0.
            sf.ScaleFactor = Math.Min((double)pbScan.ClientSize.Width / imageWidth, (double)pbScan.ClientSize.Height / imageHeight);
            sf.ScaleFactorRev = 1 / sf.ScaleFactor;
            sf.XOffset = (int)((pbScan.ClientSize.Width - imageWidth * sf.ScaleFactor) / 2);
            sf.YOffset = (int)((pbScan.ClientSize.Height - imageHeight * sf.ScaleFactor) / 2);
            return sf;
        }

        /// <summary>
        /// Image rectangle of a control rectangle, e.g. the mouse selection.
        /// </summary>
        private Rectangle ToImageRectangle(ImageScaleFactor sf, Rectangle r)
        {
            // Reverses the mapping used when drawing: subtract the offset, then multiply by the
            // reverse scale; MouseMove passes an empty size to convert a single point.
            return new Rectangle((int)((r.X - sf.XOffset) * sf.ScaleFactorRev), (int)((r.Y - sf.YOffset) * sf.ScaleFactorRev), (int)(r.Width * sf.ScaleFactorRev), (int)(r.Height * sf.ScaleFactorRev));
        }

        private void pbScan_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag, and only once a document is loaded.
            if (e.Button == MouseButtons.Left && result != null)
            {
                mouseSelectionStarted = true;
                mouseSelectionStartPoint = e.Location;
                mouseSelectionCurrentPoint = e.Location;
            }
        }

        private void pbScan_MouseMove(object sender, MouseEventArgs e)
        {
            ImageScaleFactor sf = getScaleFactor();
            if (sf == null || result == null)
                return;
            // During a drag only the rectangle is updated; hover tracking waits until the drag
            // ends.
            if (mouseSelectionStarted)
            {
                mouseSelectionCurrentPoint = e.Location;
                pbScan.Invalidate();
                return;
            }
            // Rectangle.Contains leaves out the right and bottom edge, while the click test
            // includes them.
            Point p = ToImageRectangle(sf, new Rectangle(e.Location, Size.Empty)).Location;
            OcrString found = null;
            foreach (OcrString os in allStrings)
            {
                if (os.PageIndex == currentPageIndex && !os.IsSpace && !string.IsNullOrWhiteSpace(os.Content) && new Rectangle(os.HPos, os.VPos, os.Width, os.Height).Contains(p))
                {
                    found = os;
                    break;
                }
            }
            // The box is repainted only when the hovered string changes, not on every move.
            if (found != onMouseStr)
            {
                onMouseStr = found;
                pbScan.Invalidate();
            }
        }

        /// <summary>
        /// Ends a drag: the strings inside the rectangle are selected, added to the selection
        /// while Ctrl is held. A plain click is left to pbScan_MouseClick, which runs first.
        /// </summary>
        private void pbScan_MouseUp(object sender, MouseEventArgs e)
        {
            if (!mouseSelectionStarted)
                return;
            mouseSelectionStarted = false;
            Rectangle r = new Rectangle(Math.Min(mouseSelectionStartPoint.X, e.X), Math.Min(mouseSelectionStartPoint.Y, e.Y), Math.Abs(mouseSelectionStartPoint.X - e.X), Math.Abs(mouseSelectionStartPoint.Y - e.Y));
            ImageScaleFactor sf = getScaleFactor();
            // A drag of at most 3 pixels in both directions counts as a click and leaves the
            // selection as pbScan_MouseClick set it.
            if (sf != null && (r.Width > 3 || r.Height > 3))
            {
                if (!controlKeyDown)
                    selectedStrings.Clear();
                Rectangle ir = ToImageRectangle(sf, r);
                foreach (OcrString os in allStrings)
                {
                    // Only non-blank strings of the current page that lie wholly inside the
                    // rectangle are added, and each once.
                    if (os.PageIndex == currentPageIndex && !os.IsSpace && !string.IsNullOrWhiteSpace(os.Content) && !selectedStrings.Contains(os) && ir.Contains(new Rectangle(os.HPos, os.VPos, os.Width, os.Height)))
                        selectedStrings.Add(os);
                }
            }
            pbScan.Invalidate();
        }

        /// <summary>
        /// Puts the clicked text into the field the item names and records it in result with its
        /// strings.
        /// </summary>
        private void miImageClick(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            // The list is copied because a selection's item tag is selectedStrings itself, which
            // is cleared at the end of this method while result keeps the strings.
            List<OcrString> strings = mi.Tag is OcrString ? new List<OcrString> { (OcrString)mi.Tag } : new List<OcrString>((List<OcrString>)mi.Tag);
            string text = string.Join(" ", strings.Select(s => s.Content).ToArray()).Trim();
            OcrFields field = OcrFields.Unknown;
            object data = text;
            Control target = null;
            // Items are matched by their exact menu text; the header item, the "Stawka VAT" item
            // and the amount items leave field as Unknown and take the else branch below.
            switch (mi.Text)
            {
                case "-> Numer faktury": field = OcrFields.InvoiceNo; target = txtInvoiceNo; break;
                case "-> NIP Nabywcy": field = OcrFields.PayerTaxid; target = txtPayerTaxid; break;
                case "-> NIP Sprzedawcy": field = OcrFields.SellerTaxid; target = txtSellerTaxid; break;
                case "-> Data wystawienia": field = OcrFields.IssueDate; target = txtIssueDate; break;
                case "-> Data sprzedaży": field = OcrFields.SaleDate; target = txtSaleDate; break;
                case "-> Termin płatności": field = OcrFields.PaymentTerm; target = txtPaymentTerm; break;
                case "-> Data otrzymania dokumentu": field = OcrFields.ReceiptDate; target = txtReceiptDate; break;
                case "-> Forma płatności": field = OcrFields.PaymentName; target = txtPaymentName; break;
                case "-> Numer rachunku bankowego": field = OcrFields.BankAccount; target = txtBankAccountNo; break;
                case "-> Waluta": field = OcrFields.Currency; target = txtCurrency; break;
                case "-> Uwagi": field = OcrFields.Comments; target = txtComments; break;
                case "-> Numer rejestracyjny pojazdu": field = OcrFields.VehicleRegistrationPlates; break;
                case "Kopiuj":
                    Clipboard.SetText(text);
                    return;
            }
            // Date fields accept only text the first string can parse as a date; on failure a
            // message is shown and neither the field nor result changes.
            if (field == OcrFields.IssueDate || field == OcrFields.SaleDate || field == OcrFields.PaymentTerm || field == OcrFields.ReceiptDate)
            {
                DateTime? date = strings[0].TryGetDate(text);
                if (date == null)
                {
                    MessageBox.Show("Zaznaczony tekst nie jest datą: " + text, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                data = date.Value;
                text = date.Value.ToString("yyyy-MM-dd");
            }

            if (field != OcrFields.Unknown)
            {
                // The scalar is replaced by the picked value so pbScan_Paint outlines the new
                // strings.
                result.Scalars[field] = new OcrExtractedData(data, strings[0], field) { FromStrings = strings };
                if (target != null)
                    target.Text = text;
                else
                    SelectVehicle(text);
            }
            else
            {
                string rate = mi.ToolTipText;
                string context = "taxrate";
                if (mi.Text == "-> Stawka VAT")
                {
                    // "23 %" becomes "23"; the new rate gets a grid row and is then stored under
                    // its own key.
                    rate = text.Replace("%", "").Trim().ToUpper();
                    field = OcrFields.TaxRate;
                    data = rate;
                    SetTaxRate(rate);
                }
                else
                {
                    string cur;
                    // Amount parsing works like the date case: text that is no amount shows a
                    // message and changes nothing.
                    decimal? amount = strings[0].TryGetAmount(text, out cur);
                    if (amount == null)
                    {
                        MessageBox.Show("Zaznaczony tekst nie jest kwotą: " + text, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    data = amount.Value;
                    // The field comes from the item text's ending: "netto", "VAT", and otherwise
                    // gross.
                    field = mi.Text.EndsWith("netto") ? OcrFields.AmountNetto : mi.Text.EndsWith("VAT") ? OcrFields.AmountVat : OcrFields.AmountGross;
                    context = field == OcrFields.AmountNetto ? "netto" : field == OcrFields.AmountVat ? "vat" : "brutto";
                    string column = field == OcrFields.AmountNetto ? "Netto" : field == OcrFields.AmountVat ? "Vat" : "Brutto";
                    foreach (DataGridViewRow row in dgAmounts.Rows)
                    {
                        // The grid row is found by the raw rate kept in the item's ToolTipText.
                        if (Convert.ToString(row.Cells["TaxRate"].Value).Trim().ToUpper() == rate)
                            row.Cells[column].Value = amount.Value;
                    }
                }
                // A rate key is created on first use, and an older entry of the same field type is
                // dropped, so each rate holds at most one value per field.
                if (!result.Amounts.ContainsKey(rate))
                    result.Amounts.Add(rate, new List<OcrExtractedData>());
                result.Amounts[rate].RemoveAll(d => d.FieldType == field);
                result.Amounts[rate].Add(new OcrExtractedData(data, strings[0], field) { FromStrings = strings, Context = context });
            }
            // The selection is cleared so the next pick starts empty.
            selectedStrings.Clear();
            pbScan.Invalidate();
        }

        /// <summary>
        /// Adds a row of the amounts grid with the given rate unless one has it already.
        /// </summary>
        private void SetTaxRate(string rate)
        {
            DataTable dt = (DataTable)dgAmounts.DataSource;
            foreach (DataRow row in dt.Rows)
            {
                // Rates compare trimmed and case-insensitively, so "zw" matches an existing "ZW"
                // row; a new row has only its rate and empty amounts.
                if (Convert.ToString(row["TaxRate"]).Trim().ToUpper() == rate.Trim().ToUpper())
                    return;
            }
            DataRow newRow = dt.NewRow();
            newRow["TaxRate"] = rate;
            dt.Rows.Add(newRow);
            ValidateFormWithResult(dgAmounts);
        }

        /// <summary>
        /// Checks the whole form; one line per problem goes into errors or warnings. Returns true
        /// when there is no error.
        /// </summary>
        private bool ValidateForm(Control control, ref StringBuilder errors, ref StringBuilder warnings)
        {
            // errors and warnings are only appended to, and the return value tests the whole
            // errors builder, so any text it already held also makes the result false.
            if (string.IsNullOrWhiteSpace(txtInvoiceNo.Text))
                errors.AppendLine("# Brak numeru faktury");
            // Index 0 means no type; a sale (index 1) needs the buyer's tax id, and index 2 needs
            // the seller's.
            if (cmbDocumentType.SelectedIndex <= 0)
                errors.AppendLine("# Nie wybrano typu dokumentu");
            else if (cmbDocumentType.SelectedIndex == 1 && string.IsNullOrWhiteSpace(txtPayerTaxid.Text))
                errors.AppendLine("# Brak numeru NIP nabywcy");
            else if (cmbDocumentType.SelectedIndex == 2 && string.IsNullOrWhiteSpace(txtSellerTaxid.Text))
                errors.AppendLine("# Brak numeru NIP sprzedawcy");

            MaskedTextBox[] dates = { txtIssueDate, txtSaleDate, txtPaymentTerm, txtReceiptDate };
            string[] names = { "wystawienia", "sprzedaży", "płatności", "otrzymania dokumentu" };
            DateTime date;
            for (int i = 0; i < dates.Length; i++)
            {
                // A mask with only hyphens left means an empty date; only the issue date is
                // required, while the others need only be valid when filled in.
                if (dates[i].Text.Replace("-", "").Trim() == "")
                {
                    if (dates[i] == txtIssueDate)
                        errors.AppendLine("# Brak daty wystawienia");
                }
                else if (!DateTime.TryParseExact(dates[i].Text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                    errors.AppendLine("# Nieprawidłowa data " + names[i]);
            }

            // The bank account is checked only when the PL IBAN box is ticked and the field is not
            // empty.
            if (cbxPL_IBAN.Checked && txtBankAccountNo.Text.Trim() != "" && !IbanValidator.IsValidBankAccountNumber(txtBankAccountNo.Text))
                errors.AppendLine("# Nieprawidłowy numer rachunku bankowego");
            if (!IsValidCurrency(txtCurrency.Text))
                errors.AppendLine("# Nieprawidłowy kod waluty");

            string message;
            bool isWarning;
            // The tax-rate check reports one message, filed as a warning or an error by its flag.
            if (!ValidateTaxRateValues(out message, out isWarning))
            {
                if (isWarning)
                    warnings.AppendLine(message);
                else
                    errors.AppendLine(message);
            }
            return errors.Length == 0;
        }

        /// <summary>
        /// Asks the service whether the document is registered already; the tax id sent is the
        /// other party's. A failed call throws to the caller.
        /// </summary>
        private bool DocumentAlreadyRegistered(string invoiceNo, int documentTypeIndex, string payerTaxid, string sellerTaxid, string issueDate)
        {
            // Built from the upload service settings and the credentials kept by LoginForm.
            var service = new JsonService(Properties.Settings.Default.UploadServiceUrl, LoginForm.Login, LoginForm.Password, Properties.Settings.Default.UploadServiceUseTls13);
            // Every value is URL-escaped; a sale sends the buyer's tax id and any other type the
            // seller's.
            string response = service.Call(string.Format("check-doc-exist?CompanyNumber={0}&DocumentType={1}&InvoiceNo={2}&Taxid={3}&IssueDate={4}",
                Uri.EscapeDataString(MainForm.Company.number.ToString()),
                documentTypeIndex == 1 ? "sale" : "purchase",
                Uri.EscapeDataString(invoiceNo),
                Uri.EscapeDataString(documentTypeIndex == 1 ? payerTaxid : sellerTaxid),
                Uri.EscapeDataString(issueDate)), "", false);
            return service.Deserialise<EK_CheckDocExistResult>(response).Exists;
        }
    }
}
