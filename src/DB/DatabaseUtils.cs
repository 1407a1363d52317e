using System;
using System.Reflection;

namespace DB
{
    public static class DatabaseUtils
    {
        /// <summary>
        /// Rough memory use of count rows of a type: per row an object header and its fields, with
        /// a reference counted at pointer size (what it points to is not counted).
        /// </summary>
        public static long GetMemorySize(Type type, int count)
        {
            long size = 2 * IntPtr.Size;
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < fields.Length; i++)
            {
                Type fieldType = fields[i].FieldType;
                if (!fieldType.IsValueType)
                    size += IntPtr.Size;
                else if (fieldType.IsPrimitive)
                    size += System.Runtime.InteropServices.Marshal.SizeOf(fieldType == typeof(bool) ? typeof(byte) : fieldType == typeof(char) ? typeof(short) : fieldType);
                else
                    size += GetMemorySize(fieldType, 1) - 2 * IntPtr.Size;
            }
            return size * count;
        }
    }
}
