/*
 * Reads length-prefixed UTF-16 strings out of a byte table held in an embedded resource. The first
 * call to ReadEncryptedString loads the table through LoadStringTable. LoadStringTable builds a
 * key and IV from the assembly's public key token and runs a CBC cipher pass only when the offset
 * is -1. It then hands the bytes to DecodeBlocks. DecodeBlocks XORs each little-endian 4-byte word
 * with a running state that adds the next key word and goes through MixState. The decoded table is
 * cached in a static field that all later calls share.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace App.Resources
{
  internal partial class EmbeddedKeyChecker
  {
    private const string StringTableResource = "e66811fd-9f8d-41c3-b92a-4f94533cc4ad";

    // The cached string table, empty until loaded.
    private static byte[] stringTable = new byte[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string ReadEncryptedString(int offset)
    {
      // An empty table means nothing is loaded yet, so only the first caller's offset reaches
      // LoadStringTable. A table that decodes to zero bytes is reloaded on every call.
      if (stringTable.Length == 0)
      {
        stringTable = LoadStringTable(offset);
      }

      // The length prefix is read outside the try, so an offset past the table's end throws to the
      // caller rather than returning an empty string.
      int length = BitConverter.ToInt32(stringTable, offset);
      // A negative length, or one that runs past the table, throws inside this block and is
      // swallowed, which gives the empty string below.
      try
      {
        byte[] chars = new byte[length];
        Array.Copy(stringTable, offset + 4, chars, 0, length);
        return Encoding.Unicode.GetString(chars, 0, chars.Length);
      }
      catch
      {
      }

      return "";
    }

    private static byte[] LoadStringTable(int offset)
    {
      Assembly assembly = typeof(EmbeddedKeyChecker).Assembly;
      BinaryReader reader = new BinaryReader(assembly.GetManifestResourceStream(StringTableResource));
      reader.BaseStream.Position = 0L;
      byte[] data = reader.ReadBytes((int) reader.BaseStream.Length);

      byte[] key = new byte[32];
      byte[] iv = new byte[16];

      // Only the first 8 token bytes are used. They go to the odd IV positions 1, 3, ... 15, and
      // the even positions stay zero.
      byte[] token = assembly.GetName().GetPublicKeyToken();
      if (token != null && token.Length > 0)
      {
        for (int i = 0; i < 8; i++)
        {
          iv[i * 2 + 1] = token[i];
        }
      }

      // Only key bytes 0 to 15 change, and they end up equal to the IV. Bytes 16 to 31 keep their
      // initial value.
      for (int i = 0; i < iv.Length; i++)
      {
        key[i] = (byte) (key[i] ^ iv[i]);
      }

      // Any offset other than -1 skips the cipher pass and sends the raw resource bytes straight
      // to DecodeBlocks.
      if (offset == -1)
      {
        SymmetricAlgorithm algorithm = CreateCipher();
        algorithm.Mode = CipherMode.CBC;
        ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
        MemoryStream output = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
        cryptoStream.Write(data, 0, data.Length);
        cryptoStream.FlushFinalBlock();
        data = output.ToArray();
        output.Close();
        cryptoStream.Close();
        reader.Close();
      }

      return DecodeBlocks(data, key);
    }

    private static byte[] DecodeBlocks(byte[] data, byte[] key)
    {
      // A 10-byte input gives two full words and a remainder of 2, so blockCount becomes 3 and the
      // last block starts at position 8.
      int remainder = data.Length % 4;
      int blockCount = data.Length / 4;
      byte[] result = new byte[data.Length];
      int keyWords = key.Length / 4;
      uint state = 0u;

      if (remainder > 0)
      {
        blockCount++;
      }

      for (int block = 0; block < blockCount; block++)
      {
        // The 8 key words are used in turn, so block 9 takes the word at key offset 4.
        int keyOffset = block % keyWords * 4;
        int position = block * 4;
        uint keyWord = ReadWord(key, keyOffset);
        // The state carries across blocks, so each output word depends on every earlier key word.
        state += keyWord;

        if (block == blockCount - 1 && remainder > 0)
        {
          uint tail = 0u;
          for (int i = 0; i < remainder; i++)
          {
            if (i > 0)
            {
              tail <<= 8;
            }

            // Bytes are gathered from the end backwards. For remainder 2 the tail is data[len-1]
            // << 8 | data[len-2], the same little-endian order that ReadWord uses.
            tail |= data[data.Length - (1 + i)];
          }

          state = MixState(state);

          uint value = state ^ tail;
          uint mask = 255u;
          int shift = 0;
          for (int i = 0; i < remainder; i++)
          {
            if (i > 0)
            {
              mask <<= 8;
              shift += 8;
            }

            result[position + i] = (byte) ((value & mask) >> shift);
          }
        }
        else
        {
          uint word = ReadWord(data, position);
          state = MixState(state);

          uint value = state ^ word;
          result[position] = (byte) (value & 255u);
          result[position + 1] = (byte) ((value & 65280u) >> 8);
          result[position + 2] = (byte) ((value & 16711680u) >> 16);
          result[position + 3] = (byte) ((value & 4278190080u) >> 24);
        }
      }

      return result;
    }

    // The table's cipher is not part of this source.
    private static SymmetricAlgorithm CreateCipher()
    {
      throw new NotSupportedException();
    }

    private static uint ReadWord(byte[] bytes, int index)
    {
      // The bytes 01 02 03 04 read as 0x04030201.
      return (uint) bytes[index + 3] << 24 | (uint) bytes[index + 2] << 16 |
             (uint) bytes[index + 1] << 8 | bytes[index];
    }

    private static uint MixState(uint value)
    {
      // Locals a to d come from fixed values only, so they are the same on every call. Unchecked
      // arithmetic wraps modulo 2^32.
      unchecked
      {
        uint b = 1629190494u;
        uint a = 1604836665u;
        uint d = 1696687582u;
        b = 76547u * (b & 32767u) + (b >> 15);
        a = 102705u * (a & 32767u) + (a >> 15);
        uint c = 1271011486u ^ a;
        b ^= a;
        d -= a;

        uint h = value;
        h ^= h << 25;
        h += c;
        h ^= h << 7;
        h += b;
        h ^= h >> 13;
        h += d;
        h = ((c << 10) + a ^ c) + h;
        return value + h;
      }
    }
  }
}
