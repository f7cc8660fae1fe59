// Stand-in for EntryEngine.Serialize: a binary form of the public instance fields of an object graph
// (int, bool, TimeSpan, lists and classes), as the saves and levels of src/ need; properties are not written.
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace EntryEngine.Serialize
{
    public static class ByteWriter
    {
        public static byte[] Serialize(object value)
        {
            var stream = new MemoryStream();
            Write(new BinaryWriter(stream), value.GetType(), value);
            return stream.ToArray();
        }
        static void Write(BinaryWriter writer, Type type, object value)
        {
            // Types not matched below are written as their public instance fields, so a string
            // adds no bytes in this stub and ByteReader cannot read it back, because string has no
            // parameterless constructor; EntryEngine's own ByteWriter does write strings.
            if (type == typeof(int))
                writer.Write((int)value);
            else if (type == typeof(bool))
                writer.Write((bool)value);
            else if (type == typeof(TimeSpan))
                writer.Write(((TimeSpan)value).Ticks);
            else if (value is IList)
            {
                var list = (IList)value;
                writer.Write(list.Count);
                foreach (var item in list)
                    Write(writer, type.GetGenericArguments()[0], item);
            }
            else
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    Write(writer, field.FieldType, field.GetValue(value));
        }
    }
    public static class ByteReader
    {
        public static T Deserialize<T>(byte[] data)
        {
            return (T)Read(new BinaryReader(new MemoryStream(data)), typeof(T));
        }
        static object Read(BinaryReader reader, Type type)
        {
            if (type == typeof(int))
                return reader.ReadInt32();
            if (type == typeof(bool))
                return reader.ReadBoolean();
            if (type == typeof(TimeSpan))
                return new TimeSpan(reader.ReadInt64());
            var value = Activator.CreateInstance(type);
            if (value is IList)
            {
                var list = (IList)value;
                for (int i = reader.ReadInt32(); i > 0; i--)
                    list.Add(Read(reader, type.GetGenericArguments()[0]));
            }
            else
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(value, Read(reader, field.FieldType));
            return value;
        }
    }
}
