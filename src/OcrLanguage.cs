using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace OcrDocs
{
    /// <summary>
    /// Wyedytowany ocr, aby można było obsłużyć większą ilość języków.
    /// </summary>
    public class OcrLanguage
    {
        /// <summary>
        /// Kod języka
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Nazwa języka
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Lista słów, własności językowych oraz ich występowanie w dokuemncie.
        /// </summary>
        public Dictionary<string, OcrLanguageTerm> Terms { get; set; }
        /// <summary>
        /// Waga rozpoznanego języka.
        /// </summary>
        private int Weight
        {
            // Weight counts the terms found at least once, not how often they occur. For example,
            // 3 of 10 terms seen gives 3.
            get
            {
                int FWeight = 0;
                foreach (OcrLanguageTerm term in this.Terms.Values)
                    FWeight += (term.Exists) ? 1 : 0;
                return FWeight;
            }
        }
        /// <summary>
        /// Wczytuje definicje języków.
        /// </summary>
        /// <param name="fileName">Nazwa pliku z definicją języków.</param>
        /// <returns>Swtorzona i wczytana lista obiektów.</returns>
        /// <exception cref="Exception">Wyniata al w szysstkich niepowandoanych przyapdkach.</exception>
        public static List<OcrLanguage> Load(string fileName)
        {
            List<OcrLanguage> result = new List<OcrLanguage>();
            XmlDocument Doc = new XmlDocument();
            Doc.Load(fileName);
            if (Doc.DocumentElement.Name != "languages")
                throw new Exception("Brak definicji węzła 'languages'");
            OcrLanguage Lang;
            // Every child of the root is read as a language. It must be an element with code and
            // name attributes, otherwise the constructor throws.
            foreach (XmlNode XmlLang in Doc.DocumentElement.ChildNodes)
            {
                Lang = new OcrLanguage(XmlLang);
                result.Add(Lang);
            }
            return result;
        }
        public OcrLanguage(XmlNode node)
        {
            XmlNode XmlAttr;
            XmlAttr = node.Attributes.GetNamedItem("code");
            if (XmlAttr == null)
                throw new Exception("Brak definicji atrybutu 'code' w węźle " + node.Name);
            this.Code = XmlAttr.Value;
            XmlAttr = node.Attributes.GetNamedItem("name");
            if (XmlAttr == null)
                throw new Exception("Brak definicji atrybutu 'name' w węźle " + node.Name);
            this.Name = XmlAttr.Value;
            this.Terms = new Dictionary<string, OcrLanguageTerm>();
            OcrLanguageTerm Term;
            // Each child's inner text becomes one term. A repeated text is kept only once.
            foreach (XmlNode TermValue in node.ChildNodes)
            {
                if (!this.Terms.ContainsKey(TermValue.InnerText))
                {
                    Term = new OcrLanguageTerm();
                    Term.Value = TermValue.InnerText;
                    Term.Exists = false;
                    this.Terms.Add(TermValue.InnerText, Term);
                }
            }
        }
        /// <summary>
        /// Wyszukiwana języka dominującego w dokumecny.
        /// </summary>
        /// <param name="languages">Lista definicji językw.</param>
        /// <param name="ocrDocument">Dokumnet ocr do przeanalizoania.</param>
        /// <returns>Rozpoznany język dokumentu.</returns>
        public static OcrLanguage DetectLanguage(List<OcrLanguage> languages, OcrDocument ocrDocument)
        {
            OcrLanguage Result = null;
            List<OcrString> Strings = ocrDocument.GetAllStrings();
            foreach (OcrLanguage language in languages)
            {
                // Polish is the fallback. If no language has code "pl", Result stays null and a
                // weak match returns null.
                if (language.Code.ToLower() == "pl") // Domyslny język polski.
                    Result = language;
                // Flags are cleared first so matches from a previous document do not count here.
                foreach (string key in language.Terms.Keys)
                    language.Terms[key].Exists = false;
                foreach (OcrString str in Strings)
                {
                    if (str.IsSpace)
                        continue;
                    if (string.IsNullOrEmpty(str.Content))
                        continue;
                    // Terms match as substrings of the lower-cased word. A key with capitals never
                    // matches, and a short key can match inside a longer word.
                    foreach (string key in language.Terms.Keys)
                        if (str.Content.ToLower().Contains(key))
                            language.Terms[key].Exists = true;
                }
            }
            // Sorts the caller's list in place by descending weight. List.Sort is unstable, so
            // equally weighted languages end in no fixed order. The list must hold at least one
            // language, because the first entry is read afterwards.
            languages.Sort(delegate (OcrLanguage x, OcrLanguage y)
            {
                if (x.Weight == y.Weight)
                    return 0;
                else if (x.Weight > y.Weight)
                    return -1;
                else return 1;
            });
            // Jeśli nie został rozpoznany żaden język, zwracam przyjęty przez domyslny pl.
            if (((double)languages[0].Weight / languages[0].Terms.Count) < 0.333) // Rozpoznajemy conajmnaj 33% języka.
                return Result;
            // Reached only when the leader found at least a third of its terms. For example, 3 of
            // 10 (0.30) falls back to Polish, while 4 of 10 (0.40) returns the leader.
            return languages[0]; // Zwaracany rozpoznny język.
        }
    }
    /// <summary>
    /// One detection term. Exists is per-run state that is reset at the start of each
    /// DetectLanguage call.
    /// </summary>
    public class OcrLanguageTerm
    {
        public string Value { get; set; }
        public bool Exists { get; set; }
    }
}
