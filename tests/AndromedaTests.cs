/*
 * Round-trip tests for Andromeda. Make gives each instance its own copy of the key and calls
 * initializeDelegateArray for both true and false before use. Each test checks that one operation
 * is undone by its partner, or that a key is stretched to the requested length.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace DALREZA.Tests
{
    public class AndromedaTests
    {
        private static Andromeda Make(byte[] key)
        {
            var andromeda = new Andromeda { Key = (byte[])key.Clone() };
            // Both directions are prepared, so one helper serves both sender and receiver.
            andromeda.initializeDelegateArray(true);
            andromeda.initializeDelegateArray(false);
            return andromeda;
        }

        [Fact]
        public void DecryptStartUndoesEncryptStart()
        {
            byte[] key = SHA512.HashData(Encoding.UTF8.GetBytes("My Secret Key"));
            // The cast wraps modulo 256: for example, i = 40 gives 280, which is stored as 24.
            byte[] data = Enumerable.Range(0, 1500).Select(i => (byte)(i * 7)).ToArray();

            Andromeda sender = Make(key);
            sender.inBuff = (byte[])data.Clone();
            sender.EncryptStart();
            Assert.NotEqual(data, sender.inBuff);

            // The receiver is a separate instance, so the round trip shares only the key with the
            // sender.
            Andromeda receiver = Make(key);
            receiver.inBuff = sender.inBuff;
            receiver.DecryptStart();
            Assert.Equal(data, receiver.inBuff);
        }

        [Fact]
        public void ActOnArrayDUndoesActOnArrayE()
        {
            byte[] data = { 0x01, 0x80, 0xf0, 0x3c, 0x00 };
            byte[] buffer = (byte[])data.Clone();
            Andromeda andromeda = new Andromeda();

            andromeda.actOnArrayE(ref buffer);
            Assert.NotEqual(data, buffer);
            andromeda.actOnArrayD(ref buffer);
            Assert.Equal(data, buffer);
        }

        [Fact]
        public void CreateLongKeyExternalStretchesToTheLengthAsked()
        {
            // SHA-512 yields 64 bytes, which the call must stretch to 200.
            byte[] key = SHA512.HashData(Encoding.UTF8.GetBytes("a"));

            new Andromeda().createLongKeyExternal(ref key, 200);

            Assert.Equal(200, key.Length);
        }
    }
}
