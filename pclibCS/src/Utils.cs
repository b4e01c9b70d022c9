/*
 * Copies arrays of native structures into managed objects and casts values to types known only at
 * run time, using reflection to bind generic helpers to a runtime Type.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using GenTableBase = pclibCS.Generated.GeneratedTables.GenTableBase;

namespace pclibCS
{
    public static class Utils
    {
        static readonly MethodInfo structArrayMethod = typeof (Utils).GetMethod("StructArrayOfGenTableBaseFromIntPtr", new[]{typeof(IntPtr), typeof(uint)});
        static readonly MethodInfo dynamicCastMethod = typeof(Utils).GetMethod("DynamicCast", new[] { typeof(object) });

        /// <summary>
        /// Walks a contiguous native array, filling a new T for each element and advancing by
        /// Marshal.SizeOf of that element; 3 elements of 12 bytes are read at offsets 0, 12 and 24.
        /// T must be a formatted class, because this PtrToStructure overload fills an existing
        /// object.
        /// </summary>
        public static T[] StructArrayFromIntPtr<T>(IntPtr outArray, uint size) where T : new()
        {
            T[] outStruct = new T[size];

            IntPtr curData = outArray;
            for (int i = 0; i < size; i++)
            {
                outStruct[i] = new T();
                Marshal.PtrToStructure(curData, outStruct[i]);
                int structSize = Marshal.SizeOf(outStruct[i]);
                curData = curData + structSize;
            }

            return outStruct;
        }

        public static GenTableBase[] StructArrayOfGenTableBaseFromIntPtr<T>(IntPtr outArray, uint size) where T : GenTableBase, new()
        {
            GenTableBase[] outStruct = new GenTableBase[size];

            IntPtr curData = outArray;
            for (int i = 0; i < size; i++)
            {
                outStruct[i] = new T();
                Marshal.PtrToStructure(curData, outStruct[i]);
                int structSize = Marshal.SizeOf(outStruct[i]);
                curData = curData + structSize;
            }

            return outStruct;
        }

        public static object StructArrayFromIntPtr(IntPtr outArray, uint size, Type type)
        {
            // Binds the GenTableBase variant, not the generic StructArrayFromIntPtr, so type must
            // derive from GenTableBase and the result is a GenTableBase[].
            return structArrayMethod.MakeGenericMethod(new []{type}).Invoke(null, new object[]{outArray, size});
        }

        public static dynamic DynamicCast<T>(object obj)
        {
            return ((T) obj);
        }

        public static dynamic DynamicCast(this Object obj, Type type)
        {
            // A failed cast surfaces as a TargetInvocationException wrapping the
            // InvalidCastException, because the call goes through reflection.
            return dynamicCastMethod.MakeGenericMethod(new[] { type }).Invoke(null, new object[] { obj });
        }
    }
}
