namespace DravatroSerialization
{
	/// <summary>
	/// Reads and writes one value of T in a save stream.
	/// </summary>
	public static class DravatroSerializer<T>
	{
		public static void Read(System.IO.BinaryReader i_Reader, ref T io_Value)
		{
		}

		public static void Write(System.IO.BinaryWriter i_Writer, T i_Value)
		{
		}
	}
}
