/*
 * Runs Tesseract OCR on image files, parses each recognized page's ALTO XML into a tree of pages,
 * composed blocks, text blocks, lines and strings held in Pages, and then searches that tree to
 * pull invoice fields out of it. Every Find, Get and Extract method walks Pages in list order, so
 * Load must have run before any search returns anything. The public Find and Get methods are
 * general scans by text similarity, digit runs, word length or relative position. The private
 * Extract methods combine those scans with keyword terms read from OcrConfig.Config. ExtractData
 * runs every extractor and packs the results into one OcrResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tesseract;
using System.Text.RegularExpressions;

namespace OcrDocs
{
    /// <summary>
    /// Keeps all pages recognized so far; this class only appends to Pages, so a page's position in
    /// the list matches the page index stamped into each of its elements when it was parsed.
    /// </summary>
    public class OcrDocument
    {
        /// <summary>
        /// The setter is public, so a caller can replace the list; the page indexes in search
        /// results are positions in whatever list is current at search time.
        /// </summary>
        public List<OcrPage> Pages { get; set; }
        
        /// <summary>
        /// Starting with an empty list means every search returns an empty list, not an exception,
        /// before the first Load.
        /// </summary>
        public OcrDocument()
        {
            this.Pages = new List<OcrPage>();
        }

        /// <summary>
        /// Creates a new engine on every call, reading trained data from the tessdata folder
        /// relative to the working directory with the language code "pol". It recognizes the image
        /// and hands the result to ProcessPage, which appends one OcrPage per call. ProcessPage
        /// runs inside the innermost using, so the Page result is still open while its ALTO text is
        /// read; the page, image and engine are disposed afterwards in reverse order of creation.
        /// </summary>
        public void Load(string fileName)
        {
            using (TesseractEngine engine = new TesseractEngine("./tessdata", "pol", EngineMode.Default))
            {
                using (Pix pix = Pix.LoadFromFile(fileName))
                {
                    using (var page = engine.Process(pix))
                    {
                        ProcessPage(page,fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the ALTO text of page 0 into one OcrPage. Every element is built with the current
        /// Pages.Count, which is the index this page will take when it is appended at the end. For
        /// example, on the second Load Pages.Count is 1, so every block, line and string gets 1,
        /// the same value the Find methods count into pageIndex for this page.
        /// </summary>
        void ProcessPage(Tesseract.Page page, string sourceFileName)
        {
            string xml = page.GetAltoText(0);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            OcrPage p = new OcrPage();
            // The root element must carry ID, WIDTH and HEIGHT attributes; GetNamedItem returns
            // null for a missing attribute and reading Value on it then throws.
            p.Id = doc.DocumentElement.Attributes.GetNamedItem("ID").Value;
            p.Width = Convert.ToInt32(doc.DocumentElement.Attributes.GetNamedItem("WIDTH").Value);
            p.Height = Convert.ToInt32(doc.DocumentElement.Attributes.GetNamedItem("HEIGHT").Value);
            p.FileName = sourceFileName;
            // Levels are assigned purely by depth: any child of the root is read as a print space,
            // any child of that as a composed block, and so on down to strings. Element names are
            // checked only at the string level.
            foreach (XmlNode printSpaceNode in doc.DocumentElement.ChildNodes)
            {
                foreach (XmlNode composedBlockNode in printSpaceNode.ChildNodes)
                {
                    // Each level's node reads its own attributes through SetupFromNode and is
                    // attached to its parent before its children are read.
                    OcrComposedBlock cb = new OcrComposedBlock(this.Pages.Count);
                    cb.SetupFromNode(composedBlockNode);
                    p.ComposedBlocks.Add(cb);
                    foreach (XmlNode textBlockNode in composedBlockNode.ChildNodes)
                    {
                        OcrTextBlock tb = new OcrTextBlock(this.Pages.Count);
                        tb.SetupFromNode(textBlockNode);
                        cb.TextBlocks.Add(tb);
                        foreach (XmlNode textLineNode in textBlockNode.ChildNodes)
                        {                           
                            OcrTextLine tl = new OcrTextLine(this.Pages.Count);
                            tl.SetupFromNode(textLineNode);
                            tb.TextLines.Add(tl);
                            foreach (XmlNode stringNode in textLineNode.ChildNodes)
                            {
                                OcrString ocrString = new OcrString(this.Pages.Count);
                                ocrString.SetupFromNode(stringNode);
                                // Only a node named String carries text. Any other child of a line
                                // becomes a space entry whose Content and Wc are left unset, which
                                // is why later code tests IsSpace or empty Content before using
                                // Content.
                                if (stringNode.Name == "String")
                                {
                                    ocrString.IsSpace = false;
                                    ocrString.Content = stringNode.Attributes.GetNamedItem("CONTENT").Value;
                                    // WC is parsed with the invariant culture, so a dot separator
                                    // such as "0.93" reads as 0.93 even when the machine's culture
                                    // uses a comma.
                                    ocrString.Wc = Convert.ToDouble(stringNode.Attributes.GetNamedItem("WC").Value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    ocrString.IsSpace = true;
                                }
                                tl.Strings.Add(ocrString);
                            }
                        }
                    }
                }
            }
            // The page is appended only after its whole tree is built, so Pages.Count did not
            // change while the tree's elements were being stamped with it.
            Pages.Add(p);
        }

        /// <summary>
        /// Scores every string in document order, space entries included, against every value with
        /// SimilarTo and keeps each pair whose score is at least minAccuracy. A string that matches
        /// two values gives two results; an empty values list gives none.
        /// </summary>
        public List<OcrStringFindResult> FindWord(List<string> values, double minAccuracy)
        {
            List<OcrStringFindResult> finds = new List<OcrStringFindResult>();
            // pageIndex counts pages, so each result carries the index of the page it came from.
            int pageIndex = 0;
            double sim;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine line in textBlock.TextLines)
                        {                            
                            foreach (OcrString str in line.Strings)
                            {
                                foreach (string v in values)
                                {
                                    sim = str.SimilarTo(v);
                                    if (sim >= minAccuracy)
                                    {
                                        finds.Add(new OcrStringFindResult(str, sim, pageIndex));
                                    }
                                }
                            }                            
                        }                        
                    }
                }
                pageIndex++;
            }
            return finds;
        }

        /// <summary>
        /// Same scan at line level: each line is scored against each value and the matched value is
        /// stored in the result, so a line matching several values appears once per value. Results
        /// stay in document order, which is what lets the extractors treat the first matching line
        /// as the preferred one.
        /// </summary>
        public List<OcrTextLineFindResult> FindStringInLine(List<string> values, double minAccuracy)
        {
            List<OcrTextLineFindResult> finds = new List<OcrTextLineFindResult>();
            int pageIndex = 0;
            double v;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (string s in values)
                            {
                                v = textLine.SimilarTo(s);
                                if (v >= minAccuracy)
                                {                                    
                                    finds.Add(new OcrTextLineFindResult(textLine, v, s, pageIndex));
                                }
                            }                                                       
                        }
                    }                                        
                }
                pageIndex++;
            }
            return finds;
        }

        /// <summary>
        /// Keeps each line whose count of digit runs lies in the inclusive range minAmountCount to
        /// maxAmountCount. Results carry a fixed similarity of 1 and no matched value, since no
        /// text comparison is made.
        /// </summary>
        public List<OcrTextLineFindResult> FindAmountsInLine(int minAmountCount, int maxAmountCount)
        {
            List<OcrTextLineFindResult> finds = new List<OcrTextLineFindResult>();
            int pageIndex = 0;            
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            string content = textLine.ToString();
                            // The pattern takes digits, any commas, then any digits. "12,50 3"
                            // gives 2 matches, and "12.50" also gives 2, because the dot splits it
                            // into "12" and "50".
                            Regex r = new Regex(@"\d+\,*\d*");
                            int matches = r.Matches(content).Count;
                            if(matches >= minAmountCount && matches <= maxAmountCount)
                            {
                                finds.Add(new OcrTextLineFindResult(textLine, 1, null, pageIndex));
                            }                            
                        }
                    }
                }
                pageIndex++;
            }
            return finds;
        }

        /// <summary>
        /// Returns strings from all pages whose ComputeDistanceTo distance from ocrString is at
        /// most maxDistance and whose angle falls inside a cone angleRange wide, centred on
        /// startAngle. fromCenterToCenter is passed straight through to ComputeDistanceTo. The
        /// extractors use it to look for label words next to a candidate value.
        /// </summary>
        public List<OcrStringFindResult> FindNearestString(OcrString ocrString, double maxDistance, double startAngle, double angleRange, bool fromCenterToCenter)
        {
            List<OcrStringFindResult> finds = new List<OcrStringFindResult>();
            int pageIndex = 0;
            OcrBlockDistance bd;
            double a;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (OcrString str in textLine.Strings)
                            {
                                // The reference string is skipped by Id, and space entries and
                                // strings with only whitespace are skipped, so only real
                                // neighbouring words are measured.
                                if (ocrString.Id == str.Id || str.IsSpace || (string.IsNullOrEmpty(Convert.ToString(str.Content).Trim())))
                                    continue;
                                bd = ocrString.ComputeDistanceTo(str, fromCenterToCenter);
                                if (bd.Distance <= maxDistance)
                                {
                                    // Angles are treated as degrees on a circle, and the
                                    // difference is folded so it never exceeds 180. For startAngle
                                    // 0 and an angle of 350, a is 350 and folds to 10, which
                                    // passes a range of 150 because 10 < 75. The test is strict,
                                    // so a word exactly on the cone edge is left out.
                                    a = Math.Abs(startAngle - bd.Angle);
                                    if (a > 180)
                                        a = 360 - a;
                                    if (a < angleRange / 2)
                                    {
                                        finds.Add(new OcrStringFindResult(str, bd, pageIndex));
                                    }
                                }
                            }
                        }
                    }
                }
                pageIndex++;
            }
            return finds;
        }

        /// <summary>
        /// Looks for strings that sit above ocrString and roughly in its column, and keeps those
        /// similar to one of the values. Each result records the similarity and the distance
        /// measured from the found string back to ocrString.
        /// </summary>
        public List<OcrStringFindResult> FindNearestAtTopString(OcrString ocrString, List<string> values, double minAccuracy)
        {
            List<OcrStringFindResult> finds = new List<OcrStringFindResult>();
            int pageIndex = 0;
            double d, sim;
            OcrStringFindResult bd;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (OcrString str in textLine.Strings)
                            {
                                if (ocrString.Id == str.Id)
                                    continue;
                                // d compares the two strings' HPos plus twice their width. For a
                                // reference at HPos 100 and width 50 (200) and a string at HPos
                                // 110 and width 40 (190), d is 10, which passes because it is
                                // under 2 × 40 = 80.
                                d = Math.Abs((str.HPos + str.Width * 2) - (ocrString.HPos + ocrString.Width * 2));
                                // The string must start more than one reference height above the
                                // reference. With the reference at VPos 300 and height 20, a
                                // string at VPos 250 qualifies (270 < 300), but one at VPos 285
                                // does not.
                                if (str.VPos + ocrString.Height < ocrString.VPos && d < str.Width * 2)
                                {
                                    foreach (string v in values)
                                    {
                                        sim = str.SimilarTo(v);
                                        if (sim >= minAccuracy)
                                        {
                                            bd = new OcrStringFindResult(str, sim, pageIndex);
                                            // The distance is measured from the found string to
                                            // ocrString, the opposite direction from
                                            // FindNearestString, so its angle is relative to the
                                            // found word.
                                            bd.BlockDistance = str.ComputeDistanceTo(ocrString, true);
                                            finds.Add(bd);
                                            // Stopping at the first matching value keeps each
                                            // string to one result, even when it is similar to
                                            // several values.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                pageIndex++;
            }
            return finds;
        }

        /// <summary>
        /// Tries TryGetDate on the content of every string, space entries included, and keeps each
        /// one that parses. The field stays Unknown; ExtractDates decides later which date field,
        /// if any, a result fills.
        /// </summary>
        public List<OcrExtractedData> FindAllDates()
        {
            List<OcrExtractedData> finds = new List<OcrExtractedData>();
            OcrExtractedData d;
            DateTime? dt;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (OcrString s in textLine.Strings)
                            {
                                dt = s.TryGetDate(s.Content);
                                if (dt != null)
                                {
                                    d = new OcrExtractedData(dt, s, OcrFields.Unknown);
                                    finds.Add(d);
                                }


                            }
                        }
                    }
                }
            }
            return finds;
        }

        /// <summary>
        /// Finds bank accounts line by line and maps each account's text back to the OCR strings
        /// that hold it, so the result points at the words on the page.
        /// </summary>
        public List<OcrExtractedData> FindAllBankAccounts()
        {
            List<OcrExtractedData> finds = new List<OcrExtractedData>();
            string ba;
            List<OcrString> strs;
            string[] baParts;
            int i;
            OcrExtractedData d;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            // TryGetBankAccount receives the whole line text, so an account number
                            // that OCR split into several strings can still be found.
                            ba = textLine.TryGetBankAccount(textLine.ToString());
                            if (ba != null)
                            {
                                strs = new List<OcrString>();
                                // The account text is split on spaces and matched to the line's
                                // strings greedily and in order. Each string is compared only with
                                // the next unmatched part, and a score above 0.90 consumes that
                                // part. If one part never matches, no later part can match either,
                                // and strs holds only the parts found before it.
                                baParts = ba.Split(' ');
                                i = 0;
                                foreach (OcrString s in textLine.Strings)
                                {
                                    if (i == baParts.Length)
                                    {
                                        break;
                                    }
                                    if (s.SimilarTo(baParts[i]) > 0.90)
                                    {
                                        strs.Add(s);
                                        i++;
                                    }
                                }
                                // When no string could be mapped, the first string of the line
                                // stands in as the source, and FromStrings is left unset.
                                d = new OcrExtractedData(ba, strs.Count > 0 ? strs[0] : textLine.Strings[0], OcrFields.BankAccount);
                                if (strs.Count > 0)
                                {
                                    d.FromStrings = strs;
                                }                                
                                finds.Add(d);

                            }
                        }
                    }
                }
            }
            return finds;
        }

        /// <summary>
        /// Flattens every line of every page into one list in document order.
        /// </summary>
        public List<OcrTextLine> GetAllLines()
        {
            List<OcrTextLine> lines = new List<OcrTextLine>();
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            lines.Add(textLine);
                        }
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// Flattens every string into one list in document order, space entries included.
        /// </summary>
        public List<OcrString> GetAllStrings()
        {
            List<OcrString> strings = new List<OcrString>();
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (OcrString s in textLine.Strings)
                            {
                                strings.Add(s);
                            }
                        }
                    }
                }
            }
            return strings;
        }

        /// <summary>
        /// Returns non-space strings whose length lies in the inclusive range minLen to maxLen,
        /// optionally only those made entirely of letters.
        /// </summary>
        public List<OcrString> GetWordsByLength(int minLen, int maxLen, bool onlyLetters)
        {
            List<OcrString> strings = new List<OcrString>();
            bool hasNonLetter;
            foreach (OcrPage page in Pages)
            {
                foreach (OcrComposedBlock composedBlock in page.ComposedBlocks)
                {
                    foreach (OcrTextBlock textBlock in composedBlock.TextBlocks)
                    {
                        foreach (OcrTextLine textLine in textBlock.TextLines)
                        {
                            foreach (OcrString s in textLine.Strings)
                            {
                                if (s.IsSpace || string.IsNullOrEmpty(s.Content))
                                    continue;
                                // Both bounds are inclusive, so minLen 3 and maxLen 3 keeps
                                // exactly three-character words, which is how ExtractCurrency uses
                                // it.
                                if(s.Content.Length >= minLen && s.Content.Length <= maxLen)
                                {
                                    if (onlyLetters)
                                    {
                                        hasNonLetter = false;
                                        // char.IsLetter accepts letters of any script, so a digit,
                                        // a punctuation mark or a currency symbol anywhere in the
                                        // word rules it out.
                                        foreach (char c in s.Content)
                                        {
                                            if (!char.IsLetter(c))
                                            {
                                                hasNonLetter = true;
                                                break;
                                            }
                                        }
                                        if (!hasNonLetter)
                                        {
                                            strings.Add(s);
                                        }

                                    }
                                    else
                                    {
                                        strings.Add(s);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return strings;
        }

        /// <summary>
        /// Runs each extractor in turn and collects the scalar fields under their OcrFields keys.
        /// Dates come first because ExtractDates returns several fields at once. Each other
        /// extractor adds one distinct key only when it found something, so Dictionary.Add never
        /// meets a duplicate key here.
        /// </summary>
        public OcrResult ExtractData()
        {
            Dictionary<OcrFields, OcrExtractedData> scalars = new Dictionary<OcrFields, OcrExtractedData>();
            Dictionary<OcrFields, OcrExtractedData> dates = ExtractDates();
            foreach (OcrFields f in dates.Keys)
            {
                scalars.Add(f, dates[f]);
            }            
            OcrExtractedData d = ExtractPayerTaxid();
            if (d != null)
                scalars.Add(OcrFields.PayerTaxid, d);
            d = ExtractSellerTaxid();
            if (d != null)
                scalars.Add(OcrFields.SellerTaxid, d);
            d = ExtractInvoiceNo();
            if (d != null)
                scalars.Add(OcrFields.InvoiceNo, d);
            d = ExtractBankAccount();
            if (d != null)
                scalars.Add(OcrFields.BankAccount,d);
            d = ExtractCurrency();
            if (d != null)
                scalars.Add(OcrFields.Currency, d);
            d = ExtractPaymentName();
            if (d != null)
                scalars.Add(OcrFields.PaymentName, d);
            d = ExtractVehicleRegistrationPlates();
            if (d != null)
                scalars.Add(OcrFields.VehicleRegistrationPlates, d);            
            // Amounts are kept apart from the scalars because one document can have several amount
            // groups, one for each tax rate.
            return new OcrResult() { Scalars = scalars, Amounts = ExtractAmounts() };
        }

        /// <summary>
        /// First looks in lines that match the configured currency keywords and takes the first
        /// currency code extracted from them. If that fails, it falls back to three-letter words
        /// that have the configured neighbouring terms around them. Returns null when neither step
        /// finds anything.
        /// </summary>
        private OcrExtractedData ExtractCurrency()
        {
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.Currency.FindInLine.ToStringList(), OcrConfig.Config.Scalars.Currency.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.CurrencyCode);
                if (l.Count > 0)
                {
                    l[0].FieldType = OcrFields.Currency;
                    return l[0];
                }
            }
            // Fallback candidates are all three-letter words made only of letters, in document
            // order.
            List<OcrString> ss = GetWordsByLength(3, 3, true);
            foreach (OcrString s in ss)
            {
                // Two cones are searched, around 0 and around 180 degrees, each 150 wide, so ±75
                // degrees. Their depth is 1.5 of the word's own width, so a word 40 wide looks 60
                // away.
                List<OcrStringFindResult> snfn = FindNearestString(s, s.Width*1.5, 0,150, true);
                List<OcrStringFindResult> snfs = FindNearestString(s, s.Width * 1.5, 180, 150, true);
                // A term group counts only when all of its terms are found among the words in one
                // of the two cones. The first word that satisfies any group wins.
                foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.Currency.FindCurrencyNear)
                {
                    if (NearestTextsExist(snfn,dt.DataTerms))
                    {
                        return new OcrExtractedData(s.Content, s, OcrFields.Currency);                        
                    }
                    if (NearestTextsExist(snfs, dt.DataTerms))
                    {
                        return new OcrExtractedData(s.Content, s, OcrFields.Currency);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-step search as ExtractCurrency: first plates extracted from lines that match
        /// the keywords, then plate candidates from every line, accepted only when a configured
        /// term group surrounds them.
        /// </summary>
        private OcrExtractedData ExtractVehicleRegistrationPlates()
        {
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.VehicleRegistrationPlates.FindInLine.ToStringList(), OcrConfig.Config.Scalars.VehicleRegistrationPlates.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.VehicleRegistrationPlates);
                if (l.Count > 0)
                {
                    l[0].FieldType = OcrFields.VehicleRegistrationPlates;
                    return l[0];
                }
            }
            // The fallback extracts plate candidates from every line in document order and tests
            // each one's neighbours, so the first confirmed candidate in the document is returned.
            List<OcrTextLine> ls = GetAllLines();
            foreach (OcrTextLine s in ls)
            {
                List<OcrExtractedData> l = s.Extract(OcrExtractedDataTypes.VehicleRegistrationPlates);
                if (l.Count > 0)
                {
                    foreach(OcrExtractedData ed in l)
                    {
                        List<OcrStringFindResult> snfn = FindNearestString(ed.FromString, ed.FromString.Width * 1.5, 0, 150, true);
                        List<OcrStringFindResult> snfs = FindNearestString(ed.FromString, ed.FromString.Width * 1.5, 180, 150, true);
                        foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.VehicleRegistrationPlates.FindVehicleRegistrationPlatesNear)
                        {
                            if (NearestTextsExist(snfn, dt.DataTerms))
                            {
                                return new OcrExtractedData(ed.Data, ed.FromString, OcrFields.VehicleRegistrationPlates);
                            }
                            if (NearestTextsExist(snfs, dt.DataTerms))
                            {
                                return new OcrExtractedData(ed.Data, ed.FromString, OcrFields.VehicleRegistrationPlates);
                            }
                        }
                    }                    
                }
            }
            return null;
        }

        /// <summary>
        /// Builds groups of gross, net and VAT amounts plus a tax rate from lines that match the
        /// configured amount terms, keyed by the tax rate's text. A line qualifies only when its
        /// numbers balance: first minus second equals third, with a positive total.
        /// </summary>
        private Dictionary<string, List<OcrExtractedData>> ExtractAmounts()
        {
            Dictionary<string, List<OcrExtractedData>> amounts = new Dictionary<string, List<OcrExtractedData>>();
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Amounts.FindInLines.ToStringList(), OcrConfig.Config.Amounts.FindInLines.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Amount);
                // Only lines with exactly three or four extracted amounts are used; lines with any
                // other count are ignored.
                if (l.Count == 3 || l.Count == 4)
                {
                    // The arithmetic test below depends on the order SortDataAsDecimal leaves the
                    // amounts in; a group is accepted only if, in that order, the first minus the
                    // second equals the third.
                    OcrExtractedData.SortDataAsDecimal(l);
                    if(l.Count == 4)
                    {
                        foreach(OcrExtractedData ed in l)
                        {
                            // The casts require Data to hold a boxed decimal. In a four-amount
                            // line, a value of 23, 8, 5 or 0 is taken as the tax rate.
                            if((decimal)ed.Data == 23 || (decimal)ed.Data == 8 || (decimal)ed.Data == 5 || (decimal)ed.Data == 0)
                            {
                                // The rate is removed by its source string's Id and appended at
                                // the end, so sl holds the three amounts in sorted order followed
                                // by the rate.
                                List<OcrExtractedData> sl = new List<OcrExtractedData>();
                                foreach (OcrExtractedData eds in l)
                                {
                                    if (eds.FromString.Id != ed.FromString.Id)
                                    {
                                        sl.Add(eds);
                                    }
                                }
                                ed.Context = "taxrate";
                                ed.FieldType = OcrFields.TaxRate;
                                sl.Add(ed);
                                // With amounts 246, 200 and 46 and a rate of 23, x is 246 − 200 =
                                // 46, which equals sl[2], and y is 492 > 0, so the three are
                                // labelled gross, net and VAT.
                                decimal x = (decimal)sl[0].Data - (decimal)sl[1].Data;
                                decimal y = (decimal)sl[0].Data + (decimal)sl[1].Data + (decimal)sl[2].Data;
                                if (x == (decimal)sl[2].Data && y > 0)
                                {
                                    sl[0].Context = "brutto";
                                    sl[1].Context = "netto";
                                    sl[2].Context = "vat";
                                    sl[0].FieldType = OcrFields.AmountGross;
                                    sl[1].FieldType = OcrFields.AmountNetto;
                                    sl[2].FieldType = OcrFields.AmountVat;
                                    // Groups are keyed by the rate's value text, so a later line
                                    // with the same rate replaces the earlier group.
                                    if (!amounts.ContainsKey(ed.Data.ToString()))
                                        amounts.Add(ed.Data.ToString(), sl);
                                    else
                                        amounts[ed.Data.ToString()] = sl;
                                    // Leaving the loop after the first balanced rate stops a
                                    // second rate-like value in the same line from being tried.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A three-amount line has no numeric rate, so the rate is taken from a
                        // word in the line that matches a configured amount term.
                        string taxRate = "";
                        OcrExtractedData edTaxRate = null;
                        foreach (OcrString eds in f.TextLine.Strings)
                        {
                            if (!string.IsNullOrEmpty(eds.Content))
                            {
                                foreach (OcrConfigFindInLineTerm term in OcrConfig.Config.Amounts.FindInLines.Terms)
                                {
                                    // The term must start with a letter and must equal the
                                    // trimmed, upper-cased content exactly, so only terms written
                                    // in upper case in the configuration can match. If several
                                    // words match, the last one in the line wins, because the
                                    // break only leaves the term loop.
                                    if (!string.IsNullOrEmpty(term.Term) && char.IsLetter(term.Term[0]) && eds.Content.Trim().ToUpper() == term.Term)
                                    {
                                        taxRate = term.Term;
                                        edTaxRate = new OcrExtractedData(taxRate, eds, OcrFields.TaxRate);                                                                                
                                        break;
                                    }
                                }
                            }
                            
                        }
                        // Unlike the four-amount case, the first balanced line for a rate is kept
                        // and later lines with the same rate are skipped. edTaxRate is always set
                        // whenever taxRate is non-empty.
                        if (taxRate != "" && !amounts.ContainsKey(taxRate))
                        {
                            // Same balance test as the four-amount case, applied to the three
                            // amounts in sorted order; the rate entry is appended as the fourth
                            // item only when the test passes.
                            decimal x = (decimal)l[0].Data - (decimal)l[1].Data;
                            decimal y = (decimal)l[0].Data + (decimal)l[1].Data + (decimal)l[2].Data;
                            if (x == (decimal)l[2].Data && y > 0)
                            {
                                l[0].Context = "brutto";
                                l[1].Context = "netto";
                                l[2].Context = "vat";
                                l[0].FieldType = OcrFields.AmountGross;
                                l[1].FieldType = OcrFields.AmountNetto;
                                l[2].FieldType = OcrFields.AmountVat;
                                edTaxRate.Context = "taxrate";
                                edTaxRate.FieldType = OcrFields.TaxRate;
                                l.Add(edTaxRate);
                                amounts.Add(taxRate, l);
                            }
                        }
                    }
                }
            }
            return amounts;
        }

        /// <summary>
        /// Takes the first account found in document order, or null when there is none.
        /// </summary>
        private OcrExtractedData ExtractBankAccount()
        {            
            List<OcrExtractedData> accounts = FindAllBankAccounts();
            if (accounts.Count > 0)
                return accounts[0];
            else
                return null;
        }

        /// <summary>
        /// Gathers invoice-number candidates from lines matching the primary keywords, then from
        /// lines matching the secondary ones. A single candidate is accepted as is. Several
        /// candidates are narrowed by the words around them. When nothing is confirmed, every line
        /// is searched for an invoice keyword and the words next to it are parsed as invoice
        /// numbers.
        /// </summary>
        private OcrExtractedData ExtractInvoiceNo()
        {
            List<OcrExtractedData> candidates = new List<OcrExtractedData>();
            List<OcrTextLineFindResult> outer = FindStringInLine(OcrConfig.Config.Scalars.InvoiceNo.PrimaryFindInLine.ToStringList(), OcrConfig.Config.Scalars.InvoiceNo.PrimaryFindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult i in outer)
            {
                List<OcrExtractedData> inner = i.TextLine.Extract(OcrExtractedDataTypes.InvoiceNumber);
                foreach (OcrExtractedData candidate in inner)
                {                    
                    candidates.Add(candidate);
                }
            }
            // Secondary candidates are appended after primary ones, so the same number can appear
            // twice when a line matches both keyword lists.
            outer = FindStringInLine(OcrConfig.Config.Scalars.InvoiceNo.SecondaryFindInLine.ToStringList(), OcrConfig.Config.Scalars.InvoiceNo.SecondaryFindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult i in outer)
            {
                List<OcrExtractedData> inner = i.TextLine.Extract(OcrExtractedDataTypes.InvoiceNumber);
                foreach (OcrExtractedData candidate in inner)
                {
                    candidates.Add(candidate);
                }
            }
            List<OcrExtractedData> confirmed = new List<OcrExtractedData>();
            // With more than one candidate, each one is confirmed by neighbours within two of its
            // widths, in a cone 200 wide (±100) around 0 degrees, that match InvoiceTerms. A
            // candidate can be added once for every matching neighbour and term, but only
            // confirmed[0] is used.
            if(candidates.Count > 1)
            {
                foreach (OcrExtractedData candidate in candidates)
                {
                    List<OcrStringFindResult> sfrs;
                    sfrs = FindNearestString(candidate.FromString, candidate.FromString.Width * 2, 0, 200, true);
                    foreach(OcrStringFindResult sfr in sfrs)
                        foreach (OcrConfigTerm t in OcrConfig.Config.Scalars.InvoiceNo.InvoiceTerms)
                        {
                            if (sfr.String.SimilarTo(t.Term) > t.MinAccuracy)
                            {
                                confirmed.Add(candidate);
                            }
                        }
                }
                // If no candidate was confirmed that way, a narrower search runs around 270
                // degrees, 30 wide (±15), against InvoiceNoTerms instead.
                if(confirmed.Count == 0)
                {
                    foreach (OcrExtractedData candidate in candidates)
                    {
                        List<OcrStringFindResult> sfrs;
                        sfrs = FindNearestString(candidate.FromString, candidate.FromString.Width * 2, 270, 30, true);
                        foreach (OcrStringFindResult sfr in sfrs)
                            foreach (OcrConfigTerm t in OcrConfig.Config.Scalars.InvoiceNo.InvoiceNoTerms)
                            {
                                if (sfr.String.SimilarTo(t.Term) > t.MinAccuracy)
                                {
                                    confirmed.Add(candidate);
                                }
                            }
                    }
                }
            }
            else
            {
                if (candidates.Count > 0)
                {
                    candidates[0].FieldType = OcrFields.InvoiceNo;
                    confirmed.Add(candidates[0]);
                }                    
            }
            // When several candidates existed but none was confirmed, they are all dropped and the
            // last-resort search below runs.
            if(confirmed.Count > 0)
            {                
                confirmed[0].FieldType = OcrFields.InvoiceNo;
                return confirmed[0];
            }
            else
            {                
                // Last resort: for each line and each invoice term, FindInLine returns null when
                // the term is absent, and otherwise its first string is used as the anchor.
                List<OcrTextLine> lns = GetAllLines();                
                foreach(OcrTextLine tl in lns)
                {
                    foreach(OcrConfigTerm t in OcrConfig.Config.Scalars.InvoiceNo.InvoiceTerms)
                    {
                        List<OcrString> strs = tl.FindInLine(t.Term, t.MinAccuracy);
                        if(strs != null)
                        {
                            // Neighbours within five anchor heights, in a cone 90 wide (±45)
                            // around 180 degrees, are tried in order, and the first one that
                            // parses as an invoice number is returned.
                            List<OcrStringFindResult> sfrs = FindNearestString(strs[0], strs[0].Height * 5, 180, 90, true);
                            foreach(OcrStringFindResult sfr in sfrs)
                            {
                                string invoiceNumber = sfr.String.TryGetInvoiceNumber(sfr.String.Content);
                                if(!string.IsNullOrEmpty(invoiceNumber))
                                    return new OcrExtractedData(invoiceNumber, sfr.String, OcrFields.InvoiceNo);
                            }
                        }
                    }
                    
                }
            }
            return null;
        }

        /// <summary>
        /// Collects payment-method candidates with their similarity scores and returns the one with
        /// the highest score, or null. Words in lines that match the keywords are tried first.
        /// Words near the keyword are tried only when that finds none.
        /// </summary>
        private OcrExtractedData ExtractPaymentName()
        {            
            // Each entry is a pair holding the similarity as a boxed double and the extracted
            // data; the sort below reads them in that layout.
            List<object[]> paymentTypes = new List<object[]>();
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.PaymentName.FindInLine.ToStringList(), OcrConfig.Config.Scalars.PaymentName.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.PaymentName.PaymentTerms)
                {
                    foreach (OcrString s in f.TextLine.Strings)
                    {
                        double sim = s.SimilarTo(term.Term);
                        // The threshold is strict here, so a score exactly equal to MinAccuracy is
                        // rejected.
                        if (sim > term.MinAccuracy)
                        {
                            object[] sd = new object[2];
                            sd[0] = sim;
                            sd[1] = new OcrExtractedData(s.Content, s,OcrFields.PaymentName);
                            paymentTypes.Add(sd);
                        }
                    }
                }
            }
            // The fallback anchors on the first string of each keyword found in a matching line
            // and scores neighbours within five heights, in a cone 150 wide around 180 degrees.
            if(paymentTypes.Count == 0)
            {
                foreach (OcrTextLineFindResult f in fl)
                {
                    foreach (OcrConfigFindInLineTerm cfiMeans in OcrConfig.Config.Scalars.PaymentName.FindInLine.Terms)
                    {
                        List<OcrString> cfiStrings = f.TextLine.FindInLine(cfiMeans.Term, OcrConfig.Config.Scalars.PaymentName.FindInLine.MinAccuracy);
                        if (cfiStrings != null)
                        {
                            List<OcrStringFindResult> snfs = FindNearestString(cfiStrings[0], cfiStrings[0].Height * 5, 180, 150, true);
                            foreach (OcrStringFindResult snf in snfs)
                            {
                                foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.PaymentName.PaymentTerms)
                                {
                                    double sim = snf.String.SimilarTo(term.Term);
                                    if (sim > term.MinAccuracy)
                                    {
                                        object[] sd = new object[2];
                                        sd[0] = sim;
                                        sd[1] = new OcrExtractedData(snf.String.Content, snf.String, OcrFields.PaymentName);
                                        paymentTypes.Add(sd);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Sorts by similarity, highest first, comparing the doubles as decimals. List.Sort is
            // not stable, so the order among equal scores is not guaranteed.
            paymentTypes.Sort(
                        delegate (object[] x, object[] y)
                        {
                            if ((decimal)(double)x[0] == (decimal)(double)y[0]) return 0;
                            else if ((decimal)(double)x[0] > (decimal)(double)y[0]) return -1;
                            else return 1;
                        }
                );
            OcrExtractedData ed;
            if (paymentTypes.Count > 0)
            {
                ed = (OcrExtractedData)paymentTypes[0][1];
            }
            else            
                ed = null;            
            return ed;            
        }

        /// <summary>
        /// Picks the payer tax id from lines that match the payer keywords. A single distinct id is
        /// returned directly. With several, neighbouring words decide: an id near a payer term
        /// wins, and failing that, when there are exactly two ids and one is near a seller term,
        /// the other one is chosen.
        /// </summary>
        private OcrExtractedData ExtractPayerTaxid()
        {
            OcrExtractedData ed = null;
            Dictionary<string, OcrExtractedData> taxes = new Dictionary<string, OcrExtractedData>();
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.PayerTaxid.FindInLine.ToStringList(), OcrConfig.Config.Scalars.PayerTaxid.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Taxid);
                foreach (OcrExtractedData t in l)
                {
                    if (t.Data is null)
                        continue;
                    // Ids are deduplicated by value, and the first occurrence is kept, so a number
                    // printed twice counts once.
                    if (!taxes.ContainsKey(t.Data.ToString()))
                    {
                        taxes.Add(t.Data.ToString(), t);
                    }
                }
            }
            if (taxes.Count > 1)
            {
                OcrExtractedData sl = null;
                foreach (OcrExtractedData t in taxes.Values)
                {
                    // The neighbour cone is 185 wide (±92.5) around 0 degrees and sixteen string
                    // heights deep, so a string 20 high looks 320 away.
                    List<OcrStringFindResult> snfs = FindNearestString(t.FromString, t.FromString.Height * 16, 0, 185, true);
                    foreach (OcrStringFindResult snf in snfs)
                    {
                        foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.PayerTaxid.PayerTerms)
                        {
                            // The break leaves only the term loop, so each neighbour is still
                            // checked against seller terms, and a later id near a payer term
                            // overwrites an earlier one.
                            if (snf.String.SimilarTo(term.Term) > term.MinAccuracy)
                            {
                                ed = t;
                                break;
                            }
                        }
                        foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.PayerTaxid.SellerTerms)
                        {
                            if (snf.String.SimilarTo(term.Term) > term.MinAccuracy)
                            {
                                sl = t;
                                break;
                            }
                        }
                    }
                }
                // Elimination only works with exactly two ids: with a seller id known, the
                // remaining one must be the payer.
                if(ed is null && sl != null && taxes.Count == 2)
                {
                    foreach (OcrExtractedData t in taxes.Values)
                    {
                        if (t != sl)
                        {
                            ed = t;
                            break;
                        }
                    }
                }
            }
            else
            {
                // One distinct id, or none, needs no neighbour check; with none, ed stays null.
                if (taxes.Count > 0)
                    ed = taxes.Values.First();
            }
            if(ed != null)
            ed.FieldType = OcrFields.PayerTaxid;
            return ed;
        }

        /// <summary>
        /// Mirrors ExtractPayerTaxid with the roles swapped: seller terms pick the id directly, and
        /// payer terms mark the id to rule out.
        /// </summary>
        private OcrExtractedData ExtractSellerTaxid()
        {
            OcrExtractedData ed = null;
            Dictionary<string, OcrExtractedData> taxes = new Dictionary<string, OcrExtractedData>();
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.SellerTaxid.FindInLine.ToStringList(), OcrConfig.Config.Scalars.SellerTaxid.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Taxid);
                foreach (OcrExtractedData t in l)
                {

                    if (t.Data is null)
                        continue;
                    // Here the key also includes the source string's Id, so one number printed in
                    // two places gives two entries. That sends it through the neighbour check
                    // instead of returning it directly.
                    if (!taxes.ContainsKey(t.FromString.Id + t.Data.ToString()))
                    {
                        taxes.Add(t.FromString.Id + t.Data.ToString(), t);
                    }
                }
            }
            if (taxes.Count > 1)
            {
                OcrExtractedData sl = null;
                foreach (OcrExtractedData t in taxes.Values)
                {
                    List<OcrStringFindResult> snfs = FindNearestString(t.FromString, t.FromString.Height * 16, 0, 185, true);
                    foreach (OcrStringFindResult snf in snfs)
                    {
                        foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.SellerTaxid.SellerTerms)
                        {
                            if (snf.String.SimilarTo(term.Term) > term.MinAccuracy)
                            {
                                ed = t;
                                break;
                            }
                        }
                        foreach (OcrConfigTerm term in OcrConfig.Config.Scalars.SellerTaxid.PayerTerms)
                        {
                            if (snf.String.SimilarTo(term.Term) > term.MinAccuracy)
                            {
                                sl = t;
                                break;
                            }
                        }
                    }
                }
                // When both entries are copies of the same number, elimination returns the other
                // copy of it.
                if (ed is null && sl != null && taxes.Count == 2)
                {
                    foreach (OcrExtractedData t in taxes.Values)
                    {
                        if (t != sl)
                        {
                            ed = t;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (taxes.Count > 0)
                    ed = taxes.Values.First();
            }
            if (ed != null)
                ed.FieldType = OcrFields.SellerTaxid;
            return ed;
        }

        /// <summary>
        /// Fills up to four date fields: issue, sale, payment term and receipt. Each field first
        /// takes the first date extracted from the first matching keyword line that has one. Fields
        /// still empty are then filled from all dates in the document, judged by the words next to
        /// each date.
        /// </summary>
        private Dictionary<OcrFields, OcrExtractedData> ExtractDates()
        {
            Dictionary<OcrFields, OcrExtractedData> dates = new Dictionary<OcrFields, OcrExtractedData>();
            List<OcrTextLineFindResult> fl = FindStringInLine(OcrConfig.Config.Scalars.IssueDate.FindInLine.ToStringList(), OcrConfig.Config.Scalars.IssueDate.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Date);
                foreach (OcrExtractedData o in l)
                {
                    // The inner loop always stops after the first date, and this guard stops later
                    // lines once the field is filled, so the earliest match in document order
                    // wins.
                    if (dates.ContainsKey(OcrFields.IssueDate))
                    {
                        break;
                    }
                    o.FieldType = OcrFields.IssueDate;
                    dates.Add(OcrFields.IssueDate, o);
                    break;
                }
            }
            fl = FindStringInLine(OcrConfig.Config.Scalars.SaleDate.FindInLine.ToStringList(), OcrConfig.Config.Scalars.SaleDate.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Date);
                foreach (OcrExtractedData o in l)
                {
                    if (dates.ContainsKey(OcrFields.SaleDate))
                    {
                        break;
                    }
                    o.FieldType = OcrFields.SaleDate;
                    dates.Add(OcrFields.SaleDate, o);
                    break;
                }
            }
            fl = FindStringInLine(OcrConfig.Config.Scalars.PaymentDate.FindInLine.ToStringList(), OcrConfig.Config.Scalars.PaymentDate.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Date);
                foreach (OcrExtractedData o in l)
                {
                    if (dates.ContainsKey(OcrFields.PaymentTerm))
                    {
                        break;
                    }
                    o.FieldType = OcrFields.PaymentTerm;
                    dates.Add(OcrFields.PaymentTerm, o);
                    break;
                }
            }
            fl = FindStringInLine(OcrConfig.Config.Scalars.ReceiptDate.FindInLine.ToStringList(), OcrConfig.Config.Scalars.ReceiptDate.FindInLine.MinAccuracy);
            foreach (OcrTextLineFindResult f in fl)
            {
                List<OcrExtractedData> l = f.TextLine.Extract(OcrExtractedDataTypes.Date);
                foreach (OcrExtractedData o in l)
                {
                    if (dates.ContainsKey(OcrFields.ReceiptDate))
                    {
                        break;
                    }
                    o.FieldType = OcrFields.ReceiptDate;
                    dates.Add(OcrFields.ReceiptDate, o);
                    break;
                }
            }
            // The fallback runs only when at least one of the four fields is still missing.
            if (dates.Count < 4)
            {
                List<OcrExtractedData> ds = FindAllDates();
                foreach (OcrExtractedData d in ds)
                {
                    // Same two cones as in ExtractCurrency: 150 wide around 0 and around 180
                    // degrees, 1.5 of the date's width deep.
                    List<OcrStringFindResult> snfn = FindNearestString(d.FromString, d.FromString.Width * 1.5, 0, 150, true);
                    List<OcrStringFindResult> snfs = FindNearestString(d.FromString, d.FromString.Width * 1.5, 180, 150, true);
                    // One date can fill several still-empty fields. The same object is then stored
                    // under several keys, and its FieldType keeps the last field assigned.
                    if (!dates.ContainsKey(OcrFields.IssueDate))
                        foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.IssueDate.FindDateNear)
                        {
                            if (NearestTextsExist(snfn, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.IssueDate;
                                dates.Add(OcrFields.IssueDate, d);
                                break;
                            }
                            if (NearestTextsExist(snfs, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.IssueDate;
                                dates.Add(OcrFields.IssueDate, d);
                                break;
                            }
                        }
                    if (!dates.ContainsKey(OcrFields.SaleDate))
                        foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.SaleDate.FindDateNear)
                        {
                            if (NearestTextsExist(snfn, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.SaleDate;
                                dates.Add(OcrFields.SaleDate, d);
                                break;
                            }
                            if (NearestTextsExist(snfs, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.SaleDate;
                                dates.Add(OcrFields.SaleDate, d);
                                break;
                            }
                        }
                    if (!dates.ContainsKey(OcrFields.PaymentTerm))
                        foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.PaymentDate.FindDateNear)
                        {
                            if (NearestTextsExist(snfn, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.PaymentTerm;
                                dates.Add(OcrFields.PaymentTerm, d);
                                break;
                            }
                            if (NearestTextsExist(snfs, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.PaymentTerm;
                                dates.Add(OcrFields.PaymentTerm, d);
                                break;
                            }
                        }
                    if (!dates.ContainsKey(OcrFields.ReceiptDate))
                        foreach (OcrConfigDataTerms dt in OcrConfig.Config.Scalars.ReceiptDate.FindDateNear)
                        {
                            if (NearestTextsExist(snfn, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.ReceiptDate;
                                dates.Add(OcrFields.ReceiptDate, d);
                                break;
                            }
                            if (NearestTextsExist(snfs, dt.DataTerms))
                            {
                                d.FieldType = OcrFields.ReceiptDate;
                                dates.Add(OcrFields.ReceiptDate, d);
                                break;
                            }
                        }
                }
            }
            return dates;
        }

        /// <summary>
        /// Returns true only when every term is matched, at or above its MinAccuracy, by at least
        /// one of the given strings. Terms A and B with only A found give 1 of 2, so false. An
        /// empty terms list returns true even when there are no strings.
        /// </summary>
        private bool NearestTextsExist(List<OcrStringFindResult> strings, List<OcrConfigTerm> terms)
        {
            Dictionary<string, bool> checks = new Dictionary<string, bool>();
            double sim;
            foreach (OcrStringFindResult s in strings)
            {
                foreach (OcrConfigTerm term in terms)
                {
                    // A term already satisfied is not scored again against later strings.
                    if (checks.Keys.Contains(term.Term))
                        continue;
                    sim = s.String.SimilarTo(term.Term);
                    if (sim >= term.MinAccuracy)
                        checks.Add(term.Term, true);
                }
            }
            return checks.Keys.Count == terms.Count;
        }
    }    
}
