/*
 * Combines image files into one LZW-compressed multi-page TIFF, and splits a multi-page image back
 * into one TIFF file per frame. Generate loads each input, re-encodes it as TIFF in memory and
 * hands it to SaveImages. The first page starts a multi-frame save into a shared output stream and
 * is kept as the image that later pages are appended to. A final flush closes the save. Split
 * selects each frame in turn and saves it next to the input file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OcrDocs
{
	public class MultiPageTiff
	{
		/// <summary>
		/// Returns the first installed encoder whose MIME type matches exactly, or null when none
		/// matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

			if (encoders != null)
				foreach (ImageCodecInfo encoder in encoders)
					if (encoder.MimeType == mimeType)
						return encoder;

			return null;
		}


		/// <summary>
		/// fileNames needs at least one entry, or img is still null at the flush. When outFile is
		/// given, the bytes are written, the first-page image is disposed and null is returned.
		/// Otherwise the caller gets that image and must dispose it.
		/// </summary>
		public static Image Generate(string[] fileNames, string outFile)
		{
			Image img = null;

			byte[] imageByteArray = null;
			ImageCodecInfo tiffCodec = GetEncoderInfo("image/tiff");

			using (MemoryStream outputStream = new MemoryStream())
			{
				for(int i=0; i<fileNames.Length; i++)
				{
					using (var tiffImage = Image.FromFile(fileNames[i]))
					{
						using (MemoryStream tiffImageStream = new MemoryStream())
						{
							tiffImage.Save(tiffImageStream, System.Drawing.Imaging.ImageFormat.Tiff);
							// The first page becomes the frame every later page is appended to, so
							// it outlives this stream and is read from a copy of its bytes.
							if (i == 0)
							{
								img = Image.FromStream(new MemoryStream(tiffImageStream.ToArray()));
								img = SaveImages(tiffCodec, outputStream, img, null);
							}
							else
							{
								using (var anotherImage = Image.FromStream(tiffImageStream))
								{
									img = SaveImages(tiffCodec, outputStream, anotherImage, img);
								}
							}
						}
					}
				}
				// The multi-frame save is closed with a flush; the TIFF bytes are complete only
				// then.
				using (EncoderParameters flushParameters = new EncoderParameters(1))
				{
					flushParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
					img.SaveAdd(flushParameters);
				}
				// Copies the finished bytes before the using block disposes the stream.
				imageByteArray = outputStream.ToArray();
			}

			if (outFile != null)
			{
				File.WriteAllBytes(outFile, imageByteArray);
				img.Dispose();
				img = null;
			}

			return img;
		}

		/// <summary>
		/// With firstImage null, starts a new multi-frame save and returns tiffImage as the anchor.
		/// Otherwise it appends tiffImage as the next page and returns firstImage unchanged. Each
		/// page is set to 96 dpi, 24-bit color and LZW compression.
		/// </summary>
		private static Image SaveImages(ImageCodecInfo tiffCodec, MemoryStream outputStream,
		   Image tiffImage, Image firstImage)
		{
			using (EncoderParameters tiffEncoderParameters = new EncoderParameters(3))
			{
				if (firstImage == null)
					tiffEncoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
				else
					tiffEncoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
				tiffEncoderParameters.Param[1] = new EncoderParameter(Encoder.ColorDepth, 24L);
				tiffEncoderParameters.Param[2] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);

				if (firstImage == null)
				{
					((Bitmap)tiffImage).SetResolution(96, 96);
					firstImage = tiffImage;
					firstImage.Save(outputStream, tiffCodec, tiffEncoderParameters);
				}
				else
				{
					((Bitmap)tiffImage).SetResolution(96, 96);
					firstImage.SaveAdd(tiffImage, tiffEncoderParameters);
				}

				if (tiffEncoderParameters.Param[0]!=null) tiffEncoderParameters.Param[0].Dispose();
				if (tiffEncoderParameters.Param[1] != null) tiffEncoderParameters.Param[1].Dispose();
				if (tiffEncoderParameters.Param[2] != null) tiffEncoderParameters.Param[2].Dispose();

				return firstImage;
			}
		}




		/// <summary>
		/// For example, scan.tif with three frames yields scan_0.tif, scan_1.tif and scan_2.tif in
		/// its folder, and their paths are returned in frame order.
		/// </summary>
		public static List<string> Split(string inputFilePath)
		{
			List<string> outFiles = new List<string>();

			Image inputImage = Image.FromFile(inputFilePath);

			Guid objGuid = inputImage.FrameDimensionsList[0];
			FrameDimension frameDimensions = new FrameDimension(objGuid);
			// This count, taken from the first dimension, is reused for every dimension the loop
			// below visits.
			int frameNum = inputImage.GetFrameCount(frameDimensions);

			var imageCodecInfo = GetEncoderInfo("image/tiff");

			foreach (Guid guid in inputImage.FrameDimensionsList)
			{
				for (int i = 0; i < frameNum; i++)
				{
					FrameDimension curFrame = new FrameDimension(guid);
					inputImage.SelectActiveFrame(curFrame, i);

					string outFile = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + "_" + i.ToString() + ".tif");
					// The new Bitmap holds only the active frame, and the null parameters leave
					// the encoder settings at their defaults.
					using (Bitmap frame = new Bitmap(inputImage)) frame.Save(outFile, imageCodecInfo, null);

					outFiles.Add(outFile);
				}
			}
			inputImage.Dispose();

			return outFiles;
		}


	}
}
