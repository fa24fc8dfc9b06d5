using System.Collections.Generic;

/// <summary>
/// LZF compression. A control byte below 32 starts a run of ctrl+1 literal bytes; otherwise its
/// top 3 bits hold length-2 (7 means one more length byte follows) and its low 5 bits with the
/// next byte hold offset-1 of a back reference into the output (at most 8192 back, 264 long).
/// </summary>
public static class CLZF2
{
	const int HashBits = 14, MaxOff = 1 << 13, MaxLen = 264;

	public static byte[] Compress(byte[] input)
	{
		List<byte> o = new List<byte>(input.Length + input.Length / 32 + 8);
		int[] table = new int[1 << HashBits];
		int n = input.Length, i = 0, lit = 0;
		while (i + 2 < n)
		{
			uint v = (uint)(input[i] << 16 | input[i + 1] << 8 | input[i + 2]);
			int h = (int)((v * 2654435761u) >> (32 - HashBits));
			int r = table[h] - 1;
			table[h] = i + 1;
			int off = i - r - 1;
			if (r >= 0 && off < MaxOff && input[r] == input[i] && input[r + 1] == input[i + 1] && input[r + 2] == input[i + 2])
			{
				int len = 3, max = System.Math.Min(MaxLen, n - i);
				while (len < max && input[r + len] == input[i + len])
					len++;
				Literals(o, input, lit, i);
				int l = len - 2;
				if (l < 7)
					o.Add((byte)(l << 5 | off >> 8));
				else
				{
					o.Add((byte)(7 << 5 | off >> 8));
					o.Add((byte)(l - 7));
				}
				o.Add((byte)off);
				i += len;
				lit = i;
			}
			else
				i++;
		}
		Literals(o, input, lit, n);
		return o.ToArray();
	}

	static void Literals(List<byte> o, byte[] input, int from, int to)
	{
		while (from < to)
		{
			int c = System.Math.Min(32, to - from);
			o.Add((byte)(c - 1));
			for (int k = 0; k < c; k++)
				o.Add(input[from++]);
		}
	}

	/// <summary>Throws on truncated or corrupt data (an index out of range).</summary>
	public static byte[] Decompress(byte[] input)
	{
		List<byte> o = new List<byte>(input.Length * 2);
		int i = 0;
		while (i < input.Length)
		{
			int c = input[i++];
			if (c < 32)
			{
				for (c++; c > 0; c--)
					o.Add(input[i++]);
			}
			else
			{
				int len = c >> 5;
				if (len == 7)
					len += input[i++];
				int r = o.Count - ((c & 0x1f) << 8 | input[i++]) - 1;
				for (len += 2; len > 0; len--)
					o.Add(o[r++]);
			}
		}
		return o.ToArray();
	}
}
