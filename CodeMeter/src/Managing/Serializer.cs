using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace CodeMeter.Managing
{
    /// <summary>
    /// This class allows to serialize and deserialize instances of classes to/from byte arrays.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// Size of Int32 in number of unmanaged bytes.
        /// </summary>
        public static readonly int Int32Size = Marshal.SizeOf(typeof (int));

        /// <summary>
        /// Size of UInt32 in number of unmanaged bytes.
        /// </summary>
        public static readonly int UInt32Size = Marshal.SizeOf(typeof (uint));

        /// <summary>
        /// Size of Int16 in number of unmanaged bytes.
        /// </summary>
        public static readonly int Int16Size = Marshal.SizeOf(typeof (short));

        /// <summary>
        /// Size of UInt16 in number of unmanaged bytes.
        /// </summary>
        public static readonly int UInt16Size = Marshal.SizeOf(typeof (ushort));

        /// <summary>
        /// Size of Byte in number of unmanaged bytes.
        /// </summary>
        public static readonly int ByteSize = 1;

        /// <summary>
        /// Size of Int64 in number of unmanaged bytes.
        /// </summary>
        public static readonly int Int64Size = Marshal.SizeOf(typeof (long));

        /// <summary>
        /// Size of UInt64 in number of unmanaged bytes.
        /// </summary>
        public static readonly int UInt64Size = Marshal.SizeOf(typeof (ulong));

        /// <summary>
        /// Size of Bool in number of unmanaged bytes.
        /// </summary>
        public static readonly int BoolSize = Marshal.SizeOf(typeof (bool));

        /// <summary>
        /// Size of Decimal in number of unmanaged bytes.
        /// </summary>
        public static readonly int DecimalSize = Marshal.SizeOf(typeof (decimal));

        /// <summary>
        /// Size of Double in number of unmanaged bytes.
        /// </summary>
        public static readonly int DoubleSize = Marshal.SizeOf(typeof (double));

        /// <summary>
        /// Size of Single in number of unmanaged bytes.
        /// </summary>
        public static readonly int SingleSize = Marshal.SizeOf(typeof (float));

        /// <summary>
        /// Cached so the interface checks in FromByteArray and SizeOf all compare against one Type
        /// instance.
        /// </summary>
        private static readonly Type s_ICmGetSet = typeof (ICmGetSet);

        /// <summary>
        /// Serializes the specified object to a <see cref="byte"/>[]
        /// </summary>
        /// <param name="obj">The source object.</param>
        public static byte[] ToByteArray(object obj)
        {
            // A null object serializes to an empty array, matching SizeOf, which counts null as
            // zero bytes.
            if (obj == null)
            {
                return new byte[0];
            }

            // A byte array is returned as the same instance, so later changes to the result show
            // in the caller's array.
            if (obj is byte[])
            {
                return (byte[]) obj;
            }
            // ICmGetSet types produce their own bytes and never pass through the marshaller.
            var managedObject = obj as ICmGetSet;
            if (managedObject != null)
            {
                return managedObject.Get();
            }

            // For an enum this is the size of its underlying type, so an enum over short gives 2
            // bytes.
            var size = SizeOf(obj);
            var byteArray = new byte[size];
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                // An enum is written as its underlying integral value. Unboxing has to name that
                // exact type, hence one case per type name.
                if (obj.GetType().IsEnum)
                {
                    switch (Enum.GetUnderlyingType(obj.GetType()).Name)
                    {
                        case "Byte":
                            Marshal.StructureToPtr((byte) obj, ptr, false);
                            break;
                        case "SByte":
                            Marshal.StructureToPtr((sbyte) obj, ptr, false);
                            break;
                        case "Int16":
                            Marshal.StructureToPtr((short) obj, ptr, false);
                            break;
                        case "UInt16":
                            Marshal.StructureToPtr((ushort) obj, ptr, false);
                            break;
                        case "Int32":
                            Marshal.StructureToPtr((int) obj, ptr, false);
                            break;
                        case "UInt32":
                            Marshal.StructureToPtr((uint) obj, ptr, false);
                            break;
                        case "Int64":
                            Marshal.StructureToPtr((long) obj, ptr, false);
                            break;
                        case "UInt64":
                            Marshal.StructureToPtr((ulong) obj, ptr, false);
                            break;
                        // Any other underlying type is written as the unsigned type of the same
                        // width.
                        default:
                            switch (size)
                            {
                                case 1:
                                    Marshal.StructureToPtr((byte) obj, ptr, false);
                                    break;
                                case 2:
                                    Marshal.StructureToPtr((ushort) obj, ptr, false);
                                    break;
                                case 4:
                                    Marshal.StructureToPtr((uint) obj, ptr, false);
                                    break;
                                case 8:
                                    Marshal.StructureToPtr((ulong) obj, ptr, false);
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    // Other values are laid out by the marshaller. False is passed because the
                    // fresh buffer holds no earlier structure to release.
                    Marshal.StructureToPtr(obj, ptr, false);
                }
                // Copied out before the finally frees the unmanaged buffer.
                Marshal.Copy(ptr, byteArray, 0, size);
            }
            finally
            {
                // Freed on every path, including when marshalling throws.
                Marshal.FreeHGlobal(ptr);
            }
            return byteArray;
        }


        /// <summary>
        /// Fills the content of an array out of a raw byte array
        /// </summary>
        /// <param name="arr">The target array</param>
        /// <param name="byteArray">The source raw byte array</param>
        /// <param name="index">The index within the byte array.</param>
        public static bool FromByteArray(Array arr, byte[] byteArray, int index)
        {
            // False for a null or empty target and for arrays of reference types. Otherwise
            // byteArray must hold the target's full byte length after index.
            if (arr == null || arr.Length == 0)
            {
                return false;
            }

            if (!arr.GetType().GetElementType().IsValueType)
            {
                return false;
            }

            // Copies exactly the target's byte length, so an int[3] takes 12 bytes starting at
            // index.
            Buffer.BlockCopy(byteArray, index, arr, 0, Buffer.ByteLength(arr));
            return true;
        }


        /// <summary>
        /// Returns a deserialized object of specific type from an unmanaged byte array.
        /// </summary>
        /// <param name="type">Type of object.</param>
        /// <param name="byteArray">Unmanaged byte array.</param>
        public static object FromByteArray(Type type, byte[] byteArray)
        {
            // Reads from the first byte of the array.
            return FromByteArray(type, byteArray, 0);
        }


        /// <summary>
        /// Returns a deserialized object of specific type from an starting index within an unmanaged byte array.
        /// </summary>
        /// <param name="type">Type of object.</param>
        /// <param name="byteArray">Unmanaged byte array.</param>
        /// <param name="index">Index of the first byte this method will convert.</param>
        public static object FromByteArray(Type type, byte[] byteArray, int index)
        {
            if (type == null || byteArray == null)
            {
                return null;
            }

            // ICmGetSet types are built with their parameterless constructor and given every byte
            // from index to the end, not only their own size.
            if (type.GetInterfaces().Contains(s_ICmGetSet))
            {
                var obj = Activator.CreateInstance(type);
                // For example, a 10-byte array read from index 4 hands over 6 bytes.
                var byteArr = new byte[byteArray.Length - index];
                Array.Copy(byteArray, index, byteArr, 0, byteArr.Length);
                ((ICmGetSet) obj).Set(byteArr);
                return obj;
            }

            // Returns null rather than throwing when fewer than size bytes remain after index.
            var size = SizeOf(type);
            if (size > byteArray.Length - index)
            {
                return null;
            }

            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(byteArray, index, ptr, size);
                // PtrToStructure returns a new boxed instance of type.
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Fills an existing object from the start of byteArray. Returns false when the array is
        /// null, shorter than the object's size, or reading throws. The marshalling path needs a
        /// reference type with a layout; for a boxed struct the call throws and false is returned.
        /// </summary>
        public static bool FromByteArray(byte[] byteArray, object obj)
        {
            var size = SizeOf(obj);
            if (byteArray == null || byteArray.Length < size)
            {
                return false;
            }
            try
            {
                var managedObject = obj as ICmGetSet;
                if (managedObject != null)
                {
                    // The whole array is passed on, including any bytes past the object's size.
                    managedObject.Set(byteArray);
                    return true;
                }

                var ptr = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.Copy(byteArray, 0, ptr, size);
                    Marshal.PtrToStructure(ptr, obj);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
            catch
            {
                // Failures from the ICmGetSet setter and from the marshaller both become false.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Size of an object in unmanaged bytes.
        /// </summary>
        /// <param name="obj">The object, whose size is requested in unmanaged memory.</param>
        public static int SizeOf(object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            var managedObject = obj as ICmGetSet;
            // ICmGetSet objects report their own size; all other objects are measured by their
            // type.
            return managedObject?.GetSize() ?? SizeOf(obj.GetType());
        }


        /// <summary>
        /// Size of a type in unmanaged bytes.
        /// </summary>
        /// <param name="type">The type, whose size is requested in unmanaged memory.</param>
        public static int SizeOf(Type type)
        {
            // A throwaway instance is built just to ask its size, so these types need a public
            // parameterless constructor.
            if (type.GetInterfaces().Contains(s_ICmGetSet))
            {
                return ((ICmGetSet) Activator.CreateInstance(type)).GetSize();
            }
            // Enums are measured by their underlying type, so an enum over long gives 8.
            return type.IsEnum ? Marshal.SizeOf(Enum.GetUnderlyingType(type)) : Marshal.SizeOf(type);
        }


        /// <summary>
        /// Translates an array of 16-bit unsigned integer types into a byte array.
        /// </summary>
        public static byte[] UInt16ToByte(ushort[] input)
        {
            // Bytes come out in machine byte order; 3 values become 6 bytes.
            var output = new byte[Buffer.ByteLength(input)];
            Buffer.BlockCopy(input, 0, output, 0, Buffer.ByteLength(input));
            return output;
        }


        /// <summary>
        /// Translates a byte array into an array of char types.
        /// </summary>
        public static char[] ByteToChar(byte[] input)
        {
            // A trailing odd byte is dropped, so 5 bytes give 2 chars.
            var output = new char[input.Length / 2];
            for (var i = 0; i < output.Length; i++)
            {
                output[i] = BitConverter.ToChar(input, 2 * i);
            }
            return output;
        }


        /// <summary>
        /// Converts elements of byte array into array of unsigned 16-bit integer types.
        /// </summary>
        /// <param name="input">Byte array as source.</param>
        /// <param name="startCopy">Startindex for the copy in the byte[].</param>
        /// <param name="bytesCopySize">Size of the array which will be copied. Only even numbers are allowed.</param>
        /// <returns>Returns the byte array with the specified elements as array of unsigned 16-bit integer types.</returns>
        public static ushort[] ByteArrToUInt16Arr(byte[] input, int startCopy, int bytesCopySize)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input.Length - startCopy < bytesCopySize)
            {
                throw new IndexOutOfRangeException("startCopy + bytesCopySize Parameter exceeds input size");
            }
            // With an odd size the output holds one byte less than is copied, and the block copy
            // throws. This is why only even sizes are allowed.
            var outputArray = new ushort[bytesCopySize / 2];
            Buffer.BlockCopy(input, startCopy, outputArray, 0, bytesCopySize);
            return outputArray;
        }


        #region byte-copy-methods

        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(byte source, byte[] target, ref int adr)
        {
            // A single byte goes through the array overload as a one-element array.
            return CopyToByteArray(new[] {source}, target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(ushort source, byte[] target, ref int adr)
        {
            // BitConverter yields the machine's byte order, as in the overloads below.
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(short source, byte[] target, ref int adr)
        {
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(uint source, byte[] target, ref int adr)
        {
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(int source, byte[] target, ref int adr)
        {
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(ulong source, byte[] target, ref int adr)
        {
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Converts an integer into a byte[] and copys it.
        /// </summary>
        public static bool CopyToByteArray(long source, byte[] target, ref int adr)
        {
            return CopyToByteArray(BitConverter.GetBytes(source), target, ref adr);
        }


        /// <summary>
        /// Copys a source byte[] into a target byte[].
        /// </summary>
        private static bool CopyToByteArray(byte[] source, byte[] target, ref int adr)
        {
            // On success adr moves past the written bytes. On failure adr stays put and false is
            // returned, so callers can chain writes and stop at the first false.
            try
            {
                Array.Copy(source, 0, target, adr, source.Length);
                adr = adr + source.Length;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Copys an array into a target byte[].
        /// </summary>
        public static bool CopyToByteArray(Array source, byte[] target, ref int adr)
        {
            if (source is ICmGetSet[])
            {
                // Elements are written back to back, each taking GetSize() bytes of its Get()
                // output.
                foreach (var managedElement in (ICmGetSet[]) source)
                {
                    Array.Copy(managedElement.Get(), 0, target, adr, managedElement.GetSize());
                    adr = adr + managedElement.GetSize();
                }
                return true;
            }

            try
            {
                // Byte count for the block copy: an int[3] copies 12 bytes. Element types not
                // listed count as one byte each.
                var typeSize = 1;
                if (source is short[] || source is ushort[] || source is char[])
                {
                    typeSize = 2;
                }
                else if (source is int[] || source is uint[] || source is float[])
                {
                    typeSize = 4;
                }
                else if (source is long[] || source is ulong[] || source is double[])
                {
                    typeSize = 8;
                }
                Buffer.BlockCopy(source, 0, target, adr, source.Length*typeSize);
                adr = adr + source.Length*typeSize;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Copys a string into a target byte array with an optional parameter to determine a maximum length.
        /// </summary>
        public static bool CopyToByteArray(string source, byte[] target, ref int adr, int maxLength)
        {
            try
            {
                // Non-ASCII characters become '?'. At most maxLength bytes are written, with no
                // terminator or padding. A null source returns false.
                var sourceArray = Encoding.ASCII.GetBytes(source);
                var bytesToCopy = Math.Min(sourceArray.Length, maxLength);
                Array.Copy(sourceArray, 0, target, adr, bytesToCopy);
                adr = adr + bytesToCopy;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
