using System;

namespace NetworkLibrary.Packet
{
	/// <summary>
	/// Base of every packet a server sends. The sub-code says which packet it is; sError is the
	/// server's result code (0 is success).
	/// </summary>
	public class PKS_PACKET : IDisposable
	{
		public short sError;

		internal int m_nSUB;

		public int GetSUB()
		{
			return m_nSUB;
		}

		// A packet holds no buffer of its own once decoded, so its fields stay readable after this.
		public void Dispose()
		{
		}
	}

	// The value wrappers packet fields are made of: a number is read as .n, a flag as .b, a text as
	// .str, a date as .time, a guid as .guid and a list as .array.
	public struct PKS_VALUE<T>
	{
		public T n;
		public PKS_VALUE(T value) { n = value; }
	}

	public struct PKS_BOOL
	{
		public bool b;
		public PKS_BOOL(bool value) { b = value; }
	}

	public struct PKS_STRING
	{
		public string str;
		public PKS_STRING(string value) { str = value; }
	}

	public struct PKS_TIME
	{
		public DateTime time;
		public PKS_TIME(DateTime value) { time = value; }
	}

	public struct PKS_GUID
	{
		public Guid guid;
		public PKS_GUID(Guid value) { guid = value; }
	}

	public class PKS_ARRAY<T>
	{
		public T[] array;
		public PKS_ARRAY() { }
		public PKS_ARRAY(T[] value) { array = value; }
	}
}
