/*
 * Checks the small helpers one at a time: pattern matching, retrying until a timeout, the private
 * link key shape, one-time codes, random value shapes and the two waits. The one-time code test
 * recomputes the expected code itself with HMAC-SHA1. The busy wait test drives the static busy
 * flag, so another test setting that flag at the same time would change its outcome.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xunit;

namespace SolsaLin.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void RegexMatcherTakesThePatternFirst()
        {
            Assert.True(RegexMatcher.IsMatch("^Sa.e$", "Save"));
            Assert.False(RegexMatcher.IsMatch("^Save$", "Save As"));
        }

        [Fact]
        public void RetryScopeRetriesUntilItWorksOrTimesOut()
        {
            int calls = 0;
            // Calls 1 and 2 throw because ++calls is still below 3; call 3 returns "done", so the
            // result comes on the third try.
            Assert.Equal("done", RetryWithTimeout.RetryScope(3, () => ++calls < 3 ? throw new InvalidOperationException("not yet") : "done"));
            Assert.Equal(3, calls);

            // A body that always throws ends in an Exception with the message Timed out, not in
            // the body's own exception.
            var error = Assert.Throws<Exception>(() => RetryWithTimeout.RetryScope(1, () => throw new InvalidOperationException("never")));
            Assert.Equal("Timed out", error.Message);
        }

        [Fact]
        public void PrivateLinkKeyIsCodeWordCode()
        {
            Assert.Matches("^[0-9]{10}[A-Za-z]+[0-9]{10}$", new PrivateLinkKey("JBFHX9CSUMMI2IFV").authKey);
            Assert.Throws<ArgumentNullException>(() => new PrivateLinkKey(string.Empty));
        }

        [Fact]
        public void OneTimeCodesAreTheTruncatedHmacOfTheTimeStep()
        {
            // JBSWY3DPEHPK3PXP is the Base32 form of these bytes.
            byte[] secret = { 0x48, 0x65, 0x6c, 0x6c, 0x6f, 0x21, 0xde, 0xad, 0xbe, 0xef };
            long step;
            string six, ten;
            // The time step is read before and after both codes are computed, and the loop repeats
            // if a 30-second boundary fell between, so the expected value uses the same step.
            do
            {
                step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
                six = new Totpkey().totp("JBFHX9CSUMMI2IFV");
                // This is the same secret in lower case, so CustomAuthkey is expected to read
                // Base32 without regard to case.
                ten = new CustomAuthkey().totp("jbakq3syrdoz7pza");
            }
            while (step != DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);

            byte[] counter = BitConverter.GetBytes(step);
            Array.Reverse(counter);
            byte[] hash = HMACSHA1.HashData(secret, counter);
            // The low four bits of the last hash byte pick an offset from 0 to 15. Four bytes from
            // there, with the top bit cleared, make a 31-bit value.
            int offset = hash[19] & 0xf;
            int value = (hash[offset] & 0x7f) << 24 | hash[offset + 1] << 16 | hash[offset + 2] << 8 | hash[offset + 3];
            Assert.Equal((value % 1000000).ToString("D6"), six);
            // The ten-digit code is the whole value padded: 1234567 gives 0001234567, and taken
            // mod 1000000 it gives the six-digit 234567.
            Assert.Equal(value.ToString("D10"), ten);
        }

        [Fact]
        public void RandomValuesHaveTheirShapes()
        {
            var values = new RandomValues();
            Assert.Matches("^[A-Z][A-Za-z]{5,11}$", values.RandomWord(3));
            Assert.Matches("^(Sun|Tor|Den|Fen|Get|My|High|Dry|Fin)(soft|sung|sept|corp|wave|mon|lin)$", values.RandomCompanyName());
            Assert.Matches("^[A-Z][a-z]+$", values.RandomFirstName());
            Assert.Matches("^[A-Z][a-z]+$", values.RandomLastName());
            Assert.Matches("^[0-9]{8}$", values.RandomNumberString(8));
        }

        [Fact]
        public void SimpleWaitWaitsTheSeconds()
        {
            var watch = Stopwatch.StartNew();
            SyraNia.Helpers.simpleWait(0.3);
            Assert.True(watch.ElapsedMilliseconds >= 300);
        }

        [Fact]
        public async Task BusyWaitReturnsOnceAnotherThreadClearsBusy()
        {
            SyraNia.Helpers.busy = true;
            var wait = Task.Run(() => SyraNia.Helpers.busyWait(true));
            await Task.Delay(200);
            Assert.False(wait.IsCompleted);
            SyraNia.Helpers.busy = false;
            // WhenAny gives back wait only if it finishes before the 5-second delay.
            Assert.Same(wait, await Task.WhenAny(wait, Task.Delay(5000)));
        }
    }
}
