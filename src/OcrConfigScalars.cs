/*
 * Loads the setting for every scalar field from one XML node. It looks up twelve fixed child
 * elements, from invoice-no to vehicle-registration-plates, and passes each one to its own config
 * constructor. The lookups run in a fixed order, and each missing element throws an exception
 * naming its scalars path. Loading therefore stops at the first gap, and a constructed object has
 * all twelve properties non-null. Errors thrown by the per-field constructors pass through this
 * constructor unchanged.
 */
using System.Xml;

namespace OcrDocs {
    public class OcrConfigScalars {
        /// <summary>
        /// The constructor fills each property once from the matching child element; the public
        /// setters allow later replacement.
        /// </summary>
        public OcrConfigInvoiceNo InvoiceNo { get; set; }
        public OcrConfigPayerTaxid PayerTaxid { get; set; }
        public OcrConfigSellerTaxid SellerTaxid { get; set; }
        public OcrConfigIssueDate IssueDate { get; set; }
        public OcrConfigSaleDate SaleDate { get; set; }
        public OcrConfigPaymentDate PaymentDate { get; set; }
        public OcrConfigReceiptDate ReceiptDate { get; set; }
        public OcrConfigCurrency Currency { get; set; }
        public OcrConfigBankAccount BankAccount { get; set; }
        public OcrConfigPaymentName PaymentName { get; set; }
        public OcrConfigComments Comments { get; set; }
        public OcrConfigVehicleRegistrationPlates VehicleRegistrationPlates { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public OcrConfigScalars(XmlNode node) {
            // SelectSingleNode takes a relative XPath, so only direct child elements with this
            // exact name match, and if several share the name, the first in document order is
            // used.
            XmlNode item = node.SelectSingleNode("invoice-no");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/invoice-no'");
            InvoiceNo = new OcrConfigInvoiceNo(item);

            item = node.SelectSingleNode("payer-taxid");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/payer-taxid'");
            PayerTaxid = new OcrConfigPayerTaxid(item);

            item = node.SelectSingleNode("seller-taxid");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/seller-taxid'");
            SellerTaxid = new OcrConfigSellerTaxid(item);

            item = node.SelectSingleNode("issue-date");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/issue-date'");
            IssueDate = new OcrConfigIssueDate(item);

            // Payment date is read before sale date although the properties are declared in the
            // other order, so a config missing both reports payment-date.
            item = node.SelectSingleNode("payment-date");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/payment-date'");
            PaymentDate = new OcrConfigPaymentDate(item);

            item = node.SelectSingleNode("sale-date");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/sale-date'");
            SaleDate = new OcrConfigSaleDate(item);

            item = node.SelectSingleNode("receipt-date");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/receipt-date'");
            ReceiptDate = new OcrConfigReceiptDate(item);

            item = node.SelectSingleNode("currency");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/currency'");
            Currency = new OcrConfigCurrency(item);

            // The element is named bank-account-number while the property is BankAccount.
            item = node.SelectSingleNode("bank-account-number");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/bank-account-number'");
            BankAccount = new OcrConfigBankAccount(item);

            item = node.SelectSingleNode("payment-name");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/payment-name'");
            PaymentName = new OcrConfigPaymentName(item);

            item = node.SelectSingleNode("comments");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/comments'");
            Comments = new OcrConfigComments(item);

            // This is the last lookup: if it throws, the eleven objects built before it are
            // discarded along with the failed constructor.
            item = node.SelectSingleNode("vehicle-registration-plates");
            if (item == null) throw new System.Exception("Brak definicji węzła 'scalars/vehicle-registration-plates'");
            VehicleRegistrationPlates = new OcrConfigVehicleRegistrationPlates(item);
        }
    }
}
