/*
 * Builds a one-off authentication string from a Base32 secret. The string is a time-based code for
 * the secret, then a random word, then a time-based code for a second random word joined to the
 * secret. The nested Totp derives each code with HMAC-SHA1 from the current UTC time in 30-second
 * steps, using key bytes produced by the Base32 decoder. RandomValues draws word fragments from a
 * cryptographic random generator. All the work happens in the constructor, so authKey depends on
 * the clock at construction time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace SolsaLin
{
    public class PrivateLinkKey
    {
        public string authKey;

        // Cria uma classe de chave com base numa dada wchave
        public PrivateLinkKey(string inKey)
        {
            CustomAuthkey customAuthkey = new CustomAuthkey();
            RandomValues randomValues = new RandomValues();

            // Evaluated left to right, so a null or empty inKey makes the first totp call throw
            // ArgumentNullException before any word is built. The two RandomWord calls are
            // separate draws, so the middle word is not the one hashed in the last part. That
            // hashed word contains only letters, which the decoder accepts.
            authKey = customAuthkey.totp(inKey) + randomValues.RandomWord(inKey.Length) + customAuthkey.totp(randomValues.RandomWord(inKey.Length) + inKey);

        }

        private class CustomAuthkey
        {
            /// <summary>
            /// Decodes key from Base32 and returns the code for the current 30-second window.
            /// </summary>
            public string totp(string key)
            {
                Totp totp = new Totp(Base32Encoding.ToBytes(key));
                string code = totp.ComputeTotp();
                totp.RemainingSeconds();
                return code;
            }

            private class Totp
            {
                /// <summary>
                /// These are the DateTime ticks at the Unix epoch. Subtracting them and dividing by
                /// ticksToSeconds (ten million 100-ns ticks per second) gives Unix seconds.
                /// </summary>
                private const long unixEpochTicks = 621355968000000000L;
                private const long ticksToSeconds = 10000000L;
                private const int step = 30;
                private const int totpSize = 10;

                private byte[] key;

                public Totp(byte[] secretKey)
                {
                    key = secretKey;
                }
                //Computa o TOTP
                public string ComputeTotp()
                {
                    // The counter is Unix seconds divided by 30. For example, seconds 90 through
                    // 119 all give step 3.
                    long timestepNumber = CalculateTimeStepFromTimestamp(DateTime.UtcNow);
                    byte[] counter = GetBigEndianBytes(timestepNumber);

                    using HMACSHA1 hmac = new HMACSHA1 { Key = key };
                    byte[] hash = hmac.ComputeHash(counter);

                    // HMAC-SHA1 yields 20 bytes. The low nibble of the last byte gives an offset
                    // from 0 to 15, so offset + 3 is at most 18 and all four reads stay inside the
                    // hash.
                    int offset = hash[hash.Length - 1] & 0xf;

                    // Masking the first byte with 0x7f keeps the value non-negative. Because %
                    // binds tighter than |, the % 1000000 applies only to the last masked byte,
                    // which is at most 255 and so stays unchanged.
                    int binary =
                        ((hash[offset] & 0x7f) << 24)
                        | ((hash[offset + 1] & 0xff) << 16)
                        | ((hash[offset + 2] & 0xff) << 8)
                        | (hash[offset + 3] & 0xff) % 1000000;

                    return Digits(binary, totpSize);
                }

                /// <summary>
                /// Returns the seconds left in the current window, from 1 to 30. For example, at 95
                /// Unix seconds, 95 % 30 = 5, which gives 25.
                /// </summary>
                public int RemainingSeconds()
                {
                    return (int)(step - (((DateTime.UtcNow.Ticks - unixEpochTicks) / ticksToSeconds) % step));
                }

                /// <summary>
                /// Array.Reverse yields big-endian order only when BitConverter produced
                /// little-endian bytes, as it does on little-endian hosts.
                /// </summary>
                private byte[] GetBigEndianBytes(long input)
                {
                    byte[] value = BitConverter.GetBytes(input);
                    Array.Reverse(value);
                    return value;
                }

                private long CalculateTimeStepFromTimestamp(DateTime timestamp)
                {
                    long unixTimestamp = (timestamp.Ticks - unixEpochTicks) / ticksToSeconds;
                    return unixTimestamp / step;
                }

                private string Digits(long input, int digitCount)
                {
                    return ((int)input % (int)Math.Pow(10, digitCount)).ToString().PadLeft(digitCount, '0');
                }
            }

            // Esta classe aplica codigos de Base32 à chave dada pelo linker para o formato numerico de "binario"
            private static class Base32Encoding
            {
                /// <summary>
                /// Decodes five bits per character into floor(chars × 5 / 8) bytes, after trailing
                /// '=' padding is trimmed. For example, 8 characters give 5 bytes, and 5 characters
                /// give 3 bytes with the spare bit dropped. Text made only of '=' passes the empty
                /// check and returns an empty array.
                /// </summary>
                public static byte[] ToBytes(string input)
                {
                    if (string.IsNullOrEmpty(input))
                    {
                        throw new ArgumentNullException("input");
                    }

                    input = input.TrimEnd('='); //remove padding characters
                    int byteCount = input.Length * 5 / 8; //this must be TRUNCATED
                    byte[] returnArray = new byte[byteCount];

                    byte curByte = 0, bitsRemaining = 8;
                    int mask = 0, arrayIndex = 0;

                    foreach (char c in input)
                    {
                        int cValue = CharToValue(c);

                        // With more than five free bits, the whole 5-bit value fits and is shifted
                        // to sit just above the bits still free.
                        if (bitsRemaining > 5)
                        {
                            mask = cValue << (bitsRemaining - 5);
                            curByte = (byte)(curByte | mask);
                            bitsRemaining -= 5;
                        }
                        else
                        {
                            // Otherwise the value's top bits finish curByte, which is stored, and
                            // its low bits start the next byte. For example, with 3 free bits,
                            // value >> 2 fills them, and value << 6 keeps the last 2 bits and
                            // leaves 6 free.
                            mask = cValue >> (5 - bitsRemaining);
                            curByte = (byte)(curByte | mask);
                            returnArray[arrayIndex++] = curByte;
                            curByte = (byte)(cValue << (3 + bitsRemaining));
                            bitsRemaining += 3;
                        }
                    }

                    //if we didn't end with a full byte
                    if (arrayIndex != byteCount)
                    {
                        // A partly filled byte is stored only while the truncated length still has
                        // room for it.
                        returnArray[arrayIndex] = curByte;
                    }

                    return returnArray;
                }

                /// <summary>
                /// Encodes the input as Base32, padded with '=' to a multiple of 8 characters. For
                /// example, 1 byte gives 2 characters followed by six '='.
                /// </summary>
                public static string ToString(byte[] input)
                {
                    if (input == null || input.Length == 0)
                    {
                        throw new ArgumentNullException("input");
                    }

                    int charCount = (int)Math.Ceiling(input.Length / 5d) * 8;
                    char[] returnArray = new char[charCount];

                    byte nextChar = 0, bitsRemaining = 5;
                    int arrayIndex = 0;

                    foreach (byte b in input)
                    {
                        nextChar = (byte)(nextChar | (b >> (8 - bitsRemaining)));
                        returnArray[arrayIndex++] = ValueToChar(nextChar);

                        // When fewer than 4 bits were taken from b, at least 5 unused bits remain,
                        // enough for one more whole character.
                        if (bitsRemaining < 4)
                        {
                            nextChar = (byte)((b >> (3 - bitsRemaining)) & 31);
                            returnArray[arrayIndex++] = ValueToChar(nextChar);
                            bitsRemaining += 5;
                        }

                        bitsRemaining -= 3;
                        nextChar = (byte)((b << bitsRemaining) & 31);
                    }

                    //if we didn't end with a full char
                    if (arrayIndex != charCount)
                    {
                        // Emits the carried partial group and then pads the rest with '='.
                        returnArray[arrayIndex++] = ValueToChar(nextChar);
                        while (arrayIndex != charCount) returnArray[arrayIndex++] = '='; //padding
                    }

                    return new string(returnArray);
                }

                /// <summary>
                /// Maps 'A'–'Z' and 'a'–'z' to 0–25 and '2'–'7' to 26–31, so letter case is
                /// ignored. For example, 'c' (99) gives 2 and '7' (55) gives 31. Characters with
                /// codes of 32 or less, or 123 and above, throw ArgumentException.
                /// </summary>
                private static int CharToValue(char c)
                {
                    int value = (int)c;

                    //65-96 == uppercase letters and following symbols
                    if (value < 97 && value > 64)
                    {
                        return value - 65;
                    }
                    //33-64 == digits and symbols
                    if (value < 65 && value > 32)
                    {
                        return value - 24;
                    }
                    //97-122 == lowercase letters
                    if (value < 123 && value > 96)
                    {
                        return value - 97;
                    }

                    throw new ArgumentException("Character is not a Base32 character.", "c");
                }

                /// <summary>
                /// Reverses CharToValue for 0–31: 0–25 map to 'A'–'Z' and 26–31 to '2'–'7'. Any
                /// larger value throws.
                /// </summary>
                private static char ValueToChar(byte b)
                {
                    if (b < 26)
                    {
                        return (char)(b + 65);
                    }

                    if (b < 32)
                    {
                        return (char)(b + 24);
                    }

                    throw new ArgumentException("Byte is not a value Base32 value.", "b");
                }
            }
        }

        private class RandomValues
        {
            //randomiza numero
            private int RandomIndex(List<string> list)
            {
                // Returns a uniformly chosen index from 0 up to, but not including, list.Count.
                return RandomNumberGenerator.GetInt32(list.Count);
            }
            /// <summary>
            /// Each pass appends one fragment from each list, so lengthx2 counts pairs, not
            /// characters. A value of 0 leaves the word empty, and Remove(1) then throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public string RandomWord(int lengthx2)
            {
                string word = string.Empty;
                string consonant = string.Empty;
                string vowel = string.Empty;

                // lista de consoantes
                string[] consonants = new string[] { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "n", "p", "r", "s", "t", "w", "bl", "fl", "gl", "kl", "ch", "wl", "Z", "X", "y", "wD" };
                // lista de vogais
                string[] vowels = new string[] { "a", "e", "i", "o", "y", "u", "ae", "Qw", "we", "Rd", "sD", "qA", "dG", "hF", "DF", "rH" };
                List<string> listOfConsonants = new List<string>();
                listOfConsonants.AddRange(consonants);
                List<string> listOfVowels = new List<string>();
                listOfVowels.AddRange(vowels);

                // este loop faz a palavra
                for (; lengthx2 != 0; --lengthx2)
                {
                    int consonantIndex = RandomIndex(listOfConsonants);
                    int vowelIndex = RandomIndex(listOfVowels);

                    // converte index de lista de vogais para fragmento
                    consonant = listOfConsonants[consonantIndex];
                    vowel = listOfVowels[vowelIndex];

                    // Fragments are one or two characters long, so each pass adds two to four
                    // characters. After the loop only the first character is upper-cased, so "b" +
                    // "ae" becomes "Bae", while capitals inside fragments such as "Qw" stay as
                    // they are.
                    word = word + consonant + vowel;
                }
                // dá upper case à primeira letra
                word = word.Remove(1).ToUpper() + word.Substring(1);

                return word;
            }
        }
    }
}
