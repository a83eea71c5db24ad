using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SolsaLin
{
    /// <summary>
    /// Produces a 6-digit time-based one-time code from a Base32 secret.
    /// </summary>
    class Totpkey
    {
        public string totp(String key)
        {
            
            var totp = new Totp(Base32Encoding.ToBytes(key));
            var valueobj = totp.ComputeTotp();
            // The result is discarded; the call has no effect on the returned code.
            totp.RemainingSeconds();

            return valueobj;

        }

        private class Totp
        {
            /// <summary>
            /// Ticks from 0001-01-01 to the Unix epoch, so subtracting gives Unix time in ticks.
            /// </summary>
            private const long unixEpochTicks = 621355968000000000L;
            private const long ticksToSeconds = 10000000L;
            private const int step = 30;
            private const int totpSize = 6;

            private byte[] key;

            public Totp(byte[] secretKey)
            {
                key = secretKey;
            }

            public string ComputeTotp()
            {
                var timeStepMatching = CalculateTimeStepFromTimestamp(DateTime.UtcNow);

                // The counter (data input in RFC specs) needs to be BigEndian.
                // .net is LittleEndian all the way, so reverse the array if the combined system is LittleEndian
                var data = GetBigEndianBytes(timeStepMatching);

                // Create the HMACSHA1 and inject the secret key
                using HMACSHA1 hmacSha1 = new HMACSHA1 { Key = key };

                // Create the hash using the (time) counter
                var hash = hmacSha1.ComputeHash(data);

                // Truncate the hash
                var offset = hash[hash.Length - 1] & 0xf;
                // The % binds only to the last byte, which is below 256 so it has no effect; the
                // top bit is masked so the value stays non-negative.
                var binaryCode = (hash[offset] & 0x7f) << 24
                                 | (hash[offset + 1] & 0xff) << 16
                                 | (hash[offset + 2] & 0xff) << 8
                                 | (hash[offset + 3] & 0xff) % 1000000;

                // Keeps the low 6 digits with left zero padding, e.g. 1234567 gives 234567 and 42
                // gives 000042.
                return Digits(binaryCode, totpSize);
            }

            public int RemainingSeconds()
            {
                // Seconds left in the current 30 s window, 1 to 30.
                return (step - (int)((DateTime.UtcNow.Ticks - unixEpochTicks) / ticksToSeconds % step));
            }

            private byte[] GetBigEndianBytes(long input)
            {
                // in a little endian world (but only there) it can be this easy:
                var data = BitConverter.GetBytes(input);
                // Reverses unconditionally, which yields big-endian only on little-endian hosts.
                Array.Reverse(data);
                return data;
            }

            private long CalculateTimeStepFromTimestamp(DateTime timestamp)
            {
                var unixTimestamp = (timestamp.Ticks - unixEpochTicks) / ticksToSeconds;
                // Integer division makes the counter constant for each 30 s window, e.g. Unix time
                // 59 gives 1 and 60 gives 2.
                return unixTimestamp / step; // this is the time based counter of TOTP
            }

            private string Digits(long input, int digitCount)
            {
                return ((int)input % (int)Math.Pow(10d, digitCount)).ToString().PadLeft(digitCount, '0');
            }
        }

        private static class Base32Encoding
        {
            public static byte[] ToBytes(string input)
            {
                // Null or empty secrets throw rather than producing an empty key.
                if (string.IsNullOrEmpty(input))
                {
                    throw new ArgumentNullException("input");
                }

                input = input.TrimEnd('='); //remove padding characters
                // Each character carries 5 bits; leftover bits short of a full byte are dropped,
                // e.g. 16 characters give 10 bytes and 10 give 6.
                int byteCount = input.Length * 5 / 8; //this must be TRUNCATED
                byte[] returnArray = new byte[byteCount];

                byte curByte = 0, bitsRemaining = 8;
                int arrayIndex = 0, mask;

                foreach (char c in input)
                {
                    int cValue = CharToValue(c);

                    // With more than 5 free bits the whole character fits into the current byte;
                    // otherwise it is split across two bytes.
                    if (bitsRemaining > 5)
                    {
                        mask = cValue << (bitsRemaining - 5);
                        curByte = (byte)(curByte | mask);
                        bitsRemaining -= 5;
                    }
                    else
                    {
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
                    // Writes a final partial byte only when room remains; after the truncated
                    // count it is already full.
                    returnArray[arrayIndex] = curByte;
                }

                return returnArray;
            }

            public static string ToString(byte[] input)
            {
                if (input == null || input.Length == 0)
                {
                    throw new ArgumentNullException("input");
                }

                // Rounds up to whole 8-character groups, e.g. 6 bytes give 16 characters, the tail
                // padded with '='.
                int charCount = (int)Math.Ceiling(input.Length / 5d) * 8;
                char[] returnArray = new char[charCount];

                byte nextChar = 0, bitsRemaining = 5;
                int arrayIndex = 0;

                foreach (byte b in input)
                {
                    nextChar = (byte)(nextChar | (b >> (8 - bitsRemaining)));
                    returnArray[arrayIndex++] = ValueToChar(nextChar);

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
                    returnArray[arrayIndex++] = ValueToChar(nextChar);
                    while (arrayIndex != charCount) returnArray[arrayIndex++] = '='; //padding
                }

                return new string(returnArray);
            }

            private static int CharToValue(char c)
            {
                var value = (int)c;

                //65-90 == uppercase letters
                if (value < 91 && value > 64)
                {
                    // Letters map to 0 to 25, digits 2 to 7 map to 26 to 31; lower case is
                    // accepted the same as upper case.
                    return value - 65;
                }
                //50-55 == numbers 2-7
                if (value < 56 && value > 49)
                {
                    return value - 24;
                }
                //97-122 == lowercase letters
                if (value < 123 && value > 96)
                {
                    return value - 97;
                }

                // Any other character, including spaces or dashes, makes the whole secret fail.
                throw new ArgumentException("Character is not a Base32 character.", "c");
            }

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

    /// <summary>
    /// Same as Totpkey but keeps 10 digits.
    /// </summary>
    class CustomAuthkey
    {
        public string totp(String key)
        {
            
            var totp = new Totp(Base32Encoding.ToBytes(key));
            var valueobj = totp.ComputeTotp();
            totp.RemainingSeconds();

            return valueobj;

        }

        private class Totp
        {
            private const long unixEpochTicks = 621355968000000000L;
            private const long ticksToSeconds = 10000000L;
            private const int step = 30;
            /// <summary>
            /// The truncated value is below 2^31, so with 10 digits the modulus never cuts it and
            /// the result is just zero-padded.
            /// </summary>
            private const int totpSize = 10;

            private byte[] key;

            public Totp(byte[] secretKey)
            {
                key = secretKey;
            }

            public string ComputeTotp()
            {
                var timeStepMatching = CalculateTimeStepFromTimestamp(DateTime.UtcNow);

                // The counter (data input in RFC specs) needs to be BigEndian.
                // .net is LittleEndian all the way, so reverse the array if the combined system is LittleEndian
                var data = GetBigEndianBytes(timeStepMatching);

                // Create the HMACSHA1 and inject the secret key
                using HMACSHA1 hmacSha1 = new HMACSHA1 { Key = key };

                // Create the hash using the (time) counter
                var hash = hmacSha1.ComputeHash(data);

                // Truncate the hash
                var offset = hash[hash.Length - 1] & 0xf;
                // The % binds only to the last byte, as in Totpkey.
                var binaryCode = (hash[offset] & 0x7f) << 24
                                 | (hash[offset + 1] & 0xff) << 16
                                 | (hash[offset + 2] & 0xff) << 8
                                 | (hash[offset + 3] & 0xff) % 1000000;

                return Digits(binaryCode, totpSize);
            }

            public int RemainingSeconds()
            {
                return (step - (int)((DateTime.UtcNow.Ticks - unixEpochTicks) / ticksToSeconds % step));
            }

            private byte[] GetBigEndianBytes(long input)
            {
                // in a little endian world (but only there) it can be this easy:
                var data = BitConverter.GetBytes(input);
                Array.Reverse(data);
                return data;
            }

            private long CalculateTimeStepFromTimestamp(DateTime timestamp)
            {
                var unixTimestamp = (timestamp.Ticks - unixEpochTicks) / ticksToSeconds;
                return unixTimestamp / step; // this is the time based counter of TOTP
            }

            private string Digits(long input, int digitCount)
            {
                return ((int)input % (int)Math.Pow(10d, digitCount)).ToString().PadLeft(digitCount, '0');
            }
        }

        private static class Base32Encoding
        {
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
                int arrayIndex = 0, mask;

                foreach (char c in input)
                {
                    int cValue = CharToValue(c);

                    if (bitsRemaining > 5)
                    {
                        mask = cValue << (bitsRemaining - 5);
                        curByte = (byte)(curByte | mask);
                        bitsRemaining -= 5;
                    }
                    else
                    {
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
                    returnArray[arrayIndex] = curByte;
                }

                return returnArray;
            }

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
                    returnArray[arrayIndex++] = ValueToChar(nextChar);
                    while (arrayIndex != charCount) returnArray[arrayIndex++] = '='; //padding
                }

                return new string(returnArray);
            }

            private static int CharToValue(char c)
            {
                var value = (int)c;

                //65-90 == uppercase letters
                if (value < 91 && value > 64)
                {
                    return value - 65;
                }
                //50-55 == numbers 2-7
                if (value < 56 && value > 49)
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

    /// <summary>
    /// Sample data for tests; one shared Random instance, so parallel calls from several threads
    /// are not supported.
    /// </summary>
    class RandomValues
    {
        public Random rnd = new Random();

        // Answer a random number to the size of the List given.
        private int RandomIndex(List<string> list)
        {

            // Pick a random number to the size of the list.
            return rnd.Next(list.Count);

        }

        /// <summary>
        /// Appends lengthx2 consonant-vowel pairs; pieces can be multi-letter, so the length in
        /// characters varies.
        /// </summary>
        public string RandomWord(int lengthx2)
        {

            // The parts we are using to build our words.
            string finalWord = string.Empty;
            string vowel = string.Empty;
            string consonant = string.Empty;

            // Valid letters in our words.
            string[] consonants = new string[26] { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "n", "p", "r", "s", "t", "w", "bl", "fl", "gl", "kl", "ch", "wl", "Z", "X", "y", "wD" };
            string[] vowels = new string[16] { "a", "e", "i", "o", "y", "u", "ae", "Qw", "we", "Rd", "sD", "qA", "dG", "hF", "DF", "rH" };

            // Convert letters into a list.
            List<string> listOfConsonants = new List<string>();
            listOfConsonants.AddRange(consonants);

            // Convert vowels into a list.
            List<string> listOfVowels = new List<string>();
            listOfVowels.AddRange(vowels);

            // Provide a while loop based on the length value given.
            while (lengthx2 != 0)
            {

                // Get random number using the size of the list from either Consonants or Vowels to get a valid string.
                int consonantRandom = RandomIndex(listOfConsonants);
                int vowelRandom = RandomIndex(listOfVowels);

                // Pick a random value from our initial arrays.
                consonant = listOfConsonants[consonantRandom];
                vowel = listOfVowels[vowelRandom];

                // Assemble the letters into words.
                finalWord = finalWord + consonant + vowel;

                // This provides the while loop a way to end, by reducing the variables value for the next pass through and thus
                // we don't have an infinite loop.
                lengthx2--;

            }

            // Capitalize the first letter of the word, if it has one.
            if (finalWord.Length > 0)
            {
                finalWord = finalWord.Remove(1).ToUpper() + finalWord.Substring(1);
            }

            // Return the word.
            return finalWord;


        }

        /// <summary>
        /// One prefix plus one suffix, 63 possible names.
        /// </summary>
        public string RandomCompanyName()
        {

            // The parts we are using to build our words.
            string suffix = string.Empty;
            string prefix = string.Empty;

            // Valid words in our words.
            string[] prefixes = new string[9] { "Sun", "Tor", "Den", "Fen", "Get", "My", "High", "Dry", "Fin"};
            string[] suffixes = new string[7] { "soft", "sung", "sept", "corp", "wave", "mon", "lin" };

            // Convert prefixes into a list.
            List<string> listOfPrefixes = new List<string>();
            listOfPrefixes.AddRange(prefixes);

            // Convert suffixes into a list.
            List<string> listOfSuffixes = new List<string>();
            listOfSuffixes.AddRange(suffixes);

            // Get random number using the size of the list from either Prefixes or Suffixes to get a valid string.
            int prefixRandom = RandomIndex(listOfPrefixes);
            int suffixRandom = RandomIndex(listOfSuffixes);

            // Pick a random value from our initial arrays.
            prefix = listOfPrefixes[prefixRandom];
            suffix = listOfSuffixes[suffixRandom];

            // Return the word.
            return prefix + suffix;


        }

        public string RandomFirstName()
        {

            // Valid words in our words.
            string[] names = new string[22] { "Adam", "Benjamin", "Cezar", "Daniel", "Edward", "Filip", "Gregor", "Henry", "Igor", "Jordan", "John", "Kevin", "Luis", "Martin", "Oliver", "Patrick", "Robert", "Steven", "Tom", "Michael", "Valdemar", "Andrew" };

            // Convert letters into a list.
            List<string> listOfNames = new List<string>();
            listOfNames.AddRange(names);


            // Get random number using the size of the list.
            int nameRandom = RandomIndex(listOfNames);


            // Return the word.
            return listOfNames[nameRandom];


        }

        public string RandomLastName()
        {

            // Valid words in our words.
            string[] names = new string[21] { "Abrams", "Brook", "Cortez", "Devito", "Erner", "Fort", "Gord", "Horrick", "Igs", "Joly", "Jitter", "Kento", "Lewis", "Morisson", "Nelson", "Olsen", "Peterson", "Odinson", "Robinson", "Sun", "Thunder" };

            // Convert letters into a list.
            List<string> listOfNames = new List<string>();
            listOfNames.AddRange(names);


            // Get random number using the size of the list.
            int nameRandom = RandomIndex(listOfNames);


            // Return the word.
            return listOfNames[nameRandom];


        }

        /// <summary>
        /// Builds a digit string that may start with 0; a negative length never ends the loop.
        /// </summary>
        public string RandomNumberString(int length)
        {

            // The parts we are using to build our number string.
            string finalWord = string.Empty;
            string digit = string.Empty;

            // Valid digits.
            string[] digits = new string[10] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };

            // Convert digits into a list.
            List<string> listOfDigits = new List<string>();
            listOfDigits.AddRange(digits);



            // Provide a while loop based on the length value given.
            while (length != 0)
            {

                // Get random number using the size of the list to get a valid string.
                int digitRandom = RandomIndex(listOfDigits);

                // Pick a random value from our initial arrays.
                digit = listOfDigits[digitRandom];

                // Assemble the digits into the string.
                finalWord = finalWord + digit;

                // This provides the while loop a way to end, by reducing the variables value for the next pass through and thus
                // we don't have an infinite loop.
                length--;

            }


            // Return the word.
            return finalWord;


        }
    }
}
