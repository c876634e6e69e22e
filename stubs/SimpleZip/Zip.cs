// Stand-in for the SimpleZip package's Assets.SimpleZip.Zip (not in the repository): the members
// the game calls, as gzip through DotNetZip's Ionic.Zlib.
using System;
using Ionic.Zlib;

namespace Assets.SimpleZip
{
	public static class Zip
	{
		public static byte[] Compress(byte[] bytes)
		{
			return GZipStream.CompressBuffer(bytes);
		}

		public static byte[] DecompressToBytes(string base64)
		{
			return GZipStream.UncompressBuffer(Convert.FromBase64String(base64));
		}
	}
}
