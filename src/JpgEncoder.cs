/*
 * Re-encodes an image file as JPEG at a given quality. Images wider than maxWidth are first shrunk
 * to that width with their aspect ratio kept, and whichever image is saved is disposed afterwards.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;

namespace OcrDocs
{
    public class JpgEncoder
    {
        public static void ConvertToJpg(string inputFileName, string outputFileName, long quality, int maxWidth)
        {
            Image thumb = null;

            Image img = Image.FromFile(inputFileName);
            if (img.Width > maxWidth)
            {
                // Height keeps the aspect ratio through integer division: 2000x1500 at maxWidth
                // 1000 gives 1000x750.
                thumb = img.GetThumbnailImage(maxWidth, maxWidth * img.Height / img.Width, null, IntPtr.Zero);
                // The source is released once the thumbnail exists, leaving thumb as the only
                // image to dispose.
                img.Dispose();
            }
            else
            {
                // Narrow images are saved unscaled, so thumb and img are the same object here.
                thumb = img;
            }

            ImageCodecInfo jpgEncoder = GetEncoder(ImageFormat.Jpeg);

            // Create an Encoder object based on the GUID for the Quality parameter category.
            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

            EncoderParameters myEncoderParameters = new EncoderParameters(1);

            // Save the bitmap as a JPEG file with the requested quality level.
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
            myEncoderParameters.Param[0] = myEncoderParameter;
            // The image is released even when saving throws.
            try
            {
                thumb.Save(outputFileName, jpgEncoder, myEncoderParameters);
            }
            finally
            {
                thumb.Dispose();
            }
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Matches on the format GUID; null is returned when no codec fits.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
    }
}
