using System;
using System.IO;
using Xamarin.Forms;

namespace BelmeTix
{
	/// <summary>
	/// Reads the pixel size of an image from its header, without decoding it.
	/// </summary>
	public static class RxImageHelper
	{
		/// <summary>
		/// PNG: the width and height of the IHDR chunk, big-endian, at bytes 16 to 23.
		/// </summary>
		public static Size GetDimensions (Stream pStream)
		{
			byte[] lHeader = new byte[24];
			if (ReadFully (pStream, lHeader) < 24 || lHeader [1] != 'P' || lHeader [2] != 'N' || lHeader [3] != 'G')
				throw new InvalidDataException ("Not a PNG image");
			return new Size (ReadInt32BE (lHeader, 16), ReadInt32BE (lHeader, 20));
		}

		/// <summary>
		/// JPEG: walks the markers up to the first start-of-frame, which holds height then width.
		/// </summary>
		public static Size GetJpegDimensions (Stream pStream)
		{
			if (pStream.ReadByte () != 0xFF || pStream.ReadByte () != 0xD8)
				throw new InvalidDataException ("Not a JPEG image");
			while (true)
			{
				int lByte = pStream.ReadByte ();
				if (lByte < 0)
					break;
				if (lByte != 0xFF)
					continue;
				int lMarker = pStream.ReadByte ();
				while (lMarker == 0xFF)
					lMarker = pStream.ReadByte ();
				if (lMarker < 0)
					break;
				byte[] lLength = new byte[2];
				if (ReadFully (pStream, lLength) < 2)
					break;
				int lSegment = (lLength [0] << 8 | lLength [1]) - 2;
				bool lIsFrame = lMarker >= 0xC0 && lMarker <= 0xCF && lMarker != 0xC4 && lMarker != 0xC8 && lMarker != 0xCC;
				if (lIsFrame)
				{
					byte[] lFrame = new byte[5];
					if (ReadFully (pStream, lFrame) < 5)
						break;
					return new Size (lFrame [3] << 8 | lFrame [4], lFrame [1] << 8 | lFrame [2]);
				}
				byte[] lSkip = new byte[Math.Max (0, lSegment)];
				if (ReadFully (pStream, lSkip) < lSkip.Length)
					break;
			}
			throw new InvalidDataException ("JPEG image without a frame header");
		}

		private static int ReadFully (Stream pStream, byte[] pBuffer)
		{
			int lRead = 0;
			while (lRead < pBuffer.Length)
			{
				int n = pStream.Read (pBuffer, lRead, pBuffer.Length - lRead);
				if (n <= 0)
					break;
				lRead += n;
			}
			return lRead;
		}

		private static int ReadInt32BE (byte[] pBytes, int pOffset)
		{
			return pBytes [pOffset] << 24 | pBytes [pOffset + 1] << 16 | pBytes [pOffset + 2] << 8 | pBytes [pOffset + 3];
		}
	}
}
