/*
 * Represents one OCR line as an ordered list of strings, including entries that stand for spaces,
 * and offers three operations over them. FindInLine returns the run of consecutive words that
 * matches a phrase. SimilarTo gives a fuzzy score of a phrase against the whole line text. Extract
 * pulls typed values from the strings: amounts, dates, tax ids, invoice numbers, currency codes
 * and vehicle plates. SimilarTo compares the text built by ToString, where each space entry
 * becomes one blank. Extract walks Strings by index so it can look at the following entries, and
 * records in each result the strings it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OcrDocs
{
    public class OcrTextLine :  OcrBlock
    {
        private List<OcrString> strings;

        public List<OcrString> Strings
        {
            get
            {
                return strings;
            }
            set
            {
                strings = value;
            }
        }

        public OcrTextLine(int pageIndex)
        {
            this.PageIndex = pageIndex;
            Strings = new List<OcrString>();
        }

        /// <summary>
        /// Space entries are written as a single blank whatever their Content holds, so the result
        /// is the line's readable text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (OcrString s in  Strings)
            {
                if (!s.IsSpace)
                    sb.Append(s.Content);
                else
                    sb.Append(" ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Znajdź w linii tekstowej ciąg wyrazów podobny do podanego przez użytkownika.
        /// </summary>
        /// <param name="value">Poszukiwana fraza</param>
        /// <param name="minAccuracy">Minimalne podobieństwo poszukiwanej frazy do wyszukiwanej</param>
        /// <returns>Jeżeli phrase znaleziono wyraz zwraca listę pasujących słów, jeżeli nie zostało znalezione zwraca null.</returns>
        public List<OcrString> FindInLine(string value, double minAccuracy)
        {
            // The phrase is split on single blanks only, so two blanks in a row produce an empty
            // keyword that must also match a word.
            string[] keywords = value.Split(' ');
            List<OcrString> words = new List<OcrString>();
            // Space entries and entries whose content is blank are dropped, so the keywords are
            // matched against real words only.
            foreach (OcrString s in Strings)
            {
                if (s.IsSpace) continue;
                if (string.IsNullOrEmpty(s.Content)) continue;
                if (string.IsNullOrEmpty(s.Content.Trim())) continue;
                words.Add(s);
            }

            // Tries each word as the start of the phrase. Keyword k is compared with word o+k, and
            // a word is kept when its SimilarTo score reaches minAccuracy. Example: for the phrase
            // "Faktura VAT" and the words [Faktura, VAT, nr], the start o=0 matches both words and
            // returns them.
            for (int o = 0; o < words.Count; o++)
            {
                int s = 0; List<OcrString> findResult = new List<OcrString>();
                foreach (string keyword in keywords)
                {
                    // When the phrase would run past the last word, the attempt stops short, and
                    // the count check below then rejects it.
                    if (s + o >= words.Count) break; 
                    OcrString st = words[o+s];
                    if (st.SimilarTo(keyword) >= minAccuracy)
                    {
                        findResult.Add(st);
                    }
                    s++;
                }
                // Every keyword must have matched at this start. Non-matching keywords are skipped
                // rather than counted, so a single miss fails the whole attempt.
                if (findResult.Count == keywords.Length)
                {
                    return findResult;
                }
            }

            return null;
        }

        public double SimilarTo(string value)
        {
            // Only the line text is lower-cased here. In the sliding branch the value is
            // lower-cased too, but the else branch compares the value as it was passed.
            string lineText = this.ToString().ToLower();
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(lineText))
            {
                if (lineText.Length > value.Length)
                {
                    double best = 0.0;
                    // Slides a window exactly as long as the value across the line and returns the
                    // best window score. For example, the line "nr 123" against "123" checks "nr
                    // ", "r 1", " 12" and "123".
                    for (int i = 0; i < lineText.Length - value.Length + 1; i++)
                    {
                        string substr = lineText.Substring(i, value.Length);
                        int dist = LevenshteinDistance.Compute(substr.ToLower().Trim(), value.Trim().ToLower());
                        // Scores a window as 1 minus the edit distance divided by the longer
                        // trimmed length. A distance of 1 over length 4 gives 0.75. If both
                        // trimmed texts are empty, the result is 0/0, which is NaN; NaN never
                        // beats best.
                        double accuracy = 1.0 - (double)dist / Math.Max(substr.Trim().Length, value.Trim().Length);
                        if (accuracy > best) best = accuracy;

                    }
                    return best;
                }
                else
                {
                    // When the line is no longer than the value, the whole trimmed line is scored
                    // once. An empty value or an empty line scores 0.0.
                    int dist = LevenshteinDistance.Compute(lineText.ToLower().Trim(), value);
                    return 1.0 - (double)dist / Math.Max(lineText.ToLower().Trim().Length, value.Length);
                }
            }
            else
                return 0.0;
        }

        /// <summary>
        /// Returns a new list with one entry per value found, each built with OcrFields.Unknown.
        /// Callers assign the field.
        /// </summary>
        public List<OcrExtractedData> Extract(OcrExtractedDataTypes dataType)
        {
            List<OcrExtractedData> ret = new List<OcrExtractedData>();
            int i = 0;
            // Amount mode indexes Strings[0] before any check, so a line without strings takes the
            // other branch, which finds nothing in it.
            if (dataType == OcrExtractedDataTypes.Amount && Strings.Count > 0)
            {
                do
                {
                    var o = Strings[i];
                    string cur = null;
                    var a = o.TryGetAmount(o.Content, out cur);
                    if (a.HasValue)
                    {
                        bool usedNext = false;
                        // Requires two strings after this one, so that Strings[i + 2] can be read.
                        if (i < Strings.Count - 2)
                        {
                            // Looks for a whole number split by a gap. The current text ends in a
                            // digit and has no comma, a space entry follows, and then a non-space
                            // entry. For example, "1", space, "250,00" is retried below as
                            // "1250,00".
                            if (Char.IsDigit(o.Content[o.Content.Length - 1]) && !o.Content.Contains(",") && Strings[i + 1].IsSpace && !Strings[i + 2].IsSpace)
                            {
                                var d = o.TryGetAmount(Strings[i + 2].Content, out cur);
                                // Only a following part under 1000 counts as the rest of a number
                                // split at a thousands gap.
                                if (d.HasValue && d.Value < 1000)
                                {
                                    // The horizontal gap runs from the right edge of the current
                                    // string (HPos + Width) to the left edge of the one two ahead.
                                    // It must be smaller than the current string's height for the
                                    // two to be joined.
                                    int distance = Strings[i + 2].HPos - (o.HPos + o.Width);
                                    if (distance < o.Height)
                                    {
                                        var joinedValue = o.TryGetAmount(o.Content + Strings[i + 2].Content, out cur);
                                        if (!joinedValue.HasValue) break;

                                        var joinedAmount = new OcrExtractedData(joinedValue.Value, o, cur, OcrFields.Unknown);

                                        joinedAmount.FromStrings.Add(Strings[i + 2]);
                                        ret.Add(joinedAmount);
                                        usedNext = true;
                                        // Together with the i++ below, this skips the space entry
                                        // and the joined part, so neither is read again as its own
                                        // amount.
                                        i = i + 2;
                                    }
                                }
                            }
                        }
                        if (!usedNext)
                            ret.Add(new OcrExtractedData(a.Value, o, cur, OcrFields.Unknown));
                    }
                    i++;
                } while (i < Strings.Count);
            }
            else
            {
                i = 0; 
                foreach (OcrString o in Strings)
                {
                    if (dataType == OcrExtractedDataTypes.Date)
                    {
                        var d = o.TryGetDate(o.Content);
                        if (d.HasValue)
                        {
                            ret.Add(new OcrExtractedData(d.Value, o, OcrFields.Unknown));
                        }
                    }
                    else if (dataType == OcrExtractedDataTypes.Taxid)
                    {
                        string taxnum = o.TryGetTaxid(o.Content);
                        if (!string.IsNullOrEmpty(taxnum))
                        {
                            // "nip:" is tested before "nip" because "nip:" also starts with "nip".
                            // Reversing the order would leave the colon behind. Example: "NIP:
                            // 123-456" becomes "123-456".
                            if (taxnum.TrimStart().ToLower().StartsWith("nip:"))
                            {
                                taxnum = taxnum.TrimStart().Substring(4).TrimStart();
                            }
                            else if (taxnum.TrimStart().ToLower().StartsWith("nip"))
                            {
                                taxnum = taxnum.TrimStart().Substring(3).TrimStart();
                            }
                            else if (taxnum.TrimStart().ToLower().StartsWith("pl"))
                            {
                                taxnum = taxnum.TrimStart().Substring(2).TrimStart();
                            }
                            ret.Add(new OcrExtractedData(taxnum, o, OcrFields.Unknown));
                        }
                    }
                    else if (dataType == OcrExtractedDataTypes.InvoiceNumber)
                    {
                        string invno = o.TryGetInvoiceNumber(o.Content);
                        if (!string.IsNullOrEmpty(invno))
                        {
                            ret.Add(new OcrExtractedData(invno, o, OcrFields.Unknown));
                        }
                    }
                    else if (dataType == OcrExtractedDataTypes.CurrencyCode)
                    {
                        if (o.IsSpace || string.IsNullOrEmpty(o.Content) || o.Content.Trim() == "")
                        {
                            // i is advanced on every path, including this continue, so it stays
                            // equal to the foreach position. The plate branch relies on that when
                            // it reads Strings[i + 1].
                            i++;
                            continue;
                        }

                        string curcode = o.Content.Trim().ToUpper();
                        // Accepts any three letters after trimming and upper-casing, such as "pln"
                        // becoming "PLN". No list of codes is checked.
                        if (curcode.Length == 3 && Char.IsLetter(curcode[0]) && Char.IsLetter(curcode[1]) && Char.IsLetter(curcode[2]))
                        {
                            ret.Add(new OcrExtractedData(curcode, o, OcrFields.Unknown));
                        }
                    }
                    else if (dataType == OcrExtractedDataTypes.VehicleRegistrationPlates)
                    {
                        if (o.IsSpace || string.IsNullOrEmpty(o.Content) || o.Content.Trim() == "")
                        {
                            i++;
                            continue;
                        }

                        if (Char.IsLetter(o.Content[0]) && o.Content.Length >= 2)
                        {
                            // A single string of 5 to 7 letters and digits is taken as a whole
                            // plate.
                            if (o.Content.Length >= 5 && o.Content.Length < 8)
                            {
                                bool isValid = true;
                                foreach (var c in o.Content)
                                {
                                    if (!Char.IsLetterOrDigit(c))
                                    {
                                        isValid = false; break;
                                    }
                                }
                                if (isValid)
                                {
                                    ret.Add(new OcrExtractedData(o.Content, o, OcrFields.Unknown));
                                }
                            }
                            else
                            {
                                string next = "";
                                List<OcrString> newSource = new List<OcrString>();
                                // Shorter or longer text is joined with the text of the next
                                // string. It also takes the one after that while the joined tail
                                // is under 3 characters. Only non-space parts with content are
                                // recorded as extra sources.
                                if (Strings.Count > i + 1)
                                {
                                    next += Strings[i + 1];
                                    if (!Strings[i + 1].IsSpace && !string.IsNullOrEmpty(Strings[i + 1].Content))
                                    {
                                        newSource.Add(Strings[i + 1]);
                                    }
                                }
                                if (next.Length<3 && Strings.Count > i + 2)
                                {
                                    next += Strings[i + 2];
                                    if (!Strings[i + 2].IsSpace && !string.IsNullOrEmpty(Strings[i + 2].Content))
                                    {
                                        newSource.Add(Strings[i + 2]);
                                    }
                                }
                                // Example: if "KR" is followed by a string whose text is "4567",
                                // the joined "KR4567" has 6 characters and is accepted, with the
                                // "4567" string added to FromStrings.
                                string fullReg = o.Content.Trim() + next.Trim();
                                if (fullReg.Length >= 5 && fullReg.Length < 8)
                                {
                                    bool isValid = true;
                                    foreach (var c in fullReg)
                                    {
                                        if (!Char.IsLetterOrDigit(c))
                                        {
                                            isValid = false; break;
                                        }
                                    }
                                    if (isValid)
                                    {
                                        var plate = new OcrExtractedData(fullReg, o, OcrFields.Unknown);
                                        foreach(var item in newSource)
                                        {
                                            plate.FromStrings.Add(item);
                                        }
                                        ret.Add(plate);
                                    }
                                }
                            }
                        }
                    }
                    i++;
                }
            }
            return ret;
        }
    }
}
