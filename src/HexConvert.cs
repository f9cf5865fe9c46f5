/*
 * Converts a file to a lowercase hex text file and back, optionally encrypting each block with a
 * key. Main validates arguments through processCommandLine, which fills static fields that doIt
 * then reads; doIt hashes the key, sets up an Andromeda instance, and streams the input in chunks
 * through convertToHex or convertFromHex. In the keyed path, encryption prepends random bytes
 * whose count is derived from the key, and decryption recomputes the same count by the same walk
 * over the key, so it knows how many hex characters to read and how many leading bytes to drop.
 * The shared randomIndex cursor must advance identically in both directions, so blocks must be
 * processed in file order.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace DALREZA
{
    class HexConvert
    {
        private static string result = string.Empty;
        public static string sKey = string.Empty;


        /// <summary>
        /// Plain bytes per block; without a key each block becomes 128 hex characters, and the
        /// ORIGINAL direction reads 128 characters to rebuild it.
        /// </summary>
        private const int readSize = 64;

        /// <summary>
        /// Cursor into cryptoKey shared by getRandomData and getRandomDataSizeForDecrypt; it starts
        /// at 0 in each run, so both directions step through the key the same way.
        /// </summary>
        public static int randomIndex = 0;

        private static string sDirection = string.Empty;
        private static string sOverwrite = string.Empty;
        /// <summary>
        /// Set before each block is read in the ORIGINAL direction and used afterwards by doDecrypt
        /// to strip that many leading bytes.
        /// </summary>
        private static int currentRandomSize = 0;
        private static string sInFile = string.Empty;
        private static string sOutFile = string.Empty;
        private static int readCount = 0;


        /// <summary>
        /// Held in static fields so doDecrypt can close both streams before ending the process.
        /// </summary>
        private static BinaryReader br = null;
        private static BinaryWriter bw = null;

        /// <summary>
        /// 64-byte SHA-512 digest of the key text, zeroed once conversion ends.
        /// </summary>
        public static byte[] cryptoKey;
        public static Andromeda androm;

        static void Main(string[] args)
        {
            string sMessage;

            Console.WriteLine("DALREZA Version 1.156b Copyright (c) 2015 Example Author. All rights reserved.");
            // With no arguments the usage text is printed and the process exits with code 0.
            if (args.Length == 0)
            {
                sMessage =
@"
DALREZA requires some command line parameters:
 
-in=file1 -out=file2 -direction=ascii|original -key=""keyvalue"" -overwrite=true|false
 

direction=ascii: Hexconvert will convert a file
from normal binary data to a HEX ASCII representation of that data.

direction=original: DALREZA will convert the HEX ASCII
data back to the original file.
 
-key=: The key is any series of values like ""Hi, I'm glad to meet you."" or
""a"" or ""123"". Anything. Doesn't matter how long, up to 32768 characters. 
Remember, if you use a key in one direction you have to use the same
key in the other. When creating the key you can, for greater security,
use ALT+numeric keypad to input unicode characters, greatly 
extending the domain of possible key values.

With the KEY parameter, your source file will be encrypted.

Note: the HEXASCII output will ALWAYS BE
twice the size of the original if unencrypted. When using
encryption, the output file will be much bigger.

Use DALREZA to convert binary files, like executables, to pure ascii,
and back again. As pure ascii they can be safety transmitted
over the internet either as attachments or in the body of the email.
 
On the receiving end just save the attachment and run DALREZA -direction=original
to get back the original file. 

The key can be any phrase, even one letter or number.

DALREZA will overwrite the output file with the overwrite=true parameter.

Sample command line:

dalreza -in=myresume.docx -out=myresume.dalreza -direction=ascii -key=""My Secret Key""

DALREZA will output myresume.dalreza, encrypted with the key ""My Secret Key"".

Sample reverse command line:

dalreza -in=myresume.dalreza -out=myresume-1.docx -direction=original -key=""My Secret key"" -overwrite=true

***********************************************
DALREZA WILL NOT OVERWRITE FILES UNLESS YOU INCLUDE 
THE -overwrite=true PARAMETER SOMEWHERE ON THE COMMAND LINE
***********************************************

Please visit hextool.example for more information.";


                Console.Write(sMessage);
                System.Environment.Exit(0);
            }
            string sMessage2 = string.Empty;
            if (!processCommandLine(args, out sMessage2))
            {
                Console.Write(sMessage2);
                return;
            }
            Console.WriteLine(doIt(args));
            androm = null;
            // sKey is still set here only when doIt returned before its own wipe (for example, a
            // missing input file), so this clears the key on those paths.
            if (sKey != string.Empty)
            {
                sKey = string.Empty;
                for (int q = 0; q < cryptoKey.Length; q++)
                {
                    cryptoKey[q] = 0;
                }
            }
            Environment.Exit(0);
        }
        private static bool processCommandLine(string[] args, out string Message)
        {
            Message = "";
            // Fewer than three arguments is rejected outright; the required values are still
            // checked one by one below.
            if (args.Length < 3)
            {
                Message = "Too few parameters:\n\rSample command line: in=file1 out=file1.dalreza -direction=ascii -key=\"my optional key\" -overwrite=true";
                return false;
            }
            // Prefixes match case-insensitively, unknown arguments are ignored, and a repeated
            // flag keeps its last value; direction and overwrite values are uppercased for the
            // comparisons that follow.
            for (int q = 0; q < args.Length; q++)
            {
                if (args[q].ToLower().StartsWith("-in="))
                {
                    sInFile = args[q].Substring("-in=".Length);
                }
                if (args[q].ToLower().StartsWith("-out="))
                {
                    sOutFile = args[q].Substring("-out=".Length);
                }
                if (args[q].ToLower().StartsWith("-key="))
                {
                    sKey = args[q].Substring("-key=".Length);
                }
                if (args[q].ToLower().StartsWith("-direction="))
                {
                    sDirection = args[q].Substring("-direction=".Length).ToUpper();
                }
                if (args[q].ToLower().StartsWith("-overwrite="))
                {
                    sOverwrite = args[q].Substring("-overwrite=".Length).ToUpper();
                }
            }
            if (sInFile == string.Empty)
            {
                Message = "An in file is required.";
                return false;
            }
            if (sOutFile == string.Empty)
            {
                Message = "An out file is required.";
                return false;
            }
            if (sKey != string.Empty)
            {
                if (sKey.Length > 32768)
                {
                    Message = "The key's size exceeds 32768 characters. Please use a shorter key.";
                    return false;
                }
            }
            if (sDirection == string.Empty || (sDirection.ToUpper() != "ASCII" && sDirection.ToUpper() != "ORIGINAL"))
            {
                Message = "A direction is required. Valid values are -direction=ascii or -direction=original";
                return false;
            }
            // An empty overwrite value is accepted and acts as false, since doIt only overwrites
            // when the value is exactly TRUE.
            if (sOverwrite != string.Empty && (sOverwrite.ToUpper() != "TRUE" && sOverwrite.ToUpper() != "FALSE"))
            {
                Message = "If you use the Overwrite parameter it must be true or false. The default is false.";
                return false;
            }
            return true;
        }

        private static string doIt(string[] args)
        {
            br = null;
            bw = null;

            // With a key, the digest and the Andromeda instance are prepared before any file is
            // opened; initializeDelegateArray is called once with true and once with false.
            if (sKey != string.Empty)
            {
                cryptoKey = GetCrypt(sKey);
                androm = new Andromeda();
                androm.Key = cryptoKey;
                androm.initializeDelegateArray(true);
                androm.initializeDelegateArray(false);
            }

            try
            {
                FileInfo fi = new FileInfo(sInFile);
                if (!fi.Exists)
                {
                    result = "Cannot find file " + sInFile;
                    return result;
                }
                FileInfo fiOut = new FileInfo(sOutFile);
                if (fiOut.Exists && sOverwrite != "TRUE")
                {
                    result = "Output file " + sOutFile + " exists. Please choose another output file name or use -overwrite=true.";
                    return result;
                }
                if (fi.Length == 0)
                {
                    result = "Cannot convert a file of 0 length";
                    return result;
                }

                // Hex text needs two characters per byte, so an odd-length input cannot be a valid
                // ORIGINAL source.
                if ((fi.Length % 2 != 0) && (sDirection == "ORIGINAL"))
                {
                    result = "The input file does not seem to be correct.";
                    return result;
                }

                br = new BinaryReader(File.Open(sInFile,FileMode.Open));
                // FileMode.Create truncates an existing output file, which is why the overwrite
                // check above must come first.
                bw = new BinaryWriter(File.Open(sOutFile,FileMode.Create));
                while (true)
                {
                    int currentReadSize = readSize;

                    // With a key, a block read back spans the random prefix plus 64 data bytes at
                    // two characters each; for a prefix of 12 that is (64 + 12) * 2 = 152
                    // characters. Without a key the prefix size is 0, giving 128.
                    if (sDirection == "ORIGINAL")
                    {
                        currentRandomSize = getRandomDataSizeForDecrypt();
                        currentReadSize = (readSize + currentRandomSize) * 2;
                    }
                    var array = br.ReadBytes(currentReadSize);
                    if (array.Length == 0) // no bytes read which means encountered end of file
                        break;

                    readCount++;

                    if (sDirection == "ASCII")
                    {
                        bw.Write(convertToHex(ref array));
                    }
                    else
                    {
                        // convertFromHex also decrypts and strips the prefix when a key is set.
                        bw.Write(convertFromHex(ref array));
                    }
                }

                bw.Flush();
                bw.Close();
                br.Close();

                bw = null;
                br = null;

                if (androm != null)
                {
                    androm.Key = null;
                    androm = null;
                }
                if (sDirection == "ASCII")
                {
                    result = "Done! Converted " + sInFile + " to an ascii format that can be easily emailed: " + sOutFile;
                }
                else
                {
                    result = "Done! Converted " + sInFile + " back to its original format: " + sOutFile;
                }

            }
            catch (Exception ex)
            {
                result = "failed: " + ex.Message;

                // Adds a hint when a hex parse error mentions unrecognizable digits, meaning the
                // input was not produced by the ASCII direction.
                if (ex.Message.Contains("recognizable digits"))
                {
                    result += " Source file is not a proper DALREZA file.";
                }
                if (bw != null)
                {
                    bw.Close();
                }
                if (br != null)
                {
                    br.Close();
                }
            }
            finally
            {
                // After success the fields were set to null, so this only closes streams left open
                // by an exception.
                if (bw != null)
                {
                    bw.Close();
                }
                if (br != null)
                {
                    br.Close();
                }

            }

            // Zeroes the digest in place so the key bytes do not stay in memory after conversion.
            if (sKey != string.Empty)
            {
                sKey = string.Empty;
                for (int q = 0; q < cryptoKey.Length; q++)
                {
                    cryptoKey[q] = 0;
                }
            }

            return result;
        }
        private static int getRandomDataSizeForDecrypt()
        {
            int iTotal = 0;
            int iTotalCounter = 0;
            if (sKey == string.Empty)
            {
                return 0; // no key, no random data
            }
            if (sDirection == "ASCII")
            {
                return 0; // no random data to skip when encrypting
            }
            // The window restarts at 0 when fewer than four positions remain. Each call sums three
            // consecutive key bytes and leaves randomIndex on the last one, so windows overlap by
            // one: the first call sums bytes 0 to 2, the next 2 to 4.
            if (randomIndex + 3 >= cryptoKey.Length)
                randomIndex = 0;
            while (randomIndex < cryptoKey.Length - 1)
            {
                iTotal += cryptoKey[randomIndex];
                iTotalCounter++;
                if (iTotalCounter == 3)
                    break;
                randomIndex++;
            }
            // The sum of three bytes is at most 765, so the prefix is 0 to 153 bytes; bytes 10, 20
            // and 30 give 60 / 5 = 12.
            return iTotal / 5;
        }
        private static byte[] getRandomData()
        {
            int iTotal = 0;
            int iTotalCounter = 0;
            // Same walk as getRandomDataSizeForDecrypt, so the nth encrypted block and the nth
            // decrypted block agree on the prefix length.
            if (randomIndex + 3 >= cryptoKey.Length)
                randomIndex = 0;
            while (randomIndex < cryptoKey.Length - 1)
            {
                iTotal += cryptoKey[randomIndex];
                iTotalCounter++;
                if ((iTotalCounter == 3))
                    break;
                randomIndex++;
            }
            iTotal = iTotal / 5;
            byte[] mybuffer = new byte[iTotal];
            RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
            // Fills the prefix with non-zero random bytes; the buffer is empty when the three key
            // bytes sum to less than 5.
            rngCsp.GetNonZeroBytes(mybuffer);
            return mybuffer;
        }
        private static void doEncrypt(ref byte[] data)
        {
            // encrypt using the key in cryptokey, first apply random data for every encryption pass
            if (data.Length == 0)
                return;

            // A fresh random prefix is drawn for every block, so identical plaintext blocks are
            // combined with different leading bytes.
            byte[] mybuffer = getRandomData();
            // now cat mybuffer in front of data
            byte[] mybuffer2 = new byte[mybuffer.Length + data.Length];
            Buffer.BlockCopy(mybuffer, 0, mybuffer2, 0, mybuffer.Length);
            Buffer.BlockCopy(data, 0, mybuffer2, mybuffer.Length, data.Length);

            // The prefixed buffer is handed over through inBuff and the result is read back from
            // the same property after EncryptStart.
            androm.inBuff = mybuffer2;
            androm.EncryptStart();
            data = androm.inBuff;
        }

        private static void doDecrypt(ref byte[] data)
        {
            if (sKey == string.Empty)
            {
                return;
            }
            if (data.Length == 0)
                return;
            if (data.Length - currentRandomSize == 0)
                return;
            // A decoded block shorter than the expected prefix cannot have come from this key;
            // streams are closed, the key is wiped and the process exits with code 1.
            if (data.Length < currentRandomSize)
            {
                Console.WriteLine("An error occurred: Perhaps the key is incorrect?");
                br.Close();
                bw.Close();
                br = null;
                bw = null;
                if (androm != null)
                {
                    androm.Key = null;
                    androm = null;
                }
                if (sKey != string.Empty)
                {
                    sKey = string.Empty;
                    for (int q = 0; q < cryptoKey.Length; q++)
                    {
                        cryptoKey[q] = 0;
                    }
                }
                System.Environment.Exit(1);
            }
            androm.inBuff = data;
            androm.DecryptStart();
            try
            {
                // Drops the first currentRandomSize bytes of the decoded block, leaving the 64 (or
                // fewer, for the last block) data bytes.
                byte[] mybuffer = new byte[data.Length - currentRandomSize];
                Buffer.BlockCopy(data, currentRandomSize, mybuffer, 0, data.Length - currentRandomSize);
                data = mybuffer;

            }
            catch (Exception)
            {
                Console.WriteLine("An error occurred: Perhaps the key is incorrect?");
                if (androm != null)
                {
                    androm.Key = null;
                    androm = null;
                }
                if (sKey != string.Empty)
                {
                    sKey = string.Empty;
                    for (int q = 0; q < cryptoKey.Length; q++)
                    {
                        cryptoKey[q] = 0;
                    }
                }
                // Exits with code 1 after wiping the key, so a failed decryption never returns to
                // doIt.
                System.Environment.Exit(1);
            }
        }

        private static byte[] GetCrypt(string text)
        {
            // SHA-512 always yields 64 bytes, so a key of any length from one character up to the
            // 32768 limit produces a 64-byte cryptoKey.
            SHA512 shaM = SHA512.Create();

            byte[] hashValue =
              shaM.ComputeHash(Encoding.UTF8.GetBytes(text));


            return hashValue;
        }
        private static byte[] convertToHex(ref byte[] array)
        {
            // Capacity is two characters per input byte; an encrypted block grows, and the builder
            // expands as needed.
            StringBuilder sb = new StringBuilder(array.Length * 2);
            if (sKey == string.Empty)
            {
                foreach (byte b in array)
                {
                    // Two lowercase hex digits per byte, so 10 becomes "0a" and 255 becomes "ff".
                    sb.AppendFormat("{0:x2}", b);
                }
            }
            else
            {
                // Encrypts first, then hex-encodes the prefixed result, so the hex covers the
                // random prefix too.
                doEncrypt(ref array);
                foreach (byte b in array)
                {
                    sb.AppendFormat("{0:x2}", b);
                }

            }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
        private static byte[] convertFromHex(ref byte[] array)
        {
            string s = string.Empty;
            // Each input byte becomes one character, which reproduces the text exactly because the
            // ASCII direction writes only hex digits.
            char[] chr = new char[array.Length];
            Array.Copy(array, chr, array.Length);
            s = new string(chr);

            int NumberChars = s.Length;

            byte[] decryptedArray = new byte[NumberChars / 2];

            // Parses each pair as base 16, so "4f" becomes 79; a non-hex character throws and
            // reaches the catch in doIt.
            for (int i = 0; i < NumberChars; i += 2)
                decryptedArray[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);


            // Runs after hex decoding, so decryption always sees raw bytes; without a key
            // doDecrypt returns the block unchanged.
            doDecrypt(ref decryptedArray);
            return decryptedArray;
        }

    }

}
