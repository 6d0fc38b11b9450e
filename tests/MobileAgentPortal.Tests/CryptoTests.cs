/*
 * Encrypts a small policy JSON under one session key, then checks that the result is not empty,
 * that it decrypts back exactly under that key, and that it decrypts to an empty string under
 * another key.
 */
using MobileAgentPortal;
using Xunit;

namespace MobileAgentPortal.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void SavedDataRoundTripsUnderTheSessionKeyAndAnotherKeyIsRefused()
        {
            string encrypted = Crypto.Encrypt("{\"PolicyControl\":{\"IssueState\":\"TX\"}}", "session-key-1");

            Assert.NotEqual(string.Empty, encrypted);
            Assert.Equal("{\"PolicyControl\":{\"IssueState\":\"TX\"}}", Crypto.Decrypt(encrypted, "session-key-1"));
            Assert.Equal(string.Empty, Crypto.Decrypt(encrypted, "session-key-2"));
        }
    }
}
