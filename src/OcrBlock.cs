using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace OcrDocs
{
    /// <summary>
    /// Blok OCR: identyfikator i położenie na stronie oraz odczyt danych z tekstu bloku.
    /// </summary>
    public class OcrBlock
    {
        public string Id { get; set; }
        public int PageIndex { get; set; }
        public int HPos { get; set; }
        public int VPos { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        // Kwota: grupy tysięcy oddzielone spacją, kropką lub przecinkiem, część dziesiętna po innym znaku.
        private static readonly Regex amountRegex = new Regex(@"^-?(?<i>\d{1,3}(?<s>[ .,\u00A0])\d{3}(?:\k<s>\d{3})*|\d+)(?:(?!\k<s>)[,.](?<d>\d{1,2}))?$");
        private static readonly Regex rateRegex = new Regex(@"^(?<r>\d{1,2}(?:[,.]\d+)?)%$");
        private static readonly Regex taxidRegex = new Regex(@"^(?:NIP:?|PL)?(?:\d-?){9}\d$", RegexOptions.IgnoreCase);
        private static readonly Regex invoiceNumberRegex = new Regex(@"^(?=.*\d)[\p{L}\d]+(?:[/\-_.][\p{L}\d]+)*$");

        /// <summary>
        /// Odczytanie położenia z węzła ALTO. Brakujący atrybut (np. ID i HEIGHT spacji) zostawia wartość domyślną.
        /// </summary>
        public void SetupFromNode(XmlNode node)
        {
            Id = node.Attributes.GetNamedItem("ID")?.Value ?? Id;
            HPos = ReadInt(node, "HPOS", HPos);
            VPos = ReadInt(node, "VPOS", VPos);
            Width = ReadInt(node, "WIDTH", Width);
            Height = ReadInt(node, "HEIGHT", Height);
        }

        private static int ReadInt(XmlNode node, string name, int value)
        {
            XmlNode attr = node.Attributes.GetNamedItem(name);
            return attr == null ? value : int.Parse(attr.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Odległość do innego bloku oraz kąt w stopniach (0..360) kierunku od niego do tego bloku, z osią y w górę:
        /// blok other po lewej daje 0, po prawej 180, powyżej 270, poniżej 90.
        /// </summary>
        public OcrBlockDistance ComputeDistanceTo(OcrBlock other, bool fromCenterToCenter)
        {
            double dx = HPos - other.HPos, dy = other.VPos - VPos;
            if (fromCenterToCenter)
            {
                dx += (Width - other.Width) / 2.0;
                dy += (other.Height - Height) / 2.0;
            }
            double angle = Math.Atan2(dy, dx) * 180.0 / Math.PI;
            return new OcrBlockDistance() { Distance = Math.Sqrt(dx * dx + dy * dy), Angle = angle < 0 ? angle + 360.0 : angle };
        }

        /// <summary>
        /// Kwota zapisana po polsku ("1 234,56", "1234,56", "1.234,56", "1234") lub stawka ("23%").
        /// </summary>
        /// <param name="cur">Rozpoznany tekst kwoty.</param>
        public decimal? TryGetAmount(string text, out string cur)
        {
            cur = null;
            if (string.IsNullOrEmpty(text)) return null;
            string t = text.Trim();
            Match m = rateRegex.Match(t);
            if (m.Success)
            {
                cur = t;
                return decimal.Parse(m.Groups["r"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
            m = amountRegex.Match(t);
            if (!m.Success) return null;
            cur = t;
            string value = Regex.Replace(m.Groups["i"].Value, @"\D", "");
            if (m.Groups["d"].Success) value += "." + m.Groups["d"].Value;
            decimal amount = decimal.Parse(value, CultureInfo.InvariantCulture);
            return t.StartsWith("-") ? -amount : amount;
        }

        /// <summary>
        /// Data według wzorców z konfiguracji (OcrConfig.Config.DatePatterns).
        /// </summary>
        public DateTime? TryGetDate(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            foreach (OcrConfigPattern pattern in OcrConfig.Config.DatePatterns)
            {
                if (DateTime.TryParseExact(text.Trim(), pattern.Pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    return date;
            }
            return null;
        }

        /// <summary>
        /// NIP: dziesięć cyfr, ewentualnie z myślnikami i przedrostkiem NIP, NIP: lub PL.
        /// </summary>
        public string TryGetTaxid(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return taxidRegex.IsMatch(text.Trim()) ? text.Trim() : null;
        }

        /// <summary>
        /// Numer faktury, np. FV/12/2026 lub 123/2026; słowo bez cyfr ani data nie jest numerem.
        /// </summary>
        public string TryGetInvoiceNumber(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return invoiceNumberRegex.IsMatch(text.Trim()) && !TryGetDate(text).HasValue ? text.Trim() : null;
        }

        /// <summary>
        /// Numer konta w tekście linii według wzorców z konfiguracji, w postaci z wydruku (ze spacjami).
        /// </summary>
        public string TryGetBankAccount(string lineText)
        {
            if (string.IsNullOrEmpty(lineText)) return null;
            foreach (OcrConfigPattern pattern in OcrConfig.Config.BankAccountNumberPatterns)
            {
                Match m = Regex.Match(lineText, pattern.Pattern);
                if (m.Success) return m.Value.Trim();
            }
            return null;
        }
    }
}
