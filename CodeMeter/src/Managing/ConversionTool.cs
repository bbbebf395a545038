/*
 * Converts strings to and from encoded byte arrays, with optional byte limits and zero padding.
 * The terminator is as wide as one code unit of the encoding.
 */
using System;
using System.Text;

namespace CodeMeter.Managing
{
	internal static class ConversionTool
	{
		private static int GetZeroTerminationLength( Encoding encoding )
		{
			// "A" encodes to 1 byte in ASCII or UTF-8 and to 2 bytes in UTF-16, which gives the
			// width of the NUL terminator.
			return encoding.GetByteCount( "A" );
		}

		private static string CutStringToMaxLength( string inData, int maxLength, Encoding encoding )
		{
			if (inData == null)
			{
				return "";
			}
			var result = inData.Substring( 0, Math.Min( inData.Length, maxLength ) );
			// The string is first cut by character count, then its last character is dropped until
			// the encoded bytes fit. Example: UTF-16, maxLength 6, "abcdef" becomes "abc".
			while ( encoding.GetBytes( result ).Length > maxLength )
			{
				result = result.Substring( 0, result.Length - 1 );
			}
			return result;
		}

		internal static byte[] GetBytesFromEncodedString( string inData, int? maxCount, Encoding encoding, bool fillToMaxCount )
		{
			string dataString = maxCount == null
				                    ? inData ?? ""
				                    : CutStringToMaxLength( inData, maxCount.Value, encoding );
			byte[] result = encoding.GetBytes( dataString );
			if ( fillToMaxCount && maxCount != null )
			{
				Array.Resize( ref result, maxCount.Value );
			}
			return result;
		}

		internal static byte[] GetZeroTerminatedBytesFromEncodedString( string inData, int? maxCount, Encoding encoding, bool fillToMaxCount )
		{
			int terminationLength = GetZeroTerminationLength( encoding );
			string dataString = maxCount == null
				                    ? inData ?? ""
				                    : CutStringToMaxLength( inData, maxCount.Value - terminationLength, encoding );
			byte[] result = encoding.GetBytes( dataString );
			Array.Resize( ref result, result.Length + terminationLength );
			if ( fillToMaxCount && maxCount != null )
			{
				Array.Resize( ref result, maxCount.Value );
			}
			return result;
		}

		internal static string GetEncodedStringFromZeroTerminationStrippedBytes( byte[] inData, int index, int count, Encoding encoding )
		{
			// new char[1] holds a single '\0', so Trim removes leading and trailing NUL characters
			// only.
			return encoding.GetString( inData, index, count ).Trim( new char[1] );
		}
	}
}
