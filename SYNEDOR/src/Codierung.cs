/*
 * Encodes and decodes text with a character shift whose 18 key digits come from the current UTC
 * time and are stored in front of the output. Code and DeCode walk the text with the same cycle of
 * key positions, so DeCode restores only text produced by Code.
 */
using System;

namespace SYNEDOR
{
    // Umkehrbare Verschlüsselung (Passwörter in SYNEDOR.INI, Package-Dateien): der Schlüssel aus dem Zeitstempel
    // steht vor dem Text, jedes Zeichen wird um die Ziffer des Schlüssels verschoben
    public static class Codierung
    {
        public static string Code(string text)
        {
            string result = "";
            // The format has 4+4+2+2+2+2+2 = 18 digit characters, which is why j wraps after 17
            // and why DeCode splits off exactly 18 characters.
            string keyString = DateTime.UtcNow.ToString("ffffyyyyssMMmmddHH");
            char[] plaintext = new char[1];
            char[] key = new char[1];
            int j = -1;
            for (int i = 0; i < text.Length; i++)
            {
                j++;
                if (j > 17)
                    j = 0;
                text.CopyTo(i, plaintext, 0, 1);
                keyString.CopyTo(j, key, 0, 1);
                int entier = plaintext[0];
                int eks = Convert.ToInt32(keyString.Substring(j, 1));
                // Each key digit adds 0 to 9 to the character code. For example, 'A' (65) with key
                // digit 3 becomes 'D' (68), and DeCode subtracts the same digit.
                int a = entier + eks;
                result = result + ((char) a).ToString();
            }

            return keyString + result;
        }

        public static string DeCode(string text)
        {
            string result = "";
            // Input shorter than 18 characters makes Substring throw. An encoded empty string is
            // just the 18-digit key and decodes to "".
            string keyString = text.Substring(0, 18);
            char[] plaintext = new char[1];
            char[] key = new char[1];
            int j = -1;
            text = text.Substring(18, text.Length - 18);
            for (int i = 0; i < text.Length; i++)
            {
                j++;
                if (j > 17)
                    j = 0;
                text.CopyTo(i, plaintext, 0, 1);
                keyString.CopyTo(j, key, 0, 1);
                int entier = plaintext[0];
                int eks = Convert.ToInt32(keyString.Substring(j, 1));
                int a = entier - eks;
                result = result + ((char) a).ToString();
            }

            return result;
        }
    }
}
