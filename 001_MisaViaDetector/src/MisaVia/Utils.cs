namespace MisaVia
{
  using System.Collections.Generic;
  using System.Text;

  /// <summary>
  /// Bit, nibble and text helpers for the panel protocol. Data bytes carry 7 bits, so a value
  /// split over two bytes counts the high byte in steps of 128 (003 AddressBytePair).
  /// </summary>
  public static class Utils
  {
    // Panel display codes 0x01..0x16 for accented letters, in code order (003 Md2400sa
    // ConvertCharCentral). Upper and lower case share a code; reading gives lower case.
    private const string SA_ACCENTS = "áàäâéèëêíìïîóòöôúùüûçß";
    private static readonly char[] TRIMCHARS = { '\0', ' ' };

    public static bool CheckBit(this int value, int bit)
    {
      return ((value >> bit) & 1) == 1;
    }

    public static int SetBit(this int value, int bit, bool on)
    {
      return on ? value | (1 << bit) : value & ~(1 << bit);
    }

    public static int MergeValue(int high, int low)
    {
      return (high * 128) + low;
    }

    /// <summary>High byte first, the order MergeValue takes its arguments.</summary>
    public static List<byte> SplitValue(int value)
    {
      return new List<byte> { (byte)((value >> 7) & 0x7F), (byte)(value & 0x7F) };
    }

    /// <summary>Low byte first, as the panel sends addresses.</summary>
    public static List<byte> SplitValueInverse(this int value)
    {
      return new List<byte> { (byte)(value & 0x7F), (byte)((value >> 7) & 0x7F) };
    }

    public static int MergeNibbles(int high, int low)
    {
      return (high << 4) + low;
    }

    /// <summary>Most significant nibble first.</summary>
    public static int MergeNibblesToShort(int n3, int n2, int n1, int n0)
    {
      return (n3 << 12) | (n2 << 8) | (n1 << 4) | n0;
    }

    /// <summary>Most significant nibble first.</summary>
    public static int MergeNibblesToInt(int n7, int n6, int n5, int n4, int n3, int n2, int n1, int n0)
    {
      return (MergeNibblesToShort(n7, n6, n5, n4) << 16) | MergeNibblesToShort(n3, n2, n1, n0);
    }

    /// <summary>Four nibbles, least significant first.</summary>
    public static List<byte> SplitShortToNibbles(int value)
    {
      return new List<byte> { (byte)(value & 0xF), (byte)((value >> 4) & 0xF), (byte)((value >> 8) & 0xF), (byte)((value >> 12) & 0xF) };
    }

    /// <summary>
    /// ASCII text cut or padded with pad to exactly length bytes; null gives only padding. Other
    /// characters become '?'.
    /// </summary>
    public static List<byte> GetByteListFromString(string text, int length, byte pad)
    {
      return Fit(Encoding.ASCII.GetBytes(text ?? string.Empty), length, pad);
    }

    /// <summary>As GetByteListFromString, with accented letters mapped to the panel's codes.</summary>
    public static List<byte> GetByteListFromStringSA(string text, int length, byte pad)
    {
      List<byte> result = new List<byte>();
      foreach (char c in text ?? string.Empty)
      {
        char lower = char.ToLowerInvariant(c);
        int index = SA_ACCENTS.IndexOf(lower);
        if (index >= 0)
        {
          result.Add((byte)(index + 1));
        }
        else if (lower == 'ÿ')
        {
          result.Add((byte)'y');
        }
        else if (lower == 'µ')
        {
          result.Add((byte)'u');
        }
        else
        {
          result.Add(c < 0x80 ? (byte)c : (byte)'?');
        }
      }
      return Fit(result, length, pad);
    }

    /// <summary>Reverse of GetByteListFromStringSA; padding is trimmed.</summary>
    public static string GetStringFromByteListSA(List<byte> data)
    {
      StringBuilder result = new StringBuilder();
      foreach (byte b in data)
      {
        result.Append(b >= 1 && b <= SA_ACCENTS.Length ? SA_ACCENTS[b - 1] : (char)b);
      }
      return result.ToString().Trim(TRIMCHARS);
    }

    private static List<byte> Fit(IEnumerable<byte> data, int length, byte pad)
    {
      List<byte> result = new List<byte>(data);
      if (result.Count > length)
      {
        result.RemoveRange(length, result.Count - length);
      }
      while (result.Count < length)
      {
        result.Add(pad);
      }
      return result;
    }
  }
}
