using System;
using System.Text;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The wire encoding of security values (the RPC security context, access and verify codes):
    /// a substitution between two of a fixed set of cipher rows, the rows' indexes carried as the
    /// first and last character. The output uses only printable characters other than '&gt;', so
    /// it never ends a CDATA section.
    /// </summary>
    public static class VistAObfuscator
    {
        private const int RowCount = 20;
        private static readonly string _alphabet = build_alphabet();
        private static readonly string[] _rows = build_rows();
        private static readonly Random _random = new Random();

        /// <exception cref="ArgumentNullException">If plain is null.</exception>
        /// <exception cref="ArgumentException">If plain holds a character outside the alphabet.</exception>
        public static string Obfuscate(string plain)
        {
            if (plain == null) throw new ArgumentNullException("plain");
            int from, to;
            lock (_random)
            {
                from = _random.Next(RowCount);
                to = (from + 1 + _random.Next(RowCount - 1)) % RowCount;
            }
            var result = new StringBuilder(plain.Length + 2).Append(_alphabet[from]);
            foreach (char c in plain)
            {
                int index = _rows[from].IndexOf(c);
                if (index < 0) throw new ArgumentException(SR.Exceptions.VistAObfuscatorInvalidCharacterInStringToObfuscate(c), "plain");
                result.Append(_rows[to][index]);
            }
            return result.Append(_alphabet[to]).ToString();
        }

        /// <exception cref="ArgumentException">If the text is too short or not an obfuscated string.</exception>
        public static string Deobfuscate(string obfuscated)
        {
            if (obfuscated == null) throw new ArgumentNullException("obfuscated");
            if (obfuscated.Length < 2) throw new ArgumentException(SR.Exceptions.VistAObfuscatorStringToDeobufscateIsTooShort(), "obfuscated");
            int from = _alphabet.IndexOf(obfuscated[0]), to = _alphabet.IndexOf(obfuscated[obfuscated.Length - 1]);
            if (from < 0 || from >= RowCount || to < 0 || to >= RowCount || from == to)
                throw new ArgumentException(SR.Exceptions.VistAObfuscatorStringToDeobufscateIsInvalid(), "obfuscated");
            var result = new StringBuilder(obfuscated.Length - 2);
            for (int i = 1; i < obfuscated.Length - 1; i++)
            {
                int index = _rows[to].IndexOf(obfuscated[i]);
                if (index < 0) throw new ArgumentException(SR.Exceptions.VistAObfuscatorStringToDeobufscateIsInvalid(), "obfuscated");
                result.Append(_rows[from][index]);
            }
            return result.ToString();
        }

        private static string build_alphabet()
        {
            var alphabet = new StringBuilder();
            for (char c = ' '; c <= '~'; c++)
                if (c != '>') alphabet.Append(c);
            return alphabet.ToString();
        }

        /// <summary>
        /// Each row is the alphabet shuffled by a fixed-seed generator, so both ends of a link
        /// build the same rows.
        /// </summary>
        private static string[] build_rows()
        {
            var rows = new string[RowCount];
            uint seed = 20071;
            for (int r = 0; r < RowCount; r++)
            {
                char[] row = _alphabet.ToCharArray();
                for (int i = row.Length - 1; i > 0; i--)
                {
                    seed = seed * 1103515245 + 12345;
                    int j = (int)((seed >> 8) % (uint)(i + 1));
                    char t = row[i]; row[i] = row[j]; row[j] = t;
                }
                rows[r] = new string(row);
            }
            return rows;
        }
    }
}
