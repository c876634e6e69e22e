/*
 * Stateless helpers: string joining and cleaning, single-bit reads and writes on a uint, packing a
 * bool array into one uint, a deep copy by binary serialization, factories that fill 1-, 2- and
 * 3-dimensional arrays with fresh instances, a date-format check and a swap. No method calls
 * another or keeps state, so they can be used in any order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Helpers shared by the whole game. Bit numbers are 1-based: bit n is the value 1 << (n - 1), so
/// IsBitOn(v, i + 1) reads what BitsToUInt wrote from bits[i].
/// </summary>
public static class Utility
{
	public static string String(params string[] parts)
	{
		return string.Concat(parts);
	}

	public static string StringCR(string[] lines)
	{
		return string.Join("\n", lines);
	}

	public static string ConvertStringArrayToStringJoin(string[] lines)
	{
		return string.Join("\n", lines);
	}

	/// <summary>
	/// bit should run 1 to 32: C# masks a uint shift count to five bits, so bit 0 shifts by 31 and
	/// tests the top bit. Bit 3 tests mask 4.
	/// </summary>
	public static bool IsBitOn(uint value, int bit)
	{
		return (value & (1u << (bit - 1))) != 0;
	}

	public static uint BitsToUInt(bool[] bits)
	{
		uint value = 0;
		// bits[i] sets value bit i + 1, so { true, false, true } gives 5; from bits[32] on the
		// shift wraps and ORs into the low bits again.
		for (int i = 0; i < bits.Length; i++)
		{
			if (bits[i])
				value |= 1u << i;
		}
		return value;
	}

	public static void TurnBitOnUint(ref uint value, int bit)
	{
		value |= 1u << (bit - 1);
	}

	public static void TurnBitOffUint(ref uint value, int bit)
	{
		value &= ~(1u << (bit - 1));
	}

	/// <summary>
	/// Deep copy through a BinaryFormatter round trip; T must be serializable.
	/// </summary>
	public static T Clone<T>(T obj)
	{
		if (obj == null)
			return default(T);
		using (MemoryStream stream = new MemoryStream())
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, obj);
			// Rewound so Deserialize reads from the first byte Serialize wrote.
			stream.Position = 0;
			return (T)formatter.Deserialize(stream);
		}
	}

	public static T[] Create1DArray<T>(int length) where T : new()
	{
		// new T[length] alone would leave class elements null; each slot gets its own instance.
		T[] array = new T[length];
		for (int i = 0; i < length; i++)
			array[i] = new T();
		return array;
	}

	public static T[,] Create2DArray<T>(int a, int b) where T : new()
	{
		T[,] array = new T[a, b];
		for (int i = 0; i < a; i++)
			for (int j = 0; j < b; j++)
				array[i, j] = new T();
		return array;
	}

	public static T[,,] Create3DArray<T>(int a, int b, int c) where T : new()
	{
		T[,,] array = new T[a, b, c];
		for (int i = 0; i < a; i++)
			for (int j = 0; j < b; j++)
				for (int k = 0; k < c; k++)
					array[i, j, k] = new T();
		return array;
	}

	public static bool ContainsReturn(string text)
	{
		return text.IndexOf('\n') >= 0 || text.IndexOf('\r') >= 0;
	}

	public static string RemoveReturn(string text)
	{
		return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
	}

	public static string RemoveWhitespace(string text)
	{
		char[] kept = new char[text.Length];
		int n = 0;
		foreach (char c in text)
		{
			if (!char.IsWhiteSpace(c))
				kept[n++] = c;
		}
		return new string(kept, 0, n);
	}

	/// <summary>
	/// True when text is a real date written "month/day/year".
	/// </summary>
	public static bool IsDateTime(string text)
	{
		DateTime date;
		// The invariant culture keeps '/' a literal slash on any machine, and DateTimeStyles.None
		// rejects leading or trailing white space.
		return DateTime.TryParseExact(text, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}
}
