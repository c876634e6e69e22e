using System.Text;

/// <summary>
/// The standard CRC-32 (as in zip and PNG). A string is hashed as its UTF-8 bytes.
/// </summary>
public static class CRC32
{
	public static uint CrcHash(string text)
	{
		return CrcHash(Encoding.UTF8.GetBytes(text));
	}

	public static uint CrcHash(byte[] data)
	{
		return System.IO.Hashing.Crc32.HashToUInt32(data);
	}
}
