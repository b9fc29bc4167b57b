/*
 * Provides static string and value helpers: a consonant-based difference score, truncation, random
 * values, a reversible per-character hex encoding, repeating-key byte masking, and parsing between
 * "key=value;" text and dictionaries. EncryptString wraps ToHexString's output in Base64, and
 * DecryptString removes the Base64, passes the text through DecompressHexString and then decodes
 * it with FromHexString. The typed Extract*Param overloads read the string values that
 * StringToParams stores. They return the caller's default when a key is absent or the text fails
 * to convert. All shared state lives in static fields: the two key tables, the substitution
 * alphabet, the delimiters, the date patterns and one Random instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;

namespace BelmeTix
{
	/// <summary>
	/// Conversion class, responsible for converting string to true values.
	/// </summary>
	public class RxConversion
	{
        //	For adding some level of secruity to us
		private static byte[] XORBITS = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		/// <summary>
		/// Byte n of a buffer uses key entry n modulo this count, so the key repeats every
		/// XORBITCOUNT bytes in both masking methods.
		/// </summary>
		private static int XORBITCOUNT = XORBITS.Length;

		/// <summary>
		/// Key table for ToHexString and FromHexString. Character i uses entry i modulo
		/// ENC_XORBITCOUNT, and only an entry's low 12 bits reach the result because the combined
		/// value is masked with 0x0FFF.
		/// </summary>
		private static int[] ENC_XORBITS = { 0x0000,
											 0x0000,
											 0x0000,
											 0x0000,
											 0x0000,
											 0x0000,
											 0x0000,
											 0x0000,
											 0x0000 };

		private static int ENC_XORBITCOUNT = ENC_XORBITS.Length;

        /// <summary>
        /// Substitution alphabet for CompressHexString and DecompressHexString. The character at
        /// index i stands for i written as two lowercase hex digits, so index 0 pairs with "00" and
        /// index 26 with "1a".
        /// </summary>
        private static string mDecodeStrs = "!@#$%^&*()_+=-][;'\\/.,<>?:\"|{}"
                                            + "ghijklmnopqrstuvwxyz~`ABCDEFGHIJKLMNOPQRSTUVXYZ";
        public static char[] mIllegalCharsArray = { '\t', '\'', '[', ']', '<', '>', ';', ',', '!', '?', '#', '$', '%', '\\', '|', '{', '}', '/', '\t', '`', ':', '_' };
        /// <summary>
        /// Read by StringToParams(string) and ASCIIBufferToParams. ParamsToString writes a literal
        /// ';' and '=' and does not read this field or KeyValueDelimiter.
        /// </summary>
        public static char ParamDelimiter = ';';
		public static char KeyValueDelimiter = '=';

		/// <summary>
		/// Equal to DateTime.MinValue. The ExtractDateTimeParam overloads that take no default
		/// return it when parsing fails.
		/// </summary>
		public static DateTime NullDateTime = new DateTime(0001, 01, 01);
		/// <summary>
		/// Built from the current culture once, when the class is initialized. Within this class it
		/// only appears in the date parse failure message.
		/// </summary>
		public static String DateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
		public static String DatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

		//**************** Word Processing Utilities
		//========================================================
		// Compute Similarity (cosine metric) two strings
		// using consonants as base.
		// this is adapted from simple cosine matching scheme where
		// string is split into bytes by spaces (or other letters)
		// [a,b,c,d] compare to [d,c,g,h]
		// here compute similarity says that the larger the
		// number, the least similar it is, if it is zero, then
		// it is exactly the same
		//========================================================
		public static float SimpleComputeSimilarityStrs(string s1, string s2, float pEdge)
		{
			// Equal contents, and also two nulls, return 0, the score that means identical.
			if (s1 == s2)
			{
				return 0;
			}

			string pss1 = s1.ToLowerInvariant();
			string pss2 = s2.ToLowerInvariant();
			string consonants = "bdfghklmnprst";
			int i = 0;
			// Every term is divided by s1's length. With an empty s1 the float divisions give
			// infinity or NaN instead of throwing.
			float l = pss1.Length;
			// This is the relative length gap. For example, "paper" (5) against "papers" (6) gives
			// 1 / 5 = 0.2.
			float ld = Math.Abs(pss2.Length - pss1.Length) / l;
			float ti = 0;

			// For each listed consonant, both strings lose all its occurrences, and the difference
			// between the two removal counts, divided by s1's length, is added to ti. For example,
			// "bad" against "dab" loses one 'b' and one 'd' on each side, so every gap is 0 and
			// the final score is 0 even though the letter order differs.
			foreach (char c in consonants)
			{
				float l1 = pss1.Length;
				float l2 = pss2.Length;

				if (pss1.Contains(c.ToString()))
				{
					// consonants.Substring(i, 1) is the same character as c, because i advances
					// once per iteration in step with the foreach.
					pss1 = pss1.Replace(consonants.Substring(i, 1), "");
				}
				if (pss2.Contains(c.ToString()))
				{
					pss2 = pss2.Replace(consonants.Substring(i, 1), "");
				}

				float l2d = pss1.Length;
				float l2i = pss2.Length;
				float l1d = l1 - l2d;
				float l1i = l2 - l2i;

				float ck = Math.Abs(l1i - l1d);
				ti = ti + (ck / l);

				// Once the running sum passes pEdge, the partial sum is returned at once, scaled
				// by 100 like the final result but without the tail and length terms.
				if (ti > pEdge)
				{
					return ti * 100;
				}

				i = i + 1;
			}

			// Whatever the listed consonants leave behind (vowels, other letters, digits, spaces)
			// adds its count difference over s1's length.
			float ltails = pss1.Length;
			float ltail2 = pss2.Length;
			ti = ti + Math.Abs(ltails - ltail2) / l;

			// add the length difference
			ti = ti + ld;

			// For example, "cat" against "cart" with pEdge 1: at 'r' the gap is 1/3, at 't' it is
			// 0, the tails "ca" and "ca" add 0, and ld adds 1/3, so the result is about 66.7.
			return ti * 100;
		}

        /// <summary>
        /// Every character the platform rejects in file names, and then every space, becomes '_',
        /// so the length is unchanged. For example, "a/b c" becomes "a_b_c".
        /// </summary>
        public static string ExtractFilenameFromStr(string pStr)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                pStr = pStr.Replace(c, '_');
            }
            pStr = pStr.Replace(' ', '_');

            return pStr;
        }

        public static string ExtractWordStr(string pStr, int pMaxWordCount, int pMaxLength, string pEtcStr = "...")
        {
            string pss = pStr.Trim();

            // The length test uses the trimmed text, but the untrimmed input is what gets
            // returned.
            if (pss.Length < pMaxLength)
            {
                return pStr;
            }

            var words = pss.Split(' ');

            if (words != null)
            {
                string sss = "";
                foreach (var word in words)
                {
                    // Each word is kept with a trailing space while the running length plus the
                    // word plus one stays under pMaxLength. For example, with pMaxLength 10,
                    // "hello big world" keeps "hello " (6), then "big" gives 6 + 3 + 1 = 10, which
                    // is not under 10, so the result is "hello ...".
                    if (sss.Length + word.Length + 1 < pMaxLength)
                    {
                        sss = sss + word + " ";
                    }
                    else
                    {
                        // pEtcStr is appended after the kept words, so the result can exceed
                        // pMaxLength by up to pEtcStr's length.
                        return (sss + pEtcStr);
                    }
                }
            }

            // This cut keeps pMaxLength minus pEtcStr's length characters of the input, so the
            // total is exactly pMaxLength.
            return pStr.Substring(0, pMaxLength - pEtcStr.Length) + pEtcStr;
        }

		public static string ToMaxString(string pString, int pMaxLength)
		{
			// The result is pMaxLength - 2 characters plus "..", exactly pMaxLength long. A
			// pMaxLength of 0 or less disables the cut, and 1 gives Substring a negative length,
			// which throws ArgumentOutOfRangeException.
			if (pString.Length > pMaxLength && pMaxLength > 0)
			{
				return (pString.Substring(0, pMaxLength - 2) + "..");
			}

			return pString;
		}

		/// <summary>
		/// The seed is the current millisecond, 0 to 999, so there are at most 1000 starting
		/// sequences. The instance is shared by every RandomNumber call.
		/// </summary>
		private static Random mRandomizer = new Random(DateTime.Now.Millisecond);
		/// <summary>
		/// Generate a random number
		/// </summary>
		/// <param name='pMinimum'>
		/// P minimum.
		/// </param>
		/// <param name='pMaximum'>
		/// P maximum.
		/// </param>
		public static int RandomNumber(int pMinimum, int pMaximum)
		{
			if (mRandomizer == null)
			{
				mRandomizer = new Random(DateTime.Now.Millisecond);
			}
			// Random.Next treats pMaximum as exclusive, so (1, 7) yields 1 to 6. A pMinimum above
			// pMaximum throws.
			return mRandomizer.Next(pMinimum, pMaximum);
		}
		/// <summary>
		/// Gets the a random string.
		/// </summary>
		/// <returns>
		/// The random string.
		/// </returns>
		/// <param name='pSize'>
		/// P size.
		/// </param>
		/// <param name='pLowerCase'>
		/// P lower case.
		/// </param>
		public static string GetRandomString(int pSize, bool pLowerCase)
		{
			StringBuilder builder = new StringBuilder();
			// Each call creates its own time-seeded Random, separate from mRandomizer.
			Random random = new Random();
			char ch;
			for (int i = 0; i < pSize; i++)
			{
				// 26 * NextDouble() lies in [0, 26); floored and offset by 65 it gives codes 65 to
				// 90, the letters 'A' to 'Z'. For example, 0.5 gives 13 + 65 = 78, which is 'N'.
				ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
				builder.Append(ch);
			}
			if (pLowerCase)
			{
				return builder.ToString().ToLower();
			}
			return builder.ToString();
		}

		public static string MakeSecureString(string pContentStr)
		{
			// Only non-empty strings containing a quote or a backtick go through the replacements.
			// Null, empty and all other strings are returned as given.
			if ((!String.IsNullOrEmpty(pContentStr)) && pContentStr.IndexOfAny("\'`".ToCharArray()) != -1)
				return pContentStr.Replace("\'", "\'").Replace("\'", "\'");

			return pContentStr;
		}

        // Enhance the hex string just a bit, just in case decryption is not working.
        public static string CompressHexString(string pString)
        {
            string sss = pString;
            for(int i = 0; i < mDecodeStrs.Length; ++i)
            {
                // Each index is formatted as two lowercase hex digits, and every occurrence of
                // that pair anywhere in the running text is replaced, working upward from i = 0.
                // Matches are not aligned to four-digit groups, and earlier replacements change
                // what later pairs can match.
                sss = sss.Replace((Convert.ToString(i, 16)).PadLeft(2, '0'), mDecodeStrs.Substring(i, 1));
            }
            return sss;
        }

        public static string DecompressHexString(string pString)
        {
            string sss = pString;
            for (int i = 0; i < mDecodeStrs.Length; ++i)
            {
                string hexEquivalent = (Convert.ToString(i, 16)).PadLeft(2, '0');
                string decodedChar = mDecodeStrs.Substring(i, 1);

                // Substitution runs in the same index order: each occurrence of the alphabet
                // character at i becomes i's two hex digits, and other characters stay as they
                // are.
                sss = sss.Replace(decodedChar, hexEquivalent);
            }

            return sss;
        }

        public static string ToHexString(string pString)
		{
			string vHex = "";
			char[] strBuff = pString.ToCharArray();
			for (int i = 0; i < strBuff.Length; ++i)
			{
				UInt32 xorBitOneMaskTop = 0x0FFF;
				UInt32 xorBitTwoMaskTop = 0xFFFFF000;

				// & 0xFFFF bounds the value to 16 bits, so after masking the hex form never needs
				// more than four digits.
				int int16val = Convert.ToInt32(strBuff[i]) & 0xFFFF;

				//xor the lower 12 bits of the 16 bit value first.
				int16val = ((int16val & (int)xorBitOneMaskTop) ^ ENC_XORBITS[(i % ENC_XORBITCOUNT)]) & (int)xorBitOneMaskTop | (int16val & (int)xorBitTwoMaskTop);

				// Each UTF-16 code unit becomes four hex digits: its low 12 bits are XORed with
				// the key entry for its position and its top four bits are kept. For example,
				// 0x0041 with a key entry of 0x003 gives "0042".
				vHex += ((Convert.ToString(int16val, 16)).PadLeft(4, '0'));
			}
			return vHex;
		}

        /// <summary>
        /// Each int is written in lowercase hex padded to at least four digits, with no key
        /// applied. A value above 0xFFFF or a negative value prints longer (-1 gives "ffffffff"),
        /// so groups are not fixed-width.
        /// </summary>
        public static string ToHexString(int[] pBuffer)
        {
            string vHex = "";
            if (pBuffer == null || pBuffer.Length == 0)
            {
                return "";
            }

            for (int i = 0; i < pBuffer.Length; ++i)
            {
                vHex += ((Convert.ToString(pBuffer[i], 16)).PadLeft(4, '0'));
            }
            return vHex;
        }

		public static string FromHexString(string pString)
		{
			string vStr = "";
			// The input is read in four-digit groups, and a trailing group shorter than four
			// characters is ignored. Group n uses key entry n modulo ENC_XORBITCOUNT, the same
			// index ToHexString used, so XORing the same 12 bits again restores the code unit.
			for (int idx = 0; idx <= (pString.Length - 4); idx += 4)
			{
                UInt32 xorBitOneMaskTop = 0x0FFF;
                UInt32 xorBitTwoMaskTop = 0xFFFFF000;

                // A group that is not valid hex parses as ExtractIntParam's default of 0 before
                // unmasking.
                var intVal = ExtractIntParam(pString.Substring(idx, 4), 0, 16) & 0xFFFF;

                //reverse (inverse operation of encoding above)
                intVal = ((intVal & (int)xorBitOneMaskTop) ^ ENC_XORBITS[(idx / 4) % ENC_XORBITCOUNT]) & (int)xorBitOneMaskTop | (intVal & (int)xorBitTwoMaskTop);
				var strVal = Convert.ToChar(intVal);
                vStr += strVal;
			}
			return vStr;
		}

		/// <summary>
		/// A null plainText makes GetBytes throw; the exception is reported and "" is returned.
		/// </summary>
		public static string Base64Encode(string plainText)
		{
			string encoded = "";
			try
			{
				var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
				encoded = System.Convert.ToBase64String(plainTextBytes);
			}
			catch (System.Exception e)
			{
				RxInsights.Report(e);
				return "";
			}
			return encoded;
		}

		/// <summary>
		/// On input that is not valid Base64, the user is alerted and the input itself is returned
		/// unchanged.
		/// </summary>
		public static string Base64Decode(string base64EncodedData)
		{
			string sss = "";
			try
			{
                byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
                sss = Encoding.UTF8.GetString(base64EncodedBytes);
            }
			catch (System.Exception e)
			{
				DialogService.Alert("Base64Decode", "failed:" + e + ":" + base64EncodedData);
				return base64EncodedData;
			}
			return sss;
		}

		/// <summary>
		/// Each input character yields four hex digits, and Base64 turns those four UTF-8 bytes
		/// into eight characters.
		/// </summary>
		public static string EncryptString(string aString)
		{
			return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ToHexString(aString)));
		}

		/// <summary>
		/// If any step throws, for example on malformed Base64, the exception is written to the
		/// console and the input is returned unchanged.
		/// </summary>
		public static string DecryptString(string aString)
		{
			try
			{
				var vBytes = System.Convert.FromBase64String(aString);
				return RxConversion.FromHexString(RxConversion.DecompressHexString(System.Text.Encoding.UTF8.GetString(vBytes, 0, vBytes.Length)));
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine("DecryptString Exception:" + e + ",{" + aString + "}");
			}
			return aString;
		}

		public static string AddToStringList(string pStringListStr, string pItemStr)
		{
			return AddToStringList(pStringListStr, pItemStr, ",");
		}

		/// <summary>
		/// The separator goes only between items: ("", "a") gives "a", and ("a", "b") gives "a,b"
		/// with the default comma. A null list throws on Length.
		/// </summary>
		public static string AddToStringList(string pStringListStr, string pItemStr, string pSeperatorStr)
		{
			if (pStringListStr.Length == 0)
			{
				return pItemStr;
			}
			return (pStringListStr + pSeperatorStr + pItemStr);
		}

		public static string ListToString(List<string> pList)
		{
			return ListToString(pList, ",");
		}

		public static string ListToString(List<int> pList)
		{
			return ListToString(pList, ",");
		}

		/// <summary>
		/// The separator is added only once strList is non-empty, so leading empty items vanish:
		/// ["", "a", "b"] gives "a,b" rather than ",a,b".
		/// </summary>
		public static string ListToString(List<string> pList, string pSeperator)
		{
			if (pList == null)
			{
				return string.Empty;
			}
			string strList = string.Empty;
			foreach (string srt in pList)
			{
				if (strList.Length > 0)
				{
					strList += pSeperator + srt;
				}
				else
				{
					strList = srt;
				}
			}

			return strList;
		}

		/// <summary>
		/// A printed int is never empty, so the separator appears between every pair: [1, 2] gives
		/// "1,2".
		/// </summary>
		public static string ListToString(List<int> pList, string pSeperator)
		{
			if (pList == null)
			{
				return string.Empty;
			}
			string strList = string.Empty;
			foreach (int srt in pList)
			{
				if (strList.Length > 0)
				{
					strList += pSeperator + srt;
				}
				else
				{
					strList = srt.ToString();
				}
			}

			return strList;
		}

        /// <summary>
        /// Decodes aLength bytes starting at aOffset as UTF-8.
        /// </summary>
        public static string ASCIIBufferToString(byte[] aBuffer, int aOffset, int aLength)
        {
            return Encoding.UTF8.GetString(aBuffer, aOffset, aLength);
        }

        /// <summary>
        /// Unmasking happens in place, so the caller's array changes between aOffset and aOffset +
        /// aLength. The key index counts from aOffset, matching StringToSecureASCIIBuffer, which
        /// counts from the start of its own buffer.
        /// </summary>
        public static string SecureASCIIBufferToString(byte[] aBuffer, int aOffset, int aLength)
        {
            Encoding myAsciiEncoding = System.Text.Encoding.UTF8;

            int vByteCount1 = aLength;

            // Unxor loop
            for (int vByteNum1 = 0; vByteNum1 < vByteCount1; vByteNum1++)
            {
                // xor each bit
                aBuffer[vByteNum1 + aOffset] = (byte)((byte)aBuffer[vByteNum1 + aOffset] ^ XORBITS[vByteNum1 % XORBITCOUNT]);
            }
            return myAsciiEncoding.GetString(aBuffer, aOffset, aLength);
        }

		public static byte[] StringToASCIIBuffer(string aString)
		{
			return Encoding.UTF8.GetBytes(aString);
        }

        /// <summary>
        /// Byte n of the UTF-8 bytes is XORed with key entry n modulo XORBITCOUNT.
        /// SecureASCIIBufferToString reverses this when given the same bytes.
        /// </summary>
        public static byte[] StringToSecureASCIIBuffer(string aString)
        {
            var vByteBuffer = Encoding.UTF8.GetBytes(aString);

            int vByteCount1 = vByteBuffer.Length;
            int vByteNum1;

            // Unxor loop
            for (vByteNum1 = 0; vByteNum1 < vByteCount1; vByteNum1++)
            {
                // xor each bit
                vByteBuffer[vByteNum1] = (byte)((byte)vByteBuffer[vByteNum1] ^ XORBITS[vByteNum1 % XORBITCOUNT]);
            }
            return vByteBuffer;
        }

		/// <summary>
		/// Each piece splits at its first '=' only. The key is trimmed, the value kept verbatim,
		/// pieces without '=' are dropped, and a repeated key keeps its last value. For example,
		/// "a=1; b = x=y;z" gives a:"1" and b:" x=y", and skips "z". A null aString throws here.
		/// </summary>
		public static Dictionary<string, object> StringToParams(string aString, char pDelimiter)
		{
			string[] Params = aString.Split(pDelimiter);
			int idx;

			var ht = new Dictionary<string, object>();
			foreach (string Param in Params)
			{
				idx = Param.IndexOf(KeyValueDelimiter);
				if (idx >= 0)
				{
					ht[Param.Substring(0, idx).Trim()] = Param.Substring(idx + 1);
				}
			}
			return ht;
		}

		/// <summary>
		/// Unlike the overload that takes a delimiter, null or empty input gives an empty
		/// dictionary.
		/// </summary>
		public static Dictionary<string, object> StringToParams(string aString)
		{
			int idx;

			var ht = new Dictionary<string, object>();
			if (!string.IsNullOrEmpty(aString))
			{
				var Params = aString.Split(ParamDelimiter);
				foreach (string Param in Params)
				{
					idx = Param.IndexOf(KeyValueDelimiter);
					if (idx >= 0)
					{
						ht[Param.Substring(0, idx).Trim()] = Param.Substring(idx + 1);
					}
				}
			}
			return ht;
		}

		/// <summary>
		/// Parsing matches StringToParams, applied to the UTF-8 text; no unmasking is done.
		/// </summary>
		public static Dictionary<string, object> ASCIIBufferToParams(byte[] aBuffer, int aOffset, int aLength)
		{
			string[] Params = ASCIIBufferToString(aBuffer, aOffset, aLength).Split(ParamDelimiter);
			int idx;

			var ht = new Dictionary<string, object>();
			foreach (string Param in Params)
			{
				idx = Param.IndexOf(KeyValueDelimiter);
				if (idx >= 0)
				{
					ht[Param.Substring(0, idx).Trim()] = Param.Substring(idx + 1);
				}
			}
			return ht;
		}

		/// <summary>
		/// Writes "key=value;" for every entry, including the last, with null values as empty text.
		/// For example, {a:1, b:null} gives "a=1;b=;". StringToParams reads that back as a:"1" and
		/// b:"" and drops the empty trailing piece.
		/// </summary>
		public static string ParamsToString(Dictionary<string, object> aHt)
		{
			var pString = new StringBuilder();
			foreach (var key in aHt.Keys)
			{
				var value = aHt[key] == null ? "" : aHt[key].ToString();
				pString.Append(key);
				pString.Append("=");
				pString.Append(value);
				pString.Append(";");
			}
			return pString.ToString();
		}

		public static byte[] ParamsToASCIIBuffer(Dictionary<string, object> aHt)
		{
			var pString = ParamsToString(aHt);

			Encoding ascii = System.Text.Encoding.UTF8;
			// GetByteCount sizes the array first, so GetBytes fills it exactly.
			byte[] encodedBytes = new byte[ascii.GetByteCount(pString)];
			ascii.GetBytes(pString, 0, pString.Length, encodedBytes, 0);
			return encodedBytes;
		}

		public static string ExtractStringParam(Dictionary<string, object> aHT, string aParamName)
		{
			return ExtractStringParam(aHT, aParamName, string.Empty);
		}

		/// <summary>
		/// Returns aDefault for an empty name, a null dictionary, a missing key or a null value;
		/// otherwise returns the value's ToString passed through MakeSecureString.
		/// </summary>
		public static string ExtractStringParam(Dictionary<string, object> aHT, string aParamName, string aDefault)
		{
			if (string.IsNullOrEmpty(aParamName) || aHT == null)
			{
				return aDefault;
			}

			string s = aDefault;
			if (aHT.ContainsKey(aParamName) && aHT[aParamName] != null)
			{
				s = RxConversion.MakeSecureString(aHT[aParamName].ToString());
			}

			return s ?? aDefault;
		}

		public static List<string> ExtractStringListParam(Dictionary<string, object> aHT, string aParamName, char aSplitter)
		{
			List<string> strList = new List<string>();

			string strValue = "";
			if (!String.IsNullOrEmpty(aParamName) && (aHT != null))
			{
				strValue = ExtractStringParam(aHT, aParamName, string.Empty);
			}

			// An empty value gives an empty list. Otherwise Split keeps empty pieces, so "a,,b"
			// gives three items.
			if (strValue.Length > 0)
			{
				var tmpArray = strValue.Split(aSplitter);
				foreach (string s in tmpArray)
				{
					strList.Add(s);
				}
			}
			return strList;
		}

		/// <summary>
		/// Null or empty input gives an empty list instead of one empty item.
		/// </summary>
		public static List<string> ExtractStringListParam(string aStringListStr, char aSplitter)
		{
			var strList = new List<string>();
			if (!string.IsNullOrEmpty(aStringListStr))
				foreach (string s in aStringListStr.Split(aSplitter))
				{
					strList.Add(s);
				}
			return strList;
		}

		/// <summary>
		/// The splitter is added only after strValue becomes non-empty, so leading empty strings
		/// vanish.
		/// </summary>
		public static string AssembleStringFromStringList(List<string> pStringList, char aSplitter)
		{
			if (pStringList == null)
			{
				return string.Empty;
			}
			string strValue = "";
			foreach (string s in pStringList)
			{
				if (strValue.Length == 0)
				{
					strValue += s;
				}
				else
				{
					strValue += aSplitter + s;
				}
			}
			return strValue;
		}

		public static string AssembleStringFromIntList(List<int> pIntList, char aSplitter)
		{
			if (pIntList == null)
			{
				return string.Empty;
			}
			string strValue = "";
			foreach (int i in pIntList)
			{
				if (strValue.Length == 0)
				{
					strValue += i.ToString();
				}
				else
				{
					strValue += aSplitter + i.ToString();
				}
			}
			return strValue;
		}

		/// <summary>
		/// Every item becomes a plain integer, and items that fail to parse become 0: "3, x,07"
		/// gives "3,0,7".
		/// </summary>
		public static string ExtractSecureIdList(string pIntListStr)
		{
			return AssembleStringFromIntList(RxConversion.ExtractIntListParam(pIntListStr, ','), ',');
		}

		/// <summary>
		/// An empty item parses to 0, so "1,,2" gives [1, 0, 2]. A null string throws on Length.
		/// </summary>
		public static List<int> ExtractIntListParam(string aStringListStr, char aSplitter)
		{
			var intList = new List<int>();
			if (aStringListStr.Length > 0)
			{
				var tmpArray = aStringListStr.Split(aSplitter);
				foreach (string s in tmpArray)
				{
					intList.Add(RxConversion.ExtractIntParam(s, 0));
				}
			}
			return intList;
		}

		public static int ExtractIntParam(Dictionary<string, object> aHT, string aParamName)
		{
			return ExtractIntParam(aHT, aParamName, 0);
		}

        /// <summary>
        /// Bad digits, overflow or a base other than 2, 8, 10 or 16 return aDefault. In base 16,
        /// "ffff" gives 65535 and "ffffffff" gives -1, read as a two's-complement 32-bit value.
        /// </summary>
        public static int ExtractIntParam(string aValueStr, int aDefault, int pBase)
        {
            int value = aDefault;

            if (aValueStr.Length == 0)
            {
                return aDefault;
            }

            try
            {
                value = Convert.ToInt32(aValueStr, pBase);
            }
            catch (Exception)
            {
                return aDefault;
            }

            return value;
        }

        /// <summary>
        /// Convert.ToInt32 accepts surrounding whitespace, but fractions like "1.5" fail and return
        /// aDefault.
        /// </summary>
        public static int ExtractIntParam(string aValueStr, int aDefault)
        {
			int value = aDefault;

			if (aValueStr.Length == 0)
			{
				return aDefault;
			}

			try
            {
                value = Convert.ToInt32(aValueStr);
            }
            catch (Exception)
            {
                return aDefault;
            }

            return value;
        }

		public static int ExtractIntParam(Dictionary<string, object> aHT, string aParamName, int aDefault)
		{
			// should not be null
			if ((aParamName == null) || (aHT == null))
			{
				return aDefault;
			}

			// check if parameter n ame exists in the Hash Table
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}

			// The cast expects a string, as StringToParams stores. Any other type throws
			// InvalidCastException, and a null value throws when its Length is read.
			return ExtractIntParam((string)aHT[aParamName], aDefault);
		}

		public static float ExtractFloatParam(string aValueStr, float aDefault)
		{
			float value = aDefault;

			if (aValueStr.Length == 0)
			{
				return aDefault;
			}

			try
			{
				// Convert.ToSingle uses the current culture's decimal separator, so "1.5" returns
				// aDefault where the separator is ','.
				value = Convert.ToSingle(aValueStr);
			}
			catch (Exception)
			{
				return aDefault;
			}

			return value;
		}

		public static float ExtractFloatParam(Dictionary<string, object> aHT, string aParamName, float aDefault)
		{
			// should not be null
			if ((aParamName == null) || (aHT == null))
			{
				return aDefault;
			}

			// check if parameter n ame exists in the Hash Table
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}

			return ExtractFloatParam((string)aHT[aParamName], aDefault);
		}

		public static double ExtractDoubleParam(string aValueStr, double aDefault)
		{
			double value = aDefault;

			if (aValueStr.Length == 0)
			{
				return aDefault;
			}

			try
			{
				// Parsing is culture-dependent in the same way as ExtractFloatParam.
				value = Convert.ToDouble(aValueStr);
			}
			catch (Exception)
			{
				return aDefault;
			}

			return value;
		}

		public static double ExtractDoubleParam(Dictionary<string, object> aHT, string aParamName, double aDefault)
		{
			// should not be null
			if ((aParamName == null) || (aHT == null))
			{
				return aDefault;
			}

			// check if parameter n ame exists in the Hash Table
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}

			return ExtractDoubleParam((string)aHT[aParamName], aDefault);
		}

		public static DateTime ExtractDateTimeParam(byte[] pDateTimeStr)
		{
            // The whole array is decoded as UTF-8 and parsed with the "yyyy-MM-dd HH:mm:ss"
            // format; a mismatch returns NullDateTime.
            return ExtractDateTimeParam(Encoding.UTF8.GetString(pDateTimeStr, 0, pDateTimeStr.Length), "yyyy-MM-dd HH:mm:ss", RxConversion.NullDateTime);
		}

		public static DateTime ExtractDateTimeParam(byte[] pDateTimeStr, string pExpectedFormatStr)
		{
            return ExtractDateTimeParam(Encoding.UTF8.GetString(pDateTimeStr, 0, pDateTimeStr.Length), pExpectedFormatStr, RxConversion.NullDateTime);
		}

		public static DateTime ExtractDateTimeParam(string pDateTimeStr)
		{
			return ExtractDateTimeParam(pDateTimeStr, "yyyy-MM-dd HH:mm:ss", RxConversion.NullDateTime);
		}

		public static DateTime ExtractDateTimeParam(string pDateTimeStr, DateTime aDefaultDate)
		{
			return ExtractDateTimeParam(pDateTimeStr, "yyyy-MM-dd HH:mm:ss", aDefaultDate);
        }

        public static DateTime ExtractDateTimeParam(string pDateTimeStr, string pExpectedFormatStr)
        {
            return ExtractDateTimeParam(pDateTimeStr, pExpectedFormatStr, RxConversion.NullDateTime);
        }

		/// <summary>
		/// The text must match the format exactly under the invariant culture. A FormatException is
		/// logged and returns aDefaultDate, while a null string raises ArgumentNullException, which
		/// is not caught here.
		/// </summary>
		public static DateTime ExtractDateTimeParam(string pDateTimeStr, string pExpectedFormatStr, DateTime aDefaultDate)
		{
			DateTime dateTime = aDefaultDate;

			try
			{
				dateTime = DateTime.ParseExact(pDateTimeStr, pExpectedFormatStr, CultureInfo.InvariantCulture);
			}
			catch (FormatException e)
			{
				System.Console.WriteLine("Format : " + pDateTimeStr + " not recognized as " + pExpectedFormatStr + "," + RxConversion.DateTimePattern + ":" + e);
				return aDefaultDate;
			}

			return dateTime;
		}

		/// <summary>
		/// The UTF-8 bytes are hashed, and each of the 16 digest bytes becomes two lowercase hex
		/// digits, for 32 characters. "x2" already pads and lowercases, so PadLeft and ToLower
		/// leave the digits unchanged.
		/// </summary>
		public static string GetMD5String(string pStringStr)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] byteBuffer = Encoding.UTF8.GetBytes(pStringStr);
			byteBuffer = md5.ComputeHash(byteBuffer);

			StringBuilder builder = new StringBuilder();

			foreach (byte b in byteBuffer)
			{
				builder.Append(b.ToString("x2").PadLeft(2, '0').ToLower());
			}

			return builder.ToString();
		}
	}
}
