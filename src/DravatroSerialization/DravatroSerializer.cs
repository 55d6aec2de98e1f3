using System;
using System.IO;

namespace DravatroSerialization
{
	/// <summary>
	/// Reads and writes one value of T in a save stream (string, int, bool, float).
	/// </summary>
	public static class DravatroSerializer<T>
	{
		/// <summary>
		/// A block cut short throws EndOfStreamException (SaveGameManager then resets that block).
		/// </summary>
		public static void Read(BinaryReader i_Reader, ref T io_Value)
		{
			object value;
			if (typeof(T) == typeof(string))
				value = i_Reader.ReadString();
			else if (typeof(T) == typeof(int))
				value = i_Reader.ReadInt32();
			else if (typeof(T) == typeof(bool))
				value = i_Reader.ReadBoolean();
			else if (typeof(T) == typeof(float))
				value = i_Reader.ReadSingle();
			else
				throw new NotSupportedException("DravatroSerializer: " + typeof(T).Name);
			io_Value = (T)value;
		}

		/// <summary>
		/// A null string is written as an empty one.
		/// </summary>
		public static void Write(BinaryWriter i_Writer, T i_Value)
		{
			object value = i_Value;
			if (typeof(T) == typeof(string))
				i_Writer.Write((string)value ?? string.Empty);
			else if (typeof(T) == typeof(int))
				i_Writer.Write((int)value);
			else if (typeof(T) == typeof(bool))
				i_Writer.Write((bool)value);
			else if (typeof(T) == typeof(float))
				i_Writer.Write((float)value);
			else
				throw new NotSupportedException("DravatroSerializer: " + typeof(T).Name);
		}
	}
}
