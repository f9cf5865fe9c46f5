// Stand-in for the Blowfish class that Andromeda.Encrypt54 and Decrypt54 call:
// it hands the work on to BouncyCastle's BlowfishEngine (package BouncyCastle.Cryptography).
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace DALREZA
{
    public class Blowfish
    {
        private const int blockSize = 8;
        private const int maxKeySize = 56;

        private readonly KeyParameter keyParameter;

        public Blowfish(byte[] key)
        {
            // BlowfishEngine takes keys of at most 56 bytes; Andromeda's stretched key is longer.
            keyParameter = new KeyParameter(key, 0, System.Math.Min(key.Length, maxKeySize));
        }

        public void Encipher(byte[] data, int length)
        {
            Process(true, data, length);
        }

        public void Decipher(byte[] data, int length)
        {
            Process(false, data, length);
        }

        private void Process(bool forEncryption, byte[] data, int length)
        {
            BlowfishEngine engine = new BlowfishEngine();
            engine.Init(forEncryption, keyParameter);
            for (int i = 0; i + blockSize <= length; i += blockSize)
            {
                engine.ProcessBlock(data, i, data, i);
            }
        }
    }
}
