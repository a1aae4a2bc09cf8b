/*
 * Holds a Distance and an Angle as two settable doubles.
 */
namespace OcrDocs {
    public class OcrBlockDistance {

        public double Distance { get; set; }
        public double Angle { get; set; }
    }
}
