/*
 * Checks that StringCipher gets the clear text back and that a key changes the output, including
 * when a key is replaced by an empty one. Also checks how ServerResponse splits a colon-separated
 * line. The Encrypted helper builds a new cipher on each call, so no key set earlier can affect
 * its result.
 */
using Cipher;
using ConfigurationUi;
using Xunit;

namespace CardTestLibrary.Tests
{
    public class CipherTests
    {
        static string Encrypted(string key, string text)
        {
            var cipher = new StringCipher { Key = key, InClearText = text };
            Assert.True(cipher.Encrypt());
            return cipher.CryptedText;
        }

        [Fact]
        public void DecryptGivesBackWhatEncryptHid()
        {
            // The clear text has accented, currency and symbol characters, so the round trip
            // covers characters outside ASCII.
            const string clear = "Grüße aus Köln: 100 £, ½ © ÿ";
            string crypted = Encrypted("secret", clear);
            Assert.NotEqual(clear, crypted);
            // The same text under another key must give different cipher text.
            Assert.NotEqual(crypted, Encrypted("other", clear));

            var cipher = new StringCipher { Key = "secret", CryptedText = crypted };
            Assert.True(cipher.Decrypt());
            Assert.Equal(clear, cipher.InClearText);
        }

        [Fact]
        public void AnEmptyKeyAfterAnotherIsNoKey()
        {
            var cipher = new StringCipher { Key = "secret", InClearText = "plain text" };
            // Once set to empty, the key must act exactly like a cipher that never had one, which
            // the test checks against a fresh instance.
            cipher.Key = "";
            Assert.True(cipher.Encrypt());
            Assert.Equal(Encrypted("", "plain text"), cipher.CryptedText);
        }

        [Fact]
        public void ServerResponseReadsOnlyRespLines()
        {
            var response = new ServerResponse("resp:200:card-set-7:1");
            Assert.Equal(200, response.StatusCode);
            Assert.Equal("card-set-7", response.Payload);
            Assert.True(response.Succeeded);

            // Only a "resp" prefix is read. Any other prefix leaves a zero status and a null
            // payload, and the response counts as failed.
            response = new ServerResponse("error:500:broken:1");
            Assert.Equal(0, response.StatusCode);
            Assert.Null(response.Payload);
            Assert.False(response.Succeeded);
        }
    }
}
