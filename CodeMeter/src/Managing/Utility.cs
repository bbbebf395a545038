using System;
using System.Linq;
using CodeMeter.InternalApi;

namespace CodeMeter.Managing
{
	/// <summary>
	///     This class provides miscellaneous helper methods.
	/// </summary>
	internal static class Utility
	{
		/// <summary>
		///     Gets a <see cref="CmCredential.Option" /> from an open <see cref="HCMSysEntry" /> handle.
		/// </summary>
		/// <param name="hcm">An opened <see cref="HCMSysEntry" />handle.</param>
		/// <param name="accessCtrl">
		///     [Out parameter.] The <see cref="CmCredential.Option">AccessCtrl</see> value from the open
		///     <see cref="HCMSysEntry" />handle.
		/// </param>
		/// <returns>True if the value could be found, otherwise false.</returns>
		internal static bool GetHandleAccessCtrl(HCMSysEntry hcm, out CmCredential.Option accessCtrl)
		{
			// An out parameter must be assigned on every path. On failure the caller gets 0 and
			// false.
			accessCtrl = 0;
			var credInfo = (CmCredential) InternalApiClass.GetInfo(hcm, CmGetInfoOption.Credential);
			if (credInfo != null)
			{
				accessCtrl = credInfo.AccessCtrl;
				return true;
			}
			return false;
		}

		/// <summary>
		///     Gets serial number and box mask from an open <see cref="HCMSysEntry" /> handle.
		/// </summary>
		/// <param name="hcm">An opened <see cref="HCMSysEntry" />handle.</param>
		/// <param name="boxMask">[Out Parameter.] The box mask of the provided handle.</param>
		/// <param name="serialNumber">[Out Parameter.] The serial number of the provided handle.</param>
		/// <returns>True if the handle was valid and both values could be retrieved, otherwise false.</returns>
		internal static bool GetSerialNumberForHandle(HCMSysEntry hcm, out ushort boxMask, out uint serialNumber)
		{
			// Initialize outputs
			boxMask = 0;
			serialNumber = 0;
			// get the information from the context
			var boxInfo = (CmBoxInfo) InternalApiClass.GetInfo(hcm, CmGetInfoOption.BoxInfo);
			if (boxInfo != null)
			{
				boxMask = boxInfo.BoxMask;
				serialNumber = boxInfo.SerialNumber;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Null or empty input gives an empty array. The element size comes from the first element
		/// only, so all elements must share it, and each Get() must return at least that many bytes
		/// or Array.Copy throws.
		/// </summary>
		internal static byte[] ArrayToByteArray<T>(T[] input)
			where T : ICmGetSet
		{
			if ((input == null) || (input.Length == 0))
			{
				return new byte[0];
			}

			var elementSize = input[0].GetSize();
			var outArr = new byte[(input.Length*elementSize)];
			for (var i = 0; i < input.Length; i++)
			{
				Array.Copy(input[i].Get(), 0, outArr, i*elementSize, elementSize);
			}
			return outArr;
		}

		/// <summary>
		///     Converts a byte array in a type T[] array via a specific interface.
		/// </summary>
		internal static T[] ByteArrayToArray<T>(byte[] input)
			where T : ICmGetSet, new()
		{
			if ((input == null) || (input.Length == 0))
			{
				// Trailing bytes that do not fill a whole element are ignored. For example, 70
				// bytes with a 32-byte element give 2 elements. Input shorter than one element
				// gives a count of 0 and so an empty array.
				return new T[0];
			}
			var elementSize = Serializer.SizeOf(typeof (T));
			var numElements = (input.Length/elementSize);
			return ByteArrayToArray<T>(input, numElements);
		}

		/// <summary>
		///     Converts a byte array in a type T[] array via a specific interface.
		/// </summary>
		internal static T[] ByteArrayToArray<T>(byte[] input, int numberOfElements)
			where T : ICmGetSet, new()
		{
			if ((input == null) || (input.Length == 0) || (numberOfElements == 0))
			{
				// If numberOfElements exceeds what the input holds, the extra slots stay default.
				return new T[0];
			}

			var result = new T[numberOfElements];
			ByteArrayToArray(input, result);
			return result;
		}

		/// <summary>
		///     Converts a byte array (in-parameter) in a type T[] array via a specific interface (out-parameter).
		/// </summary>
		internal static void ByteArrayToArray<T>(byte[] input, T[] output)
			where T : ICmGetSet, new()
		{
			if ((input == null) || (input.Length == 0) || (output == null) || (output.Length == 0))
			{
				return;
			}

			var elementSize = Serializer.SizeOf(typeof (T));
			var numElements = Math.Min((input.Length/elementSize), (output.Length));
			for (var i = 0; i < numElements; i++)
			{
				output[i] = new T();
				output[i].Set(input.Skip(i*elementSize).Take(elementSize).ToArray());
			}
		}
	}
}
