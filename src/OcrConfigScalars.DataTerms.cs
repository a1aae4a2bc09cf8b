/*
 * Wraps each child of an XML node in an OcrConfigTerm and keeps them in document order, so a node
 * without children yields an empty DataTerms list.
 */
using System.Collections.Generic;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigDataTerms {
        /// <summary>
        /// Kolekcja terminów danych.
        /// </summary>
        public List<OcrConfigTerm> DataTerms { get; set; }

        public OcrConfigDataTerms(XmlNode node) {
            DataTerms = new List<OcrConfigTerm>();
            foreach (XmlNode term in node.ChildNodes) {
                DataTerms.Add(new OcrConfigTerm(term));
            }
        }
    }
}
