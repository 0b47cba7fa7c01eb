/*
 * XOR helpers and key generators used by InAppPurchaseCost to scramble its product ids. Encrypt
 * and Decrypt are the same operation, because XORing twice with the same key restores the input.
 */
using System;
using EvneDor;
namespace EvneDor.Store.Core
{
    internal abstract class StoreDataEncrypter
    {
        private static System.Random pRandom = new System.Random();

        internal static string Encrypt(string lValue, string lKey)
        {
            // Null or empty input yields an empty string, so a null id comes back as "" after a
            // round trip.
            if (string.IsNullOrEmpty(lValue))
            {
                return "";
            }
            if (string.IsNullOrEmpty(lKey))
            {
                lKey = "4441";
            }
            int keyLength = lKey.Length;
            int valueLength = lValue.Length;
            char[] result = new char[valueLength];
            for (int i = 0; i < valueLength; i++)
            {
                // The key repeats over the value. For a 5-character value and a 3-character key,
                // positions 0 to 4 use key characters 0, 1, 2, 0 and 1.
                result[i] = (char)(lValue[i] ^ lKey[i % keyLength]);
            }
            return new string(result);
        }

        internal static string Decrypt(string lValue, string lKey)
        {
            return Encrypt(lValue, lKey);
        }

        internal static int Encrypt(int lValue, int lKey)
        {
            if (lKey == 0)
            {
                lKey = 444444;
            }
            return lValue ^ lKey;
        }

        internal static int Decrypt(int lValue, int lKey)
        {
            return Encrypt(lValue, lKey);
        }

        internal static int RandomKey_Int()
        {
            // System.Random.Next returns a non-negative int below int.MaxValue.
            return pRandom.Next();
        }

        internal static string RandomKey_String(int lLength)
        {
            if (lLength < 1)
            {
                lLength = 16;
            }
            char[] keyChars = new char[lLength];
            for (int i = 0; i < lLength; i++)
            {
                keyChars[i] = "abdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"ï¿½$%^&*()_+=-\\,.<>[]{}@'#~;:|/"[pRandom.Next("abdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"ï¿½$%^&*()_+=-\\,.<>[]{}@'#~;:|/".Length)];
            }
            return new string(keyChars);
        }
    }
}
