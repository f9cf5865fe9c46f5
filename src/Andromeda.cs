/*
 * Scrambles a byte buffer in place by running one reversible step per buffer position, and
 * restores it by running the inverse steps from the last position to the first. The caller sets
 * Key and inBuff, fills a delegate table with initializeDelegateArray (true to encrypt, false to
 * decrypt), then calls EncryptStart or DecryptStart. Those first stretch Key to the buffer's
 * length with createLongKey, so a step can index Key by any buffer position. The dispatcher then
 * uses each key byte as an index into the 256-entry table and calls the chosen step with that
 * byte's position. The steps share helpers that pick byte subsets, masked bit planes and byte or
 * bit rotations, change them, and write them back to the same positions. The positions and
 * branches a step uses come from Key, the position and array lengths, so decryption needs the same
 * original key and buffer length.
 */
using System;
using System.Linq;
using System.Text;

namespace DALREZA
{
    /// <summary>
    /// Instances keep state between calls: a start call replaces Key with its stretched form when
    /// its length differs from inBuff's, and the delegate tables keep their entries until
    /// clearDelegateArray.
    /// </summary>
    public class Andromeda
    {
        /// <summary>
        /// Direction flags for madHatterTeaPartySwapMethod; any value other than cENCRYPT takes the
        /// decrypting branch.
        /// </summary>
        const int cENCRYPT = 0;
        const int cDECRYPT = 1;

        public int iTestMode = 0;

        public int iTestProcedure = -1;

        /// <summary>
        /// Each byte both picks a step from the tables and supplies that step's parameters. Steps
        /// also read Key[j] for index positions j of whatever array they act on, so Key must be at
        /// least as long as that array, which the stretch to inBuff's length provides for the full
        /// buffer and its sub-arrays.
        /// </summary>
        public byte[] Key;
        /// <summary>
        /// Transformed in place by EncryptStart and DecryptStart; its length fixes the stretched
        /// key length and therefore the number of dispatched steps.
        /// </summary>
        public byte[] inBuff;

        /// <summary>
        /// Written only when createLongKey catches an exception, and only if it is not null.
        /// </summary>
        public System.Text.StringBuilder log;  // Store Information for testing purposes

        public long counter;                  // Track algorithm steps for logging purposes

        public bool inTestMode;               // Are we operating in testmode
        /// <summary>
        /// Indexed by key byte value 0..255; initializeDelegateArray(true) fills every slot, and
        /// invoking a slot left null throws NullReferenceException.
        /// </summary>
        Encrypt[] encrypt = new Encrypt[256]; // Encryption delegate fucntions
        Decrypt[] decrypt = new Decrypt[256]; // Decryption delegate functions
        /// <summary>
        /// Both delegate types take the array to change and a position, which most steps use to
        /// index Key and the array itself.
        /// </summary>
        delegate void Decrypt(ref byte[] inB, int i);
        delegate void Encrypt(ref byte[] inB, int i);

        /// <summary>
        /// XORs xorBuff over the start of inB byte by byte; a xorBuff longer than inB leaves inB
        /// unchanged.
        /// </summary>
        void xor(ref byte[] inB, ref byte[] xorBuff)
        {
            if (xorBuff.Length > inB.Length)
                return;
            for (int x = 0; x < xorBuff.Length; x++)
            {
                inB[x] = (byte)(inB[x] ^ xorBuff[x]);
            }
        }

        void doXorDecrypt(ref byte[] inB)
        {
            byte[] xorBuff = new byte[inB.Length];
            xor(ref inB, ref xorBuff);
        }
        void doXorEncrypt(ref byte[] inB)
        {
            byte[] xorBuff = new byte[inB.Length];
            xor(ref inB, ref xorBuff);
        }

        /// <summary>
        /// Linear scan over the whole array, unfilled slots included.
        /// </summary>
        bool isValueinBuffer(byte value,ref int [] buffer)
        {
            for (int p = 0; p < buffer.Length; p++)
                if (buffer[p] == value)
                    return true;
            return false;
        }

        /// <summary>
        /// Builds the list of distinct nonzero key byte values that are at most inBLength, read
        /// from Key[start] onward in first-seen order, where start is the sum of the three key
        /// bytes at keyPosition. It returns false only when fewer than three key bytes remain at
        /// keyPosition. Key bytes 2, 3 and 4 give start 9, so the scan begins at Key[9]; a start at
        /// or past Key.Length yields an empty list but still returns true. Zero never enters the
        /// list, because isValueinBuffer also sees the array's unfilled slots, which hold 0.
        /// </summary>
        bool getMatrixOffsets(ref int[] matrixOffsets, int keyPosition,int inBLength)
        {
            if ((keyPosition + 3) > this.Key.Length)
                return false;

            int start = this.Key[keyPosition] + this.Key[keyPosition + 1] + this.Key[keyPosition + 2];
            matrixOffsets = new int[this.Key.Length];

            int p = 0;
            for (int x = start; x < this.Key.Length; x++)
            {
                if ((this.Key[x] <= inBLength) && !isValueinBuffer(this.Key[x],
                    ref matrixOffsets))
                {
                    matrixOffsets[p++] = this.Key[x];
                }
            }
            // Trims the array to the values found, so callers loop over real offsets only.
            Array.Resize<int>(ref matrixOffsets, p);
            return true;
        }

        /// <summary>
        /// Undoes Encrypt58 by gathering the same scattered bytes and applying Decrypt43 from the
        /// last matrix index down; each Encrypt43 call uses a different bit mask and sees the
        /// result of the previous call, so the inverses must run in reverse order.
        /// </summary>
        void Decrypt58(ref byte[] inB, int keyPosition)
        {
            byte[] matrix = new byte[1];
            int[] matrixOffsets = new int[this.Key.Length];

            if (getMatrixOffsets(ref matrixOffsets, keyPosition, inB.Length))
            {
                selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
                for (int i = matrix.Length - 1; i >= 0; i--)
                {
                    Decrypt43(ref matrix, i);
                }
                returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
            }
        }//end decrypt58

        // encrypt function of type Encrypt
        void Encrypt58(ref byte[] inB, int keyPosition)
        {
            byte[] matrix = new byte[1];
            int[] matrixOffsets = new int[this.Key.Length];

            // Gathers the bytes at keyPosition plus each listed offset, runs Encrypt43 with mask i
            // for every matrix index i in ascending order, then scatters the bytes back to the
            // positions they came from.
            if (getMatrixOffsets(ref matrixOffsets, keyPosition, inB.Length))
            {
                selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
                for (int i = 0; i < matrix.Length; i++)
                    Encrypt43(ref matrix, i);
                returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
            }
        }// end encrypt58

        // decrypt func
        void Decrypt57(ref byte[] inB, int keyPosition)
        {
            byte[] matrix = new byte[1];
            int[] matrixOffsets = new int[this.Key.Length];

            // Same gather and scatter as Decrypt58, with Decrypt20 run from the last matrix index
            // down to undo Encrypt57's ascending Encrypt20 calls.
            if (getMatrixOffsets(ref matrixOffsets, keyPosition, inB.Length))
            {
               selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
               for (int i = matrix.Length - 1; i >= 0; i--)
               {
                   Decrypt20(ref matrix, i);
               }
               returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
            }
        }//end decrypt57

        // encrypt function of type Encrypt
        void Encrypt57(ref byte[] inB, int keyPosition)
        {
            // Same gather and scatter as Encrypt58, but applies Encrypt20 at every matrix index in
            // ascending order.
            byte[] matrix = new byte[1];
            int[] matrixOffsets = new int[this.Key.Length];

            // select the "matrix"
            if (getMatrixOffsets(ref matrixOffsets, keyPosition, inB.Length))
            {
                selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
                for (int i = 0; i < matrix.Length; i++)
                {
                    Encrypt20(ref matrix, i);
                }
                returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, keyPosition);
            }
        } // end encrypt57

        void Encrypt59(ref byte[] inB, int pos)
        {
        }

        void Decrypt59(ref byte[] inB, int pos)
        {

        }

        /// <summary>
        /// Rotates each byte's high nibble left and its low nibble right by one bit inside the
        /// nibble; Decrypt62 turns each nibble the other way.
        /// </summary>
        void Encrypt62(ref byte[] inB, int k)
        {
            doMixRolRorOnArray(ref inB);

        }
        void Decrypt62(ref byte[] inB, int k)
        {
            doMixRorRolOnArray(ref inB);
        }

        /// <summary>
        /// Undoes Encrypt61 by rotating both nibbles of each byte right one bit.
        /// </summary>
        void Decrypt61(ref byte[] inB, int k)
        {
            doROROnArray(ref inB);
        }

        void Encrypt61(ref byte[] inB, int k)
        {
            doROLOnArray(ref inB);
        }

        /// <summary>
        /// Treats the bytes picked by getMatrixOffsets as one bit string and rotates it left by one
        /// bit. Offsets that land past the end of inB are skipped by both the gather and the
        /// scatter, so the same bytes are read and written.
        /// </summary>
        void Encrypt60(ref byte[] inB,
            int pos)
        {
            // Positions in the last two bytes do nothing, and Decrypt60 applies the same guard, so
            // the two sides stay matched.
            if (pos > inB.Length - 3)
                return;

            byte[]
                matrix = new byte[1];
            int[] matrixOffsets = new int[this.Key.Length];
            if (getMatrixOffsets(ref matrixOffsets, pos, inB.Length))
            {
                selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, pos);
                rotateArrayLeftAsBits(ref matrix);
                returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, pos);
            }
            
        }

        /// <summary>
        /// Rotates the same gathered bytes right by one bit, undoing Encrypt60.
        /// </summary>
        void Decrypt60(ref byte[] inB,
            int pos)
        {
            if (pos > inB.Length - 3)
                return;

            byte[]
                matrix = new byte[1];

            int[] matrixOffsets = new int[this.Key.Length];

            if (getMatrixOffsets(ref matrixOffsets, pos, inB.Length))
            {
                selectMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, pos);
                rotateArrayRightAsBits(ref matrix);
                returnMatrixNonContig(ref matrix, ref inB, ref matrixOffsets, pos);
            }
        }

        /// <summary>
        /// Writes the matrix back in the order selectMatrixNonContig read it and skips the same
        /// out-of-range offsets, so each byte returns to its source position. The offsets are
        /// distinct, so no position is written twice.
        /// </summary>
        bool returnMatrixNonContig(ref byte[] matrix, ref byte[] inB, ref int[] matrixOffsets, int offset)
        {
            int matrixPosition = 0;
            for (int i = 0; i < matrixOffsets.Length; i++)
            {
                if (matrixOffsets[i] + offset <= inB.Length - 1)
                    inB[matrixOffsets[i] + offset] = matrix[matrixPosition++];
            }
            return true;
        }

        /// <summary>
        /// Copies inB[offset + matrixOffsets[i]] for each listed offset that lands inside inB, in
        /// list order, then trims matrix to the number copied. For example, offsets 5, 40 and 9
        /// with offset 2 and a 20-byte inB read inB[7] and inB[11] and skip 42. The false return
        /// for an empty list is tested before the trim; callers ignore the result.
        /// </summary>
        bool selectMatrixNonContig(ref byte[] matrix, ref byte[] inB, ref int[] matrixOffsets, int offset)
        {
            matrix = new byte[matrixOffsets.Length];
            int matrixPosition = 0;
            for (int i = 0; i < matrixOffsets.Length; i++)
            {
                if (matrixOffsets[i] + offset <= inB.Length - 1)
                    matrix[matrixPosition++] = inB[matrixOffsets[i] + offset];
            }
            if (matrix.Length < 1)
                return false;
            Array.Resize<byte>(ref matrix, matrixPosition);
            return true;
        }

        /// <summary>
        /// Selects a windowed run of bytes driven by three key bytes: Key[kp] gives the start
        /// offset, Key[kp+1] the run length x, and Key[kp+2] the window size. The offset is
        /// quartered until it is at most 32 and must be at least 4. x must start at 16 or more, is
        /// quartered until at most 96, and must stay below a window of at least 32. inB needs at
        /// least 32 bytes past the offset. Reading starts at inB[kp + offset] and stops before
        /// inB's last byte or when offset + i reaches the window size.
        /// </summary>
        bool selectMatrix(ref byte[] matrix, ref byte[] inB, int keyPosition)
        {
            if ((keyPosition + 3) > this.Key.Length)
                return false;

            if (inB.Length <= keyPosition + 1)
                return false;

            int x = this.Key[keyPosition + 1];
            int offset = this.Key[keyPosition];
            int matrixLength = this.Key[keyPosition + 2];

            int offsetBase = keyPosition;

            // For example 200 becomes 50 and then 12; values up to 32 stay as they are.
            while (offset > 32)
            {
                offset /= 4;
            }
            if (offset < 4)
                return false;

            if (((inB.Length - offset) < 32))
                return false;

            if (x < 16)
                return false;

            if (matrixLength < 32)
                return false;

            // For example 255 becomes 63; the x < 16 test above sees the value before this
            // reduction.
            while (x > 96)
            {
                x /= 4;
            }

            if (x >= matrixLength)
                return false;

            matrix = new byte[matrixLength];

            int passThroughY = 0;
            int matrixPosition = 0;
            // Copies x + 1 bytes in the first run and x bytes in each later run, and after each
            // run jumps i by offset, skipping offset - 1 bytes. With offset 12, x 20 and window 40
            // at keyPosition 0 in a 100-byte inB, i must stay below 28. It copies inB[12..32],
            // reaches passThroughY 20 at i 20, jumps to 32 and stops with 21 bytes.
            for (int i = 0; i < matrixLength; )
            {
                if ((offsetBase + offset + i) >= (inB.Length - 1) ||
                    ((offset + i) >= (matrixLength)))
                    break;
                matrix[matrixPosition] = inB[offsetBase + offset + i];
                if (passThroughY == x)
                {
                    passThroughY = 0;
                    i += offset;
                }
                else
                    i++;
                matrixPosition++;
                passThroughY++;
            } // end for i
            // Trims to the bytes copied; returnMatrix repeats the same walk, so its write count
            // matches this length.
            Array.Resize<byte>(ref matrix, matrixPosition);
            if (matrix.Length == 0)
                return false;
            else
                return true;
        } // end function

        /// <summary>
        /// Repeats selectMatrix's walk with the same reductions and stop conditions, writing each
        /// matrix byte back to the position it was read from. It does not repeat selectMatrix's
        /// validity checks. Callers therefore call it only after selectMatrix returned true for the
        /// same inB length and keyPosition, and the matrix must keep the length selectMatrix gave
        /// it.
        /// </summary>
        void returnMatrix(ref byte[] matrix, ref byte[] inB,
            int keyPosition)
        {
            if ((keyPosition + 3) > this.Key.Length)
                return;
            int x = this.Key[keyPosition + 1];
            int offset = this.Key[keyPosition];
            int matrixLength = this.Key[keyPosition + 2];

            int offsetBase = keyPosition;
            int i, passThroughY;
            passThroughY = i = 0;
            while (x > 96)
            {
                x /= 4;
            }

            while (offset > 32)
            {
                offset /= 4;
            }
            int y = 0;

            for (i = passThroughY = y = 0; i < matrixLength; )
            {
                if ((offsetBase + offset + i) >= (inB.Length - 1))
                    break;
                if (offset + i >= matrixLength)
                    return;
                inB[offsetBase + offset + i] = matrix[y];
                if (passThroughY == x)
                {
                    passThroughY = 0;
                    i += offset;
                }
                else
                    i++;
                y++;
                passThroughY++;
            } // end for i
        } // end function

        /// <summary>
        /// Runs key rounds of a one-bit left rotation of the whole array followed by XOR with Key,
        /// where key is the step's position. The step at position 0 changes nothing, and later
        /// positions do more rounds. Decrypt39 runs the same number of inverse rounds.
        /// </summary>
        void Encrypt39(ref byte[] inB,
            int key)
        {
            for (int i = 0; i < key; i++)
                rotateArrayLeftAsBitsWithXor(ref inB);
        }

        void Decrypt39(ref byte[] inB,
            int key)
        {
            for (int i = 0; i < key; i++)
                rotateArrayRightAsBitsWithXor(ref inB);
        }

        /// <summary>
        /// Rotates first and XORs second; the right-hand variant XORs first, so each of its rounds
        /// undoes one of these. Key must be at least as long as inB.
        /// </summary>
        void rotateArrayLeftAsBitsWithXor(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;
            rotateArrayLeftAsBits(ref inB);
            for (int c = 0; c < inB.Length; c++)
                inB[c] ^= this.Key[c];
        }// end function

        void rotateArrayRightAsBitsWithXor(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;

            for (int c = 0; c < inB.Length; c++)
                inB[c] ^= this.Key[c];

            rotateArrayRightAsBits(ref inB);
        }// end function

        /// <summary>
        /// Bitwise complement undoes itself, so both directions call negateArray.
        /// </summary>
        void Encrypt46(ref byte[] inB,
            int k)
        { negateArray(ref inB); }

        void Decrypt46(ref byte[] inB,
            int k)
        { negateArray(ref inB); }

        void negateArray(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length; x++)
                inB[x] = (byte)~inB[x];
        }
        /// <summary>
        /// Shifts the array left by one bit as one bit string, with byte 0 first. Each byte moves
        /// up one bit and takes the top bit of the next byte, and the top bit of byte 0 wraps into
        /// the bottom bit of the last byte. For example 0x80 0x01 becomes 0x00 0x03, and a one-byte
        /// array is simply rotated left one bit. Top and Bottom are separate arrays, so every carry
        /// is read before any byte changes.
        /// </summary>
        void rotateArrayLeftAsBits(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;

            byte[] Top = new byte[inB.Length],
                Bottom = new byte[inB.Length];

            for (int i = 0; i < inB.Length; i++)
            {
                if ((inB[i] & 0x80) == 0X80)
                    Bottom[i] = 0x01;
                Top[i] = (byte)(inB[i] << 1);
            }
            for (int i = 1; i < inB.Length; i++)
                Top[i - 1] |= Bottom[i];
            Top[inB.Length - 1] |= Bottom[0];
            System.Buffer.BlockCopy(Top, 0, inB, 0, inB.Length);
        }// end function

        /// <summary>
        /// Inverse of rotateArrayLeftAsBits. Each byte moves down one bit and takes the bottom bit
        /// of the previous byte as its top bit, and the last byte's bottom bit wraps into byte 0,
        /// so 0x00 0x03 becomes 0x80 0x01.
        /// </summary>
        void rotateArrayRightAsBits(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;
            byte[] Top = new byte[inB.Length],
                Bottom = new byte[inB.Length];

            for (int i = 0; i < inB.Length; i++)
            {
                if ((inB[i] & 0x01) == 0X01)
                    Bottom[i] = 0X80;
                Top[i] = (byte)(inB[i] >> 1);
            }
            for (int i = 0; i < inB.Length - 1; i++)
                Top[i + 1] |= Bottom[i];
            Top[0] |= Bottom[inB.Length - 1];
            System.Buffer.BlockCopy(Top, 0, inB, 0, inB.Length);
        }// end fucntion

        /// <summary>
        /// Moves every byte up one index and the last byte to index 0, so a b c becomes c a b;
        /// rotateArrayRight moves them the other way, and each undoes the other.
        /// </summary>
        void rotateArrayLeft(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;

            byte b;

            b = inB[inB.Length - 1];
            for (int i = inB.Length - 1; i > 0; i--)
            {
                inB[i] = inB[i - 1];
            }
            inB[0] = b;
        }// end fucntion

        /// <summary>
        /// Moves every byte down one index and the first byte to the end, so a b c becomes b c a.
        /// </summary>
        void rotateArrayRight(ref byte[] inB)
        {
            if (inB.Length == 0)
                return;

            byte b;

            b = inB[0];
            for (int i = 1; i < inB.Length; i++)
            {
                inB[i - 1] = inB[i];
            }
            inB[inB.Length - 1] = b;
        }// end fucntion

        /// <summary>
        /// A Count of zero or less leaves the array unchanged; each pass is a full one-bit
        /// rotation.
        /// </summary>
        void rotateArrayRightAsBitsCount(ref byte[] inB, int Count)
        {
            for (int i = 0; i < Count; i++)
                rotateArrayRightAsBits(ref inB);
        }

        void rotateArrayLeftAsBitsCount(ref byte[] inB, int Count)
        {
            for (int i = 0; i < Count; i++)
                rotateArrayLeftAsBits(ref inB);
        }

        void rotateArrayRightAsBitsCountwithXor(ref byte[] inB, int Count)
        {
            for (int i = 0; i < Count; i++)
                rotateArrayRightAsBitsWithXor(ref inB);
        }


        void rotateArrayLeftAsBitsCountwithXor(ref byte[] inB, int Count)
        {
            for (int i = 0; i < Count; i++)
                rotateArrayLeftAsBitsWithXor(ref inB);
        }


        /// <summary>
        /// Rebuilds each byte as the OR of the two arrays, discarding inB's old contents; both
        /// arrays must be at least as long as inB.
        /// </summary>
        void returnBitsNoClear(ref byte[] bitArrayTop, ref byte[] bitArrayBottom, ref byte[] inB)
        {

            for (int i = 0; i < inB.Length; i++)
            {
                inB[i] = 0;
                inB[i] |= bitArrayTop[i];
                inB[i] |= bitArrayBottom[i];
            }
        }

        // return bits to their locations
        void returnBits
            (ref byte[] bitArray, ref byte[] inB, byte Mask)
        {
            // negate byte
            Mask = (byte)~Mask;
            // Clears the masked bits of each byte and ORs in the saved bits, leaving the unmasked
            // bits as they were. This restores a clean bit plane only when bitArray has nothing
            // outside the mask, which holds for callers that only reorder the entries of a getBits
            // result.
            for (int i = 0; i < inB.Length; i++)
            {
                inB[i] &= Mask;
                inB[i] |= bitArray[i];
            }
        }

        /// <summary>
        /// Returns a new array holding only the masked bits of each byte. Steps pass their position
        /// cast to byte as the mask, so position 3 selects bits 0 and 1, and positions that are
        /// multiples of 256 give mask 0 and change nothing.
        /// </summary>
        byte[] getBits(ref byte[] inB, byte Mask)
        {
            byte[] bitArray = new byte[inB.Length];

            for (int i = 0; i < inB.Length; i++)
            {
                bitArray[i] = (byte)(inB[i] & Mask);
            }

            return bitArray;

        }

        /// <summary>
        /// Moves the masked bit plane one entry along the array, with the last byte's bits going to
        /// byte 0, and leaves the other bits in place; at position 3 only bits 0 and 1 of each byte
        /// move.
        /// </summary>
        void Encrypt36(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);
            rotateArrayLeft(ref bitArray);
            returnBits(ref bitArray, ref inB, (byte)k);
        }

        void Decrypt36(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);
            rotateArrayRight(ref bitArray);
            returnBits(ref bitArray, ref inB, (byte)k);

        }

        /// <summary>
        /// The reversal uses a Count equal to the array length starting at index k, which
        /// reverseBytes carries out only when k is 0, so at other positions only the rotation
        /// applies. Decrypt37 undoes the rotation before the reversal.
        /// </summary>
        void Encrypt37(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);
            reverseBytes(ref bitArray, bitArray.Length, k);
            rotateArrayLeft(ref bitArray);
            returnBits(ref bitArray, ref inB, (byte)k);
        }

        void Decrypt37(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);
            rotateArrayRight(ref bitArray);
            reverseBytes(ref bitArray, bitArray.Length, k);

            returnBits(ref bitArray, ref inB, (byte)k);

        }

        /// <summary>
        /// The reversal spans all entries but one, starting at index k, so it acts only at
        /// positions 0 and 1; Decrypt38 undoes the rotation first.
        /// </summary>
        void Encrypt38(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);

            reverseBytes(ref bitArray, bitArray.Length - 1, k);
            rotateArrayLeft(ref bitArray);

            returnBits(ref bitArray, ref inB, (byte)k);

        }

        void Decrypt38(ref byte[] inB, int k)
        {

            byte[] bitArray = getBits(ref inB, (byte)k);

            rotateArrayRight(ref bitArray);
            reverseBytes(ref bitArray, bitArray.Length - 1, k);

            returnBits(ref bitArray, ref inB, (byte)k);

        }

        /// <summary>
        /// Reverses, rotates and applies the key-driven adjacent swaps to the masked bit plane;
        /// Decrypt45 runs the three inverses in the opposite order.
        /// </summary>
        void Encrypt45(ref byte[] inB, int k)
        {
            byte[] bitArray = (getBits(ref inB, (byte)k));

            // Reverse the array
            reverseBytes(ref bitArray, bitArray.Length, k);
            // rotate the array to bring the most significant bit to the front of the array
            rotateArrayLeft(ref bitArray);

            AdjacentSwapEncrypt(ref bitArray);
            returnBits(ref bitArray, ref inB, (byte)k);

        }

        void Decrypt45(ref byte[] inB, int k)
        {

            byte[] bitArray = (getBits(ref inB, (byte)k));

            // undo the swap
            AdjacentSwapDecrypt(ref bitArray);

            // rotate the array to bring the least significant bit to the front of the array
            rotateArrayRight(ref bitArray);

            // unreverse the bits
            reverseBytes(ref bitArray, bitArray.Length, k);

            returnBits(ref bitArray, ref inB, (byte)k);


        }
        /// <summary>
        /// Reversal undoes itself, so Encrypt42 and Decrypt42 are the same; as in Encrypt38 the
        /// reversal acts only at positions 0 and 1.
        /// </summary>
        void Encrypt42(ref byte[] inB, int keyPosition)
        {
            byte[]
                bArray =
                    (getBits(ref inB, (byte)keyPosition));

            // reverse the bits
            reverseBytes(ref bArray, bArray.Length - 1, keyPosition);

            returnBits(ref bArray, ref inB, (byte)keyPosition);
        }

        void Decrypt42(ref byte[] inB, int keyPosition)
        {
            byte[]
                bArray =
                    (getBits(ref inB, (byte)keyPosition));

            // un-reverse the bits
            reverseBytes(ref bArray, bArray.Length - 1, keyPosition);

            returnBits(ref bArray, ref inB, (byte)keyPosition);

        }

        /// <summary>
        /// Same transform as Encrypt36. Encrypt58 and Encrypt44 call it once for every matrix
        /// index, so each call moves a different bit plane.
        /// </summary>
        void Encrypt43(ref byte[] inB, int keyPosition)
        {
            byte[]
                bArray =
                    (getBits(ref inB, (byte)keyPosition));
            rotateArrayLeft(ref bArray);
            returnBits(ref bArray, ref inB, (byte)keyPosition);

        }

        void Decrypt43(ref byte[] inB, int keyPosition)
        {
            byte[]
                bArray =
                    (getBits(ref inB, (byte)keyPosition));
            rotateArrayRight(ref bArray);
            returnBits(ref bArray, ref inB, (byte)keyPosition);

        }

        /// <summary>
        /// Applies Encrypt20 at every index of the windowed matrix in ascending order, then writes
        /// the matrix back. Decrypt40 applies Decrypt20 from the last index down, because each
        /// Encrypt20 call rotates the whole matrix and later calls see the earlier results.
        /// </summary>
        void Encrypt40(ref byte[] inB, int keyPosition)
        {
            // Positions in the last two bytes are skipped, with the same guard on the decrypt
            // side.
            if (keyPosition >= (inB.Length - 2))
                return;

            byte[]
                matrix = new byte[1];

            if (!selectMatrix(ref matrix, ref inB, keyPosition))
                return;
            for (int i = 0; i < matrix.Length; i++)
            {
                Encrypt20(ref matrix, i);
            }
            returnMatrix(ref matrix, ref inB, keyPosition);
        }

        void Decrypt40(ref byte[] inB, int keyPosition)
        {
            if (keyPosition >= (inB.Length - 2))
                return;

            byte[]
                matrix = new byte[1];
            if (!selectMatrix(ref matrix, ref inB, keyPosition))
                return;
            for (int i = matrix.Length - 1; i >= 0; i--)
                Decrypt20(ref matrix, i);

            returnMatrix(ref matrix, ref inB, keyPosition);
        }

        /// <summary>
        /// Undoes Encrypt44 by running Decrypt43 from the last matrix index down; nothing is
        /// written back when selectMatrix fails.
        /// </summary>
        void Decrypt44(ref byte[] inB, int keyPosition)
        {
            byte[]
                matrix = new byte[1];
            if (selectMatrix(ref matrix, ref inB, keyPosition))
            {
                for (int i = matrix.Length - 1; i >= 0; i--)
                    Decrypt43(ref matrix, i);
   
            returnMatrix(ref matrix, ref inB, keyPosition);
            }
        }

        /// <summary>
        /// Runs Encrypt43 at every index of the windowed matrix in ascending order, so Decrypt44
        /// has to run Decrypt43 from the last index down.
        /// </summary>
        void Encrypt44(ref byte[] inB, int keyPosition)
        {
            // Placeholder only: selectMatrix replaces it on success, and on failure the method
            // returns without using it.
            byte[] matrix = new byte[2];
            if (selectMatrix(ref matrix, ref inB, keyPosition))
            {
                for (int i = 0; i < matrix.Length; i++)
                    Encrypt43(ref matrix, i);
            
                returnMatrix(ref matrix, ref inB, keyPosition);
            }
        }

        /// <summary>
        /// XORs every windowed byte with the low 8 bits of keyPosition; XOR with the same value
        /// undoes itself, so Decrypt41 is identical.
        /// </summary>
        void Encrypt41(ref byte[] inB, int keyPosition)
        {
            byte[] matrix = new byte[1];
            if (selectMatrix(ref matrix, ref inB, keyPosition))
            {
                for (int i = 0; i < matrix.Length; i++)
                    matrix[i] = XOR(matrix[i], (byte)keyPosition);
                returnMatrix(ref matrix, ref inB, keyPosition);
            }

        }

        void Decrypt41(ref byte[] inB, int keyPosition)
        {
            byte[]
                matrix = new byte[1];

            if (selectMatrix(ref matrix, ref inB, keyPosition))
            {
                for (int i = 0; i < matrix.Length; i++)
                    matrix[i] = XOR(matrix[i], (byte)keyPosition);

                returnMatrix(ref matrix, ref inB, keyPosition);
            }
        }


        /// <summary>
        /// Reorders the array as numBlocks blocks of Length / numBlocks bytes plus a remainder of
        /// Length % numBlocks. Encrypting reads remainder, blocks 1 to numBlocks - 1 and then block
        /// 0 from the front, and writes block 0, the middle blocks and the remainder. The leading
        /// remainder moves to the end and the last block to the front. Decrypting reads that layout
        /// and writes the original one. With 22 bytes and 4 blocks (size 5, remainder 2), bytes
        /// 0..21 become 17..21, 2..16, 0, 1.
        /// </summary>
        void madHatterTeaPartySwapMethod(ref byte[]
            inB, int direction, int numBlocks)
        {
            if (numBlocks == 0)
                return;

            byte[][] inBlocks;
            byte[] remainder = null;
            int mod = inB.Length % numBlocks;

            if (inB.Length < 20) return; // avoid too short arrays 

            inBlocks = new byte[numBlocks][];

            int i;
            for (i = 0; i < numBlocks; i++)
            {
                // When numBlocks exceeds the length, every block is empty and the remainder is the
                // whole array, which is copied back unchanged.
                inBlocks[i] = new byte[inB.Length / numBlocks];
            }
            int n = 0;

            byte[] outBytes = new byte[inB.Length];

            if (direction == cENCRYPT)
            {
                if (mod > 0)
                {
                    remainder = new byte[mod];
                    n = 0;

                    for (; n < mod; n++)
                    {
                        remainder[n] = inB[n];
                    }
                }

                for (int z = 1; z < inBlocks.Length; z++)
                {
                    for (int y = 0; y < (inB.Length / numBlocks); y++)
                    {
                        inBlocks[z][y] = inB[n++];
                    }
                }

                for (int x = 0; x < (inB.Length / numBlocks); x++)
                {
                    inBlocks[0][x] = inB[n++];
                }
                n = 0;
                for (int z = 0; z < inBlocks.Length; z++)
                {
                    for (int x = 0; x < inBlocks[z].Length; x++)
                    {
                        outBytes[n++] = inBlocks[z][x];
                    }
                }
                if (mod > 0)
                {
                    for (int x = 0; x < remainder.Length; x++)
                    {
                        outBytes[n++] = remainder[x];
                    }
                }
                // Copies element by element, so the caller's array object is changed rather than
                // replaced.
                for (int x = 0; x < inB.Length; x++)
                {
                    inB[x] = outBytes[x];
                }
                return;
            }
            else // DECRYPTING
            {
                for (int z = 0; z < inBlocks.Length; z++)
                {
                    for (int x = 0; x < (inB.Length / numBlocks); x++)
                    {
                        inBlocks[z][x] = inB[n++];
                    }
                }
                if (mod > 0)
                {
                    remainder = new byte[mod];
                    for (int x = 0; x < remainder.Length; x++)
                    {
                        remainder[x] = inB[n++];
                    }
                }
                n = 0;
                if (mod > 0)
                {
                    for (int x = 0; x < remainder.Length; x++)
                    {
                        outBytes[n++] = remainder[x];
                    }
                }
                for (int z = 1; z < inBlocks.Length; z++)
                {
                    for (int x = 0; x < inBlocks[z].Length; x++)
                    {
                        outBytes[n++] = inBlocks[z][x];
                    }
                }
                for (int x = 0; x < (inB.Length / numBlocks); x++)
                {
                    outBytes[n++] = inBlocks[0][x];
                }
                for (int x = 0; x < inB.Length; x++)
                {
                    inB[x] = outBytes[x];
                }
            }
        }

        /// <summary>
        /// Rotates the whole array left by Key[k] % 8 bits, from 0 to 7; Decrypt25 rotates right by
        /// the same count.
        /// </summary>
        void Encrypt25(ref byte[] inB, int k)
        {

            rotateArrayLeftAsBitsCount(ref inB, Key[k] % 8);
            return;
        }

        void Decrypt25(ref byte[]
            inB, int k)
        {

            rotateArrayRightAsBitsCount(ref inB, Key[k] % 8);
        }

        /// <summary>
        /// Undoes Encrypt24 by walking the same positions from last to first and rotating each
        /// strided subset right.
        /// </summary>
        void Decrypt24(ref byte[]
            inB, int k)
        {
            int loopLimit = 0;

            if (Key[k] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[k];

            for (int i = loopLimit - 1; i >= 0; i--)
            {
                // The test depends only on Key and k, so both directions pick the same positions.
                // Key[i] > k also keeps the stride at least 1, so selectBytes never returns null
                // here.
                if (Key[i] > k)
                {
                    byte[] mat = selectBytes(ref inB, Key[i]);
                    if (mat != null)
                    {
                        rotateArrayRightAsBits(ref mat);
                        returnBytes(ref inB, ref mat, Key[i]);
                    }
                }

            }

        }
        /// <summary>
        /// For each of the first min(Key[k], Length) positions i with Key[i] &gt; k, takes every
        /// Key[i]-th byte from index 0, rotates those bytes left by one bit as a single bit string,
        /// and writes them back. The subsets overlap, since byte 0 belongs to every one, so
        /// Decrypt24 must undo them in reverse order.
        /// </summary>
        void Encrypt24(ref byte[]
            inB, int k)
        {
            int loopLimit = 0;
            int i = 0;
            if (Key[k] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[k];
            for (i = 0; i < loopLimit; i++)
            {
                if (Key[i] > k)
                {
                    byte[] mat = selectBytes(ref inB, Key[i]);
                    if (mat != null)
                    {
                        rotateArrayLeftAsBits(ref mat);
                        returnBytes(ref inB, ref mat, Key[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes Encrypt53's key-driven adjacent swaps on the bit plane masked by (byte)k.
        /// </summary>
        void Decrypt53(ref byte[] inB,
            int k)
        {
            byte[]
                bArray =
                    (getBits(ref inB, (byte)k));
            AdjacentSwapDecrypt(ref bArray);
            returnBits(ref bArray, ref inB, (byte)k);
        }

        void Encrypt53(ref byte[] inB,
            int k)
        {

            byte[]
                bArray =
                    (getBits(ref inB, (byte)k));
            AdjacentSwapEncrypt(ref bArray);
            returnBits(ref bArray, ref inB, (byte)k);
        }

        void Decrypt23(ref byte[] inB,
            int k)
        {
            // ---------------------------
            // Experimental function to combine encryption methods
            int delegateIndex = this.Key[k];

            byte[]
                  bArray =
                    (getBits(ref inB, (byte)k));

            // Decrypt1 runs first because Encrypt23 runs Encrypt1 last; the chosen step is undone
            // afterwards.
            Decrypt1(ref bArray, k);

            // Indices 130..134 map back to this method, so a table call here would recurse forever
            // at the same k. Every table lookup in this class pairs Key[p] with position p, so
            // this method is reached at k only when Key[k] is in that range.
            if ((delegateIndex >= 130) && (delegateIndex < 135))
            {// skip function Decrypt23
                returnBits(ref bArray, ref inB, (byte)k);
                return;
            }
            decrypt[delegateIndex](ref bArray, k);
            returnBits(ref bArray, ref inB, (byte)k);

        }

        /// <summary>
        /// Runs a second table step chosen by Key[k] and then Encrypt1 on the bit plane masked by
        /// (byte)k, and writes the plane back. Key bytes 130..134 select this method itself, so for
        /// them only Encrypt1 runs.
        /// </summary>
        void Encrypt23(ref byte[]
            inB, int k)
        {
            int delegateIndex = this.Key[k];

            byte[]
                bArray =
                    (getBits(ref inB, (byte)k));

            if ((delegateIndex >= 130) && (delegateIndex < 135))
            {// skip function Encrypr23
                Encrypt1(ref bArray, k);
                returnBits(ref bArray, ref inB, (byte)k);
                return;
            }
            encrypt[delegateIndex](ref bArray, k);
            Encrypt1(ref bArray, k);
            returnBits(ref bArray, ref inB, (byte)k);

        }

        /// <summary>
        /// Like Encrypt24, but each strided subset is rotated by one whole byte with
        /// rotateArrayLeft (the last sampled byte moves to the front) instead of by one bit.
        /// </summary>
        void Encrypt26(ref byte[]
            inB, int k)
        {
            byte[] mat;
            int loopLimit = 0;

            if (Key[k] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[k]; for (int i = 0;
                    i < loopLimit; i++)
            {
                if (Key[i] > k)
                {
                    mat = selectBytes(ref inB, Key[i]);
                    if (mat != null)
                    {
                        rotateArrayLeft(ref mat);
                        returnBytes(ref inB, ref mat, Key[i]);
                    }
                }

            }
        }

        /// <summary>
        /// Undoes Encrypt26 with the same positions walked from last to first and rotateArrayRight
        /// on each subset.
        /// </summary>
        void Decrypt26(ref byte[]
            inB, int k)
        {

            byte[] mat;
            int loopLimit = 0;

            if (Key[k] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[k]; for (int i = loopLimit - 1;
                    i >= 0; i--)
            {
                if (Key[i] > k)
                {
                    mat = selectBytes(ref inB, Key[i]);
                    if (mat != null)
                    {
                        rotateArrayRight(ref mat);
                        returnBytes(ref inB, ref mat, Key[i]);
                    }
                }

            }
        }

        /// <summary>
        /// Undoes Encrypt28. The adjacent swaps are replayed from the highest pair down, then k
        /// rounds of rotate-left-then-XOR undo the XOR-then-rotate-right rounds.
        /// </summary>
        void Decrypt28(ref byte[]
            inB, int k)
        {
            for (int i = inB.Length - 3; i >= 0; i--)
                if (Key[i] < Key[i + 1])
                {
                    byte b;
                    b = inB[i];
                    inB[i] = inB[i + 1];
                    inB[i + 1] = b;
                }
            rotateArrayLeftAsBitsCountwithXor(ref inB, k);

        } // end decrypt28


        /// <summary>
        /// Runs k rounds of XOR with Key followed by a one-bit right rotation. It then swaps each
        /// pair inB[i], inB[i+1] whose key bytes rise, for i up to Length - 3, so the last byte is
        /// never swapped. A swap can carry a byte into the next pair, which is why the decrypt side
        /// walks the pairs backwards.
        /// </summary>
        void Encrypt28(ref byte[]
            inB, int k)
        {
            rotateArrayRightAsBitsCountwithXor(ref inB, k);
            for (int i = 0; i < (inB.Length - 2); i++)
                if (Key[i] < Key[i + 1])
                {
                    byte b;
                    b = inB[i];
                    inB[i] = inB[i + 1];
                    inB[i + 1] = b;
                }

        } // end encrypt28

        /// <summary>
        /// Applies Encrypt2 at index k to every k-th byte starting at byte 0. Position 0 gives a
        /// null selection, so nothing happens. Encrypt2 acts only when k is below the subset length
        /// minus 2, so large positions leave the array unchanged.
        /// </summary>
        void Encrypt47(ref byte[] inB,
            int k)
        {

            byte[] matrix = selectBytes(ref inB, k);

            if (matrix == null)
                return;

            Encrypt2(ref matrix, k);

            returnBytes(ref inB, ref matrix, k);
        }

        void Decrypt47(ref byte[] inB,
            int k)
        {

            byte[] matrix = selectBytes(ref inB, k);

            if (matrix == null)
                return;

            Decrypt2(ref matrix, k);

            returnBytes(ref inB, ref matrix, k);
        }

        /// <summary>
        /// Returns a copy of Key[KeyValue] bytes of inB starting at index KeyValue. It returns null
        /// when KeyValue is 0, lies outside Key, names a zero length, or the range would reach
        /// inB's last byte. KeyValue 4 with Key[4] = 10 needs inB longer than 14 and copies
        /// inB[4..13].
        /// </summary>
        byte[] selectBytesRange(ref byte[] inB, int KeyValue)
        {
            if (KeyValue == 0)
                return null;

            if (KeyValue > this.Key.Length - 1)
                return null;

            if (this.Key[KeyValue] == 0)
                return null;

            if (inB.Length <= KeyValue + this.Key[KeyValue])
                return null;

            byte[] outB = new byte[this.Key[KeyValue]];

            System.Buffer.BlockCopy(inB, KeyValue, outB, 0, this.Key[KeyValue]);
            return outB;
        }

        /// <summary>
        /// Copies values back over inB from index KeyValue, restoring the range selectBytesRange
        /// read for the same KeyValue.
        /// </summary>
        void returnBytesRange(ref byte[] inB, int KeyValue, ref byte[] values)
        {
            System.Buffer.BlockCopy(values, 0, inB, KeyValue, values.Length);
        }

        /// <summary>
        /// Returns a new array of every KeyValue-th byte of inB starting at index 0, ceil(Length /
        /// KeyValue) bytes in all; a 10-byte array with KeyValue 3 gives indices 0, 3, 6 and 9.
        /// KeyValue 0 returns null before the division, and an empty inB gives an empty array.
        /// </summary>
        byte[] selectBytes(ref byte[] inB,
            int KeyValue)
        {

            if (KeyValue == 0)
                return null;

            int inBArraySize = (inB.Length / KeyValue);

            // One slot more than Length / KeyValue covers a partial last stride; the resize below
            // drops it when it goes unused.
            byte[] inBytes = new byte[inBArraySize + 1];

            int index = 0;

            int i = 0;
            for (i = 0; i < inB.Length; i += KeyValue)
            {
                if (index > inBytes.Length - 1)
                    break;
                inBytes[index] = inB[i];
                index++;
            }// end for i
            Array.Resize(ref inBytes, index);
            return inBytes;
        }



        /// <summary>
        /// Writes returnB[i] to inB[i * KeyValue], the positions selectBytes read. The two calls
        /// must use the same KeyValue, and returnB must be no longer than that selection.
        /// </summary>
        void returnBytes(ref byte[] inB, ref byte[]
            returnB,
            int KeyValue)
        {
            if (KeyValue == 0)
                return;
            for (int i = 0; i < returnB.Length; i++)
                inB[i * KeyValue] = returnB[i];
        }



        /// <summary>
        /// Rotates the byte right one bit per pass, so only count % 8 matters; ROR(0x01, 1) is
        /// 0x80. The (byte) cast drops the bits shifted above bit 7.
        /// </summary>
        byte ROR(byte val, int count)
        {

            // first move the higher order bit off the front of the
            // byte to the end of the byte

            for (int i = 0; i < count; i++)
                val = (byte)((val << 7) | (val >> 1));
            return (val);
        }

        /// <summary>
        /// Rotates left one bit per pass, so ROL(b, n) undoes ROR(b, n).
        /// </summary>
        byte ROL(byte val, int count)
        {
            for (int i = 0; i < count; i++)
                val = (byte)((val >> 7) | (val << 1));
            return (val);
        }

        byte XOR(byte x, byte y)
        {
            return (byte)(x ^ y);
        }

        /// <summary>
        /// Each pass rotates right one bit and then XORs in the pass number.
        /// </summary>
        byte XORROR(byte val, int count)
        {
            for (int i = 0; i < count; i++)
            {
                val = (byte)((val << 7) | (val >> 1));
                val = (byte)(val ^ i);
            }
            return val;
        }
        /// <summary>
        /// Replaces Start and Count with the integer part of |sin(value in radians)| times the
        /// array length, so the result depends only on the input and the length. For a 100-byte
        /// array, 3 becomes 14 (|sin 3| is about 0.141), 4 becomes 75 (|sin 4| is about 0.757), and
        /// 0 stays 0.
        /// </summary>
        void getValues(ref int Start, ref int Count, ref byte[] inB)
        {
            double d = Math.Abs(Math.Sin(Start)) * inB.Length;
            double d2 = Math.Abs(Math.Sin(Count)) * inB.Length;
            Start = (int)d;
            Count = (int)d2;
        }

        /// <summary>
        /// Reverses Key[i] bytes starting at index Key[i+1], when position i has a following byte
        /// in inB and the range fits.
        /// </summary>
        void doReverseBytes(ref byte[] inB, int i)
        {

            if (i < inB.Length - 1)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
            }

        }

        /// <summary>
        /// Maps Start and Count through getValues, then rotates the slice inB[Start ..
        /// Start+Count-1] left by one bit as one bit string. Encrypt30 passes the position as Count
        /// and Key[i] as Start. In a 100-byte array, position 4 with Key[4] = 3 gives Count 75 and
        /// Start 14, so bytes 14..88 rotate. Slices of one byte or less, and slices that would
        /// include the last byte, are left alone.
        /// </summary>
        void reverseBits(ref byte[] inB, int Count, int Start)
        {
            // Try to make sure it does something
            getValues(ref Start, ref Count, ref inB);

            if (Count <= 1)
            {
                return;
            }

            if ((Start + Count) > inB.Length - 1)
                return;

            byte[] mat = new byte[Count];

            System.Buffer.BlockCopy(inB, Start, mat, 0, Count);
            rotateArrayLeftAsBits(ref mat);
            System.Buffer.BlockCopy(mat, 0, inB, Start, Count);

        }


        /// <summary>
        /// Inverse of doMixRolRorOnArray: rotates each high nibble right and each low nibble left
        /// by one bit inside the nibble, so 0x18 becomes 0x81.
        /// </summary>
        void doMixRorRolOnArray(ref byte[] inB)
        {

            for (int x = 0; x < inB.Length; x++)
            {
                byte highNibble, lowNibble,
                    ror;

                lowNibble = (byte)(inB[x] & 0x0F); highNibble =
                (byte)(inB[x] & 0xF0);
                ror = 0; if ((highNibble & 0x10) != 0)
                ror = 1; ;
                ror <<= 7;// position in high order bit
                highNibble = (byte)(((highNibble >> 1) | ror) & 0xF0);
                ror = 0; if ((lowNibble & 0x08) != 0)
                ror = 1;
                lowNibble = (byte)(((lowNibble << 1) | ror) & 0x0F);
                inB[x] = (byte)(highNibble | lowNibble);
            }
        }


        /// <summary>
        /// The high nibble rotates left, with bit 7 wrapping to bit 4, and the low nibble rotates
        /// right, with bit 0 wrapping to bit 3; for example 0x81 becomes 0x18.
        /// </summary>
        void doMixRolRorOnArray(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length; x++)
            {
                byte highNibble, lowNibble,
                    ror;
                ror = 0;
                lowNibble = (byte)(inB[x] & 0x0F); highNibble =
                    (byte)(inB[x] & 0xF0); ror = 0;
                if ((highNibble & 0x80) != 0)
                    ror = 1; ror <<= 4;
                highNibble = (byte)(((highNibble << 1) | ror) & 0xF0);
                ror = 0; if ((lowNibble & 0x01) != 0)
                    ror = 1; ror <<= 3;
                lowNibble = (byte)(((lowNibble >> 1) | ror) & 0x0F);
                inB[x] = (byte)(highNibble | lowNibble);
            }
        }

        /// <summary>
        /// Rotates both nibbles of each byte right by one bit inside the nibble, with bit 4
        /// wrapping to bit 7 and bit 0 to bit 3, so 0x11 becomes 0x88.
        /// </summary>
        void doROROnArray(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length; x++)
            {
                byte highNibble, lowNibble,
                    ror;
                ror = 0;
                lowNibble = (byte)(inB[x] & 0x0F); highNibble =
                    (byte)(inB[x] & 0xF0); ror = 0;
                if ((highNibble & 0x10) != 0)
                    ror = 1; ror <<= 7;
                highNibble = (byte)(((highNibble >> 1) | ror) & 0xF0);
                ror = 0; if ((lowNibble & 0x01) != 0)
                    ror = 1; ror <<= 3;
                lowNibble = (byte)(((lowNibble >> 1) | ror) & 0x0F);
                inB[x] = (byte)(highNibble | lowNibble);
            }
        }

        /// <summary>
        /// Rotates both nibbles left by one bit inside the nibble, with bit 3 wrapping to bit 0 and
        /// bit 7 to bit 4, so 0x88 becomes 0x11; this undoes doROROnArray.
        /// </summary>
        void doROLOnArray(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length; x++)
            {
                byte highNibble, lowNibble,
                    ror;
                lowNibble = (byte)(inB[x] & 0x0F); highNibble =
                    (byte)(inB[x] & 0xF0); ror = 0;
                if ((lowNibble & 0x08) != 0)
                    ror = 1;
                lowNibble = (byte)(((lowNibble << 1) | ror) & 0x0F);
                ror = 0;
                if ((highNibble & 0x80) != 0)
                    ror = 1; ror <<= 4;
                highNibble = (byte)(((highNibble << 1) | ror) & 0xF0); inB[x] =
                    (byte)(highNibble | lowNibble);
            }
        }
        /// <summary>
        /// Maps the same arguments through getValues and rotates the same slice right by one bit,
        /// undoing reverseBits.
        /// </summary>
        void reverseBitsDecrypt(ref byte[] inB, int Count, int Start)
        {
            // Try to make sure it does something
            getValues(ref Start, ref Count, ref inB);

            if (Count <= 1)
            {
                return;
            }

            if ((Start + Count) > inB.Length - 1)
                return;

            byte[] mat = new byte[Count];

            System.Buffer.BlockCopy(inB, Start, mat, 0, Count);
            rotateArrayRightAsBits(ref mat);
            System.Buffer.BlockCopy(mat, 0, inB, Start, Count);
        }

        /// <summary>
        /// Reverses the Count bytes starting at Start, or does nothing when the range runs past the
        /// end. Reversal undoes itself, so encrypt and decrypt steps call it with identical
        /// arguments; a Count of 0 or 1 changes nothing.
        /// </summary>
        void reverseBytes(ref byte[] inB, int Count, int Start)
        {
            if ((Start + Count) > inB.Length)
                return;

            byte[] mat = new byte[Count];

            System.Buffer.BlockCopy(inB, Start, mat, 0, Count);
            System.Array.Reverse(mat);
            System.Buffer.BlockCopy(mat, 0, inB, Start, Count);
        } // end reverse

        /// <summary>
        /// Same ascending key-driven pass as AdjacentSwapEncrypt.
        /// </summary>
        void AdjacentSwap(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length - 1; x++)
                if (Key[x] < Key[x + 1])
                {
                    byte a = inB[x];
                    inB[x] = inB[x + 1];
                    inB[x + 1] = a;
                }
        }

        void AdjacentSwapDecryptb(ref byte[] inB)
        {
            for (int x = 0; x < inB.Length - 1; x++)
                if (Key[x] < Key[x + 1])
                {
                    byte a = inB[x];
                    
                    inB[x] = inB[x + 1];
                    inB[x + 1] = a;
                }
        }

        /// <summary>
        /// Walks the pairs from the front and swaps inB[x] with inB[x+1] whenever Key[x] &lt;
        /// Key[x+1]. A byte moved forward can be swapped again by the next pair, so with key bytes
        /// 1, 2, 3 the array a b c becomes b c a. Key must be at least as long as inB.
        /// </summary>
        void AdjacentSwapEncrypt(ref byte[] inB) // regular to scrambled
        {
            for (int x = 0; x < inB.Length - 1; x++)
                if (Key[x] < Key[x + 1])
                {
                    byte a = inB[x];
                    byte b = inB[(x + 1)];
                    inB[x] = b;
                    inB[(x + 1)] = a;
                }
        }

        /// <summary>
        /// Visits the same pairs from the back with the same test, written as Key[x] &gt; Key[x-1],
        /// so each swap is undone in reverse order; with key bytes 1, 2, 3, b c a returns to a b c.
        /// </summary>
        void AdjacentSwapDecrypt(ref byte[] inB) // scrambled to regular
        {
            for (int x = inB.Length - 1; x > 0; x--)
                if (Key[x] > Key[x - 1])
                {
                    byte a = inB[x];
                    byte b = inB[(x - 1)];
                    // Swap values
                    inB[x] = b;
                    inB[(x - 1)] = a;
                }
        }

        /// <summary>
        /// Maps Key1 and Key2 to positions with getValues, then exchanges the Count-byte blocks
        /// there. It acts only when both blocks fit and at least one byte lies between the end of
        /// the first block and the start of the second; otherwise nothing changes. The same
        /// arguments give the same positions, so the exchange undoes itself.
        /// </summary>
        void swapBlocks(ref byte[] inB, int Key1, int Key2, int Count)
        {
            getValues(ref Key1, ref Key2, ref inB);

            if ((Key1 + Count > inB.Length) || (Key2 + Count > inB.Length))
                return;
            if (Key1 + Count >= Key2)
                return;

            byte[]
                sOne = new byte[Count], sTwo = new byte[Count];
            for (int i = 0; i < Count; i++)
            {
                sOne[i] = inB[Key1 + i];
                sTwo[i] = inB[Key2 + i];
            }
            for (int i = 0; i < Count; i++)
            {
                inB[Key1 + i] = sTwo[i];
                inB[Key2 + i] = sOne[i];
            }
        }

        /// <summary>
        /// Exchanges the bytes at the getValues images of Key1 and Key2, not at Key1 and Key2
        /// themselves. Callers that pass i and i + 1 therefore swap two positions derived from i
        /// and the length. The swap undoes itself.
        /// </summary>
        void swapBytes(ref byte[] inB, int Key1, int Key2)
        {
            getValues(ref Key1, ref Key2, ref inB);
            if (Key1 > (inB.Length - 1) ||
                Key2 > (inB.Length - 1))
                return;

            byte temp = inB[Key1];
            inB[Key1] = inB[Key2];
            inB[Key2] = temp;
        }



        /// <summary>
        /// Public form of the key stretch that sizes by BufLength alone and lets exceptions escape;
        /// an empty Key throws DivideByZeroException at the modulo. A longer key is cut to
        /// BufLength and still goes through the tiling below, so it comes out rotated one bit
        /// right.
        /// </summary>
        public void createLongKeyExternal(ref byte[] Key,
            int BufLength)
        {
            if (Key.Length == BufLength)
                return;

            if (Key.Length > BufLength)
            {
                Array.Resize<byte>(ref Key, BufLength);
            }
           
            Byte[]
            outKey = new Byte[BufLength];

            int i;
            int mods = BufLength % Key.Length;
            int numMods;

            numMods = BufLength / Key.Length;

            for (i = 0; i < numMods; i++)
            {
                System.Buffer.BlockCopy(Key, 0, outKey, (Key.Length * i),
                    Key.Length);
                rotateArrayRightAsBits(ref Key);
                rotateArrayLeft(ref Key);

            }

            rotateArrayRightAsBits(ref outKey);

            System.Buffer.BlockCopy(Key, 0, outKey, (Key.Length * i),
                mods);

            Key = new Byte[outKey.Length];

            System.Buffer.BlockCopy(outKey, 0, Key, 0, outKey.Length);
        }


        /// <summary>
        /// Stretches Key to BufLength by tiling copies of it. After each copy the source is changed
        /// by a one-bit right rotation and a byte rotation that moves its last byte to the front.
        /// The whole output is then rotated right one bit, and its tail is overwritten with the
        /// first BufLength % Key.Length bytes of the changed source. For a 3-byte key and an 8-byte
        /// buffer, copies land at 0 and 3 and two bytes fill 6 and 7. Key is replaced by a new
        /// array, and failures return false.
        /// </summary>
        bool createLongKey(ref byte[] Key,
            int BufLength)
        {
            try
            {
                // EncryptStart and DecryptStart pass inBuff.Length as BufLength, so once the key
                // has been stretched a later start call returns here and reuses it.
                if (Key.Length == this.inBuff.Length)
                    return true;

                // After truncation the lengths match, so the tiling makes one copy and the tail is
                // empty.
                if (Key.Length > BufLength)
                {
                    Array.Resize<byte>(ref Key, BufLength);
                }
               

                
                Byte[]
                    outKey = new Byte[BufLength];

                int i;
                int mods = BufLength % Key.Length;
                int numMods;

                numMods = BufLength / Key.Length;

                for (i = 0; i < numMods; i++)
                {
                    System.Buffer.BlockCopy(Key, 0, outKey, (Key.Length * i),
                        Key.Length);
                    rotateArrayRightAsBits(ref Key);
                    rotateArrayLeft(ref Key);

                }

                // Runs before the tail copy, so the tail bytes are not rotated; when there is a
                // tail, the bit wrapping into byte 0 comes from its still-empty last byte.
                rotateArrayRightAsBits(ref outKey);

                System.Buffer.BlockCopy(Key, 0, outKey, (Key.Length * i),
                    mods);

                Key = new Byte[outKey.Length];

                System.Buffer.BlockCopy(outKey, 0, Key, 0, outKey.Length);
                return true;
              

            }
            catch (Exception ex)
            {
                if (this.log == null)
                    return false;
                this.log.AppendLine("Error creating log key: " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Reverses Key[i] bytes starting at index Key[i+1]; reversal undoes itself, so Decrypt1 is
        /// identical. Positions at the last byte or beyond do nothing.
        /// </summary>
        void Encrypt1(ref byte[] inB, int i)
        {
            if (i < inB.Length - 1)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                return;
            }

        }

        void Decrypt1(ref byte[] inB, int i)
        {
            if (i < inB.Length - 1)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                return;
            }

        }

        /// <summary>
        /// Rotates the whole array right one bit when i is below Length - 2, Key[i+1] is nonzero
        /// and Key[i] % Key[i+1] exceeds 3. Key bytes 11 and 4 give 3 and leave the array alone,
        /// while 9 and 5 give 4 and rotate it.
        /// </summary>
        void Encrypt2(ref byte[] inB, int i)
        {
            if (i < inB.Length - 2)
                if ((Key[i + 1] != 0) &&
                        ((Key[i] % Key[i + 1]) > 3))
                rotateArrayRightAsBits(ref inB);

        }

        void Decrypt2(ref byte[] inB, int i)
        {
            if (i < inB.Length - 2)
                if ((Key[i + 1] != 0) &&
                        ((Key[i] % Key[i + 1]) > 3))
                rotateArrayLeftAsBits(ref inB);

        }

        /// <summary>
        /// XORs byte i with Key[i], rotates the whole array right one bit, then XORs the byte now
        /// at i with Key[i]. Decrypt20 undoes the steps in reverse order with a left rotation.
        /// Positions past the end do nothing.
        /// </summary>
        void Encrypt20(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRightAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
        }

        void Decrypt20(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeftAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
        }

        /// <summary>
        /// Rotates byte i by Key[i] bits, right when Key[i] % Key[i+1] &lt; Key[i] (which holds
        /// exactly when Key[i] &gt;= Key[i+1]) and left otherwise, then XORs it with Key[i]. With
        /// key bytes 10 and 3, 10 % 3 is 1, so the byte rotates right by 10, which is 2 bits; with
        /// 3 and 10 it rotates left by 3. There is no rotation when Key[i+1] is 0 or i is within
        /// two of Key's end.
        /// </summary>
        void Encrypt3(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            if (i < Key.Length - 2)
                if (Key[i + 1] != 0)
                {
                    if ((Key[i] % Key[i + 1]) < Key[i])
                    {
                        inB[i] = ROR(inB[i], Key[i]);
                    }
                    else
                    {
                        inB[i] = ROL(inB[i], Key[i]);
                    }
                }
            inB[i] = (byte)(inB[i] ^ Key[i]);
            return;
        }

        /// <summary>
        /// Runs Encrypt34 once per byte of inB. Encrypt34 ignores its second argument, so every
        /// call is the same transform, and Decrypt31's ascending loop of Decrypt34 still undoes
        /// them.
        /// </summary>
        void Encrypt31(ref byte[] inB, int i)
        {
            for (int y = 0; y < inB.Length; y++)
                Encrypt34(ref inB, y);
        }

        void Decrypt31(ref byte[] inB, int i)
        {
            for (int y = 0; y < inB.Length; y++)
                Decrypt34(ref inB, y);
        }

        /// <summary>
        /// XORs first, then applies the opposite rotation under the same test, undoing Encrypt3.
        /// </summary>
        void Decrypt3(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            inB[i] = (byte)(inB[i] ^ Key[i]);
            if (i < Key.Length - 2)
                if (Key[i + 1] != 0)
                {
                    if ((Key[i] % Key[i + 1]) < Key[i])
                    {
                        inB[i] = ROL(inB[i], Key[i]);
                    }
                    else
                    {
                        inB[i] = ROR(inB[i], Key[i]);
                    }
                }

        }

        /// <summary>
        /// Same transform as Encrypt20.
        /// </summary>
        void Encrypt4(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRightAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);

        }

        void Decrypt4(ref byte[] inB, int i)
        {
            if (i > inB.Length - 1)
                return;
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeftAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);


        }

        /// <summary>
        /// Works through the first min(Key[0], Length) positions i that have a nonzero key byte and
        /// a following key byte, sampling every Key[i]-th byte. When the sample has an entry i, it
        /// reverses Key[i] of its bytes from index Key[i+1], rotates entry i right by Key[i] bits,
        /// swaps two entries derived by getValues from i and i + 1, and writes the sample back.
        /// Decrypt34 runs the inverses in reverse order over the positions from last to first.
        /// </summary>
        void Encrypt34(ref byte[] inB, int n)
        {
            int i = 0;

            byte[] pBuf;
            int loopLimit = 0;

            // The limit comes from Key[0], not from a key byte tied to the step's position, so it
            // is the same for every call on arrays of the same length.
            if (Key[i] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[i];
            for (i = 0; i < loopLimit; i++)
            {
                if ((Key[i] > 0) &&
                    (i <= (Key.Length - 2)))
                {
                    pBuf = selectBytes(ref inB, Key[i]);
                    if ((pBuf != null)
                        && (i < pBuf.Length))
                    {
                        reverseBytes(ref pBuf, Key[i], Key[i + 1]);
                        pBuf[i] = ROR(pBuf[i], Key[i]);
                        swapBytes(ref pBuf, i, i + 1);
                        returnBytes(ref inB, ref pBuf, Key[i]);

                    }
                }
            }// end for i
        }

        /// <summary>
        /// Undoes Encrypt34: for each position from last to first it swaps, rotates left, then
        /// reverses, the reverse of Encrypt34's order.
        /// </summary>
        void Decrypt34(ref byte[] inB, int n)
        {
            byte[] pBuf;
            int x = 0;
            int loopLimit = 0;

            if (Key[x] > inB.Length)
                loopLimit = inB.Length;
            else
                loopLimit = Key[x];

            for (x = loopLimit - 1; x >= 0; x--)
            {
                if ((Key[x] > 0) &&
                    (x <= (Key.Length - 2)))
                {
                    pBuf = selectBytes(ref inB, Key[x]);
                    if ((pBuf != null)
                        && (x < pBuf.Length))
                    {
                        swapBytes(ref pBuf, x, x + 1);
                        pBuf[x] = ROL(pBuf[x], Key[x]);
                        reverseBytes(ref pBuf, Key[x], Key[x + 1]);
                        returnBytes(ref inB, ref pBuf, Key[x]);

                    }
                }
            }
        }

        /// <summary>
        /// Rotates the whole array right one bit when Key[i] &gt;= Key[i+1] (the modulo test) with
        /// Key[i+1] nonzero and i below Length - 2; Decrypt5 rotates left under the same test.
        /// </summary>
        void Encrypt5(ref byte[] inB, int i)
        {

            if (i < inB.Length - 2)
                if ((Key[i + 1] != 0) &&
                    ((Key[i] % Key[i + 1]) < Key[i]))
                    rotateArrayRightAsBits(ref inB);

        }

        void Decrypt5(ref byte[] inB, int i)
        {
            if (i < inB.Length - 2)
                if ((Key[i + 1] != 0) &&
                    ((Key[i] % Key[i + 1]) < Key[i]))
                    rotateArrayLeftAsBits(ref inB);

        }

        /// <summary>
        /// Undoes Encrypt6. The swap, the XOR and the reversal each undo themselves, and here they
        /// run in reverse order.
        /// </summary>
        void Decrypt6(ref byte[] inB, int i)
        {
            if (i < inB.Length - 2)
            {
                swapBytes(ref inB, i, i + 1);
                inB[i] = (byte)(inB[i] ^ Key[i]);
                reverseBytes(ref inB, Key[i], Key[i + 1]);
            }
        }

        /// <summary>
        /// Reverses Key[i] bytes from index Key[i+1], XORs byte i with Key[i], then swaps the two
        /// bytes getValues derives from i and i + 1.
        /// </summary>
        void Encrypt6(ref byte[] inB, int i)
        {
            if (i < inB.Length - 2)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                inB[i] = (byte)(inB[i] ^ Key[i]);
                swapBytes(ref inB, i, i + 1);
            }
        }

        /// <summary>
        /// Applies Encrypt34 to the sample of every Key[i]-th byte and writes it back. A key byte
        /// of 0 gives a null sample, so the step does nothing. Inside, Encrypt34 indexes Key by the
        /// sample's own positions.
        /// </summary>
        void Encrypt35(ref byte[]
            inB, int i)
        {

            byte[]
                matrix = selectBytes(ref inB, Key[i]);
            if (matrix == null)
                return;

            Encrypt34(ref matrix, Key[i]);
            returnBytes(ref inB, ref matrix, Key[i]);
        }

        void Decrypt35(ref byte[]
            inB, int i)
        {
            byte[]
                matrix = selectBytes(ref inB, Key[i]);
            if (matrix == null)
                return;

            Decrypt34(ref matrix, Key[i]);
            returnBytes(ref inB, ref matrix, Key[i]);
        }

        /// <summary>
        /// Block-reorders the whole array into Key[i] blocks; a key byte of 0 or an array under 20
        /// bytes leaves it unchanged.
        /// </summary>
        void Encrypt29(ref byte[] inB, int i)
        {
            madHatterTeaPartySwapMethod(ref inB, cENCRYPT, Key[i]);
        }

        void Decrypt29(ref byte[] inB, int i)
        {
            madHatterTeaPartySwapMethod(ref inB, cDECRYPT, Key[i]);
        }

        /// <summary>
        /// Block-reorders the sample of every Key[i]-th byte using Key[i] blocks. The sample must
        /// reach 20 bytes for anything to change, so with Key[i] = 2 the array needs at least 39
        /// bytes.
        /// </summary>
        void Encrypt32(ref byte[] inB, int i)
        {
            byte[]
                matrix = selectBytes(ref inB, Key[i]);
            if (matrix == null)
                return;
            madHatterTeaPartySwapMethod(ref matrix, cENCRYPT, Key[i]);
            returnBytes(ref inB, ref matrix, Key[i]);
        }

        void Decrypt32(ref byte[] inB, int i)
        {
            byte[]
                matrix = selectBytes(ref inB, Key[i]);
            if (matrix == null)
                return;
            madHatterTeaPartySwapMethod(ref matrix, cDECRYPT, Key[i]);
            returnBytes(ref inB, ref matrix, Key[i]);
        }

        /// <summary>
        /// Block-reorders the array with Key[i] blocks only at positions that are nonzero multiples
        /// of 3 where Key[i-1] is nonzero and Key[i] &gt;= Key[i-1], which is exactly when the
        /// modulo test holds.
        /// </summary>
        void Encrypt7(ref byte[] inB, int i)
        {

            if ((i > 0) && (Key[i - 1] != 0) &&
                (i % 3) == 0)
                if ((Key[i] % Key[i - 1]) < Key[i])
                {
                    madHatterTeaPartySwapMethod(ref inB, cENCRYPT,
                        Key[i]);
                    return;
                };
        }

        void Decrypt7(ref byte[] inB, int i)
        {
            if ((i > 0) && (Key[i - 1] != 0) &&
                    (i % 3) == 0)
                if ((Key[i] % Key[i - 1]) < Key[i])
                {
                    madHatterTeaPartySwapMethod(ref inB, cDECRYPT,
                        Key[i]);
                    return;
                };
        }

        /// <summary>
        /// Rotates the array by one whole byte, the last byte moving to the front; Decrypt8 moves
        /// it back.
        /// </summary>
        void Encrypt8(ref byte[] inB, int i)
        {
            rotateArrayLeft(ref inB);
        }

        void Decrypt8(ref byte[] inB, int i)
        {
            rotateArrayRight(ref inB);
        }


        /// <summary>
        /// XORs byte i, moves every byte down one index with the first going to the end, then XORs
        /// the new byte i. Decrypt9 undoes this in reverse order with rotateArrayLeft. Encrypt14 is
        /// the same transform.
        /// </summary>
        void Encrypt9(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRight(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);

        }

        void Decrypt9(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeft(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);


        }

        /// <summary>
        /// Reverses Key[i] bytes from index Key[i+1], rotates byte i right by Key[i] bits, then
        /// swaps the two positions getValues derives from i and i + 1; Decrypt10 applies the
        /// inverses in reverse order.
        /// </summary>
        void Encrypt10(ref byte[] inB, int i)
        {
            // Encrypt10

            if (i < inB.Length - 2)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                inB[i] = ROR(inB[i], Key[i]);
                swapBytes(ref inB, i, i + 1);
            }
        }

        void Decrypt10(ref byte[] inB, int i)
        {

            if (i < inB.Length - 2)
            {
                swapBytes(ref inB, i, i + 1);
                inB[i] = ROL(inB[i], Key[i]);
                reverseBytes(ref inB, Key[i], Key[i + 1]);
            }
        }

        /// <summary>
        /// Byte reversal followed by a one-byte rotation that moves the first byte to the end;
        /// Decrypt11 rotates back first and then reverses.
        /// </summary>
        void Encrypt11(ref byte[] inB, int i)
        {
            if (i < inB.Length - 1)
            {
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                rotateArrayRight(ref inB);
                return;
            }

        }

        void Decrypt11(ref byte[] inB, int i)
        {
            if (i < inB.Length - 1)
            {
                rotateArrayLeft(ref inB);
                reverseBytes(ref inB, Key[i], Key[i + 1]);
                return;
            }

        }

        /// <summary>
        /// A one-bit right rotation of the whole array on each side of an XOR of byte i; Decrypt12
        /// mirrors it with left rotations.
        /// </summary>
        void Encrypt12(ref byte[] inB, int i)
        {
            rotateArrayRightAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRightAsBits(ref inB);
        }

        void Decrypt12(ref byte[] inB, int i)
        {
            rotateArrayLeftAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeftAsBits(ref inB);

        }

        /// <summary>
        /// XORs byte i, rotates the array right one bit, then rotates byte i alone right one bit,
        /// for example 0x01 to 0x80; the (byte) cast drops the bits shifted past bit 7.
        /// </summary>
        void Encrypt13(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRightAsBits(ref inB);
            inB[i] = (byte)(inB[i] << 7 | inB[i] >> 1);
        }

        /// <summary>
        /// Rotates byte i left one bit first, because Encrypt13 rotated it last.
        /// </summary>
        void Decrypt13(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] >> 7 | inB[i] << 1);
            rotateArrayLeftAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);

        }

        void Encrypt14(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRight(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);


        }

        void Decrypt14(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeft(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);

        }

        /// <summary>
        /// For arrays of at least 10 bytes, swaps inB[j] with inB[n - j] for j from 0 to n - 1,
        /// where n is Length / 2 - 3. A 20-byte array uses n = 7 and touches only indices 0 to 7.
        /// Decrypt50 runs the identical sequence.
        /// </summary>
        void Encrypt50(ref byte[] inB, int i)
        {
            if (inB.Length < 10)
                return;
            int n = (inB.Length / 2) - 3;
            for (int j = 0; j < n; j++)
            {
                byte a1 = inB[j];
                byte a2 = inB[(n - j)];
                inB[(n - j)] = a1;
                inB[j] = a2;
            }
            return;
        }

        void Decrypt50(ref byte[] inB, int i)
        {
            if (inB.Length < 10)
                return;
            int n = (inB.Length / 2) - 3;
            for (int j = 0; j < n; j++)
            {
                byte a1 = inB[j];
                byte a2 = inB[(n - j)];
                inB[(n - j)] = a1;
                inB[j] = a2;
            }
            return;
        }

        /// <summary>
        /// Acts only on arrays of at least 10 bytes when i is at least Length / 2 - 3, swapping
        /// inB[j] with inB[i - j] for every j below i; Encrypt51 runs the identical sequence.
        /// </summary>
        void Decrypt51(ref byte[] inB, int i)
        {
            if (inB.Length < 10)
                return;


            if (i < (inB.Length / 2) - 3)
                return;
            for (int j = 0; j < i; j++)
            {
                byte a1 = inB[j];
                byte a2 = inB[(i - j)];
                inB[(i - j)] = a1;
                inB[j] = a2;
            }
            return;
        }

        void Encrypt51(ref byte[] inB, int i)
        {
            if (inB.Length < 10)
                return;
            if (i < (inB.Length / 2) - 3)
                return;
            for (int j = 0; j < i; j++)
            {
                byte a1 = inB[j];
                byte a2 = inB[(i - j)];
                inB[(i - j)] = a1;
                inB[j] = a2;
            }
            return;
        }

        /// <summary>
        /// Applies the table step chosen by Key[i] to the windowed matrix at position i. Every
        /// table lookup pairs Key[p] with position p, so reaching this method at i means Key[i] is
        /// 10..14, and this lookup calls Encrypt52 again on the matrix. Each matrix starts at least
        /// four bytes into its source and stops before the source's last byte, so it is shorter.
        /// The nesting therefore ends once selectMatrix or the guard rejects an array.
        /// </summary>
        void Encrypt52(ref byte[] inB, int i)
        {
            if (i >= inB.Length - 2)
                return;
            byte[]
                matrix = new byte[1];
            if (!selectMatrix(ref matrix, ref inB, i))
                return;
            encrypt[Key[i]](ref matrix, i);
            returnMatrix(ref matrix, ref inB, i);
        }

        /// <summary>
        /// Runs the same nesting with the decrypt table. The selections depend only on Key and
        /// lengths, so each level reads the same positions that Encrypt52 wrote.
        /// </summary>
        void Decrypt52(ref byte[] inB,
            int i)
        {

            if (i >= inB.Length - 2)
                return;
            byte[]
            matrix = new byte[1];
            if (!selectMatrix(ref matrix, ref inB, i))
                return;
            decrypt[Key[i]](ref matrix, i);
            returnMatrix(ref matrix, ref inB, i);
        }

        /// <summary>
        /// Runs the table step chosen by Key[j] at every index j of the windowed matrix, skipping
        /// key bytes 34..37, which map to this method. Decrypt33 runs the inverse steps from the
        /// last index down.
        /// </summary>
        void Encrypt33(ref byte[] inB, int i)
        {
            if (i >= inB.Length - 2)
                return;
            byte[]
                matrix = new byte[1];
            if (!selectMatrix(ref matrix, ref inB, i))
                return;
            for (int j = 0; j < matrix.Length; j++)
            {
                if (34 <= Key[j] &&
                    Key[j] < 38)
                    continue;

                encrypt[Key[j]](ref matrix, j);
            }
            returnMatrix(ref matrix, ref inB, i);
        }

        void Decrypt33(ref byte[] inB, int i)
        {
            if (i >= inB.Length - 2)
                return;

            byte[]
                matrix = new byte[1];

            if (!selectMatrix(ref matrix, ref inB, i))
                return;

            for (int j = matrix.Length - 1; j >= 0; j--)
            {
                if (34 <= Key[j] &&
                    Key[j] < 38)
                    continue;
                decrypt[Key[j]](ref matrix, j);
            }

            returnMatrix(ref matrix, ref inB, i);
        }


        /// <summary>
        /// Rotates byte i right by one bit; Decrypt15 rotates it left.
        /// </summary>
        void Encrypt15(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] << 7 | inB[i] >> 1);
            return;
        }

        void Decrypt15(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] >> 7 | inB[i] << 1);
            return;
        }

        void Decrypt16(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRight(ref inB);
            inB[i] = (byte)(inB[i] >> 7 | inB[i] << 1);
        }

        /// <summary>
        /// Rotates byte i right one bit, moves the last byte to the front, then XORs byte i;
        /// Decrypt16 undoes each step in the opposite order.
        /// </summary>
        void Encrypt16(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] << 7 | inB[i] >> 1);
            rotateArrayLeft(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
        }

        void Decrypt17(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayRightAsBits(ref inB);
            inB[i] = (byte)(inB[i] >> 7 | inB[i] << 1);
        }

        /// <summary>
        /// Like Encrypt16, but rotates the whole array left by one bit instead of by one byte.
        /// </summary>
        void Encrypt17(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] << 7 | inB[i] >> 1);
            rotateArrayLeftAsBits(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);

        }

        void Decrypt18(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            doReverseBytes(ref inB, i);
            inB[i] = (byte)(inB[i] >> 7 | inB[i] << 1);
            return;
        }

        /// <summary>
        /// Like Encrypt16, but puts doReverseBytes between the byte rotation and the XOR; the
        /// reversal undoes itself.
        /// </summary>
        void Encrypt18(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] << 7 | inB[i] >> 1);
            doReverseBytes(ref inB, i);
            inB[i] = (byte)(inB[i] ^ Key[i]);
            return;
        }

        /// <summary>
        /// Key-driven adjacent swaps over the whole array; Decrypt19 replays them from the back.
        /// </summary>
        void Encrypt19(ref byte[] inB, int i)
        {
            AdjacentSwapEncrypt(ref inB);
        }

        void Decrypt19(ref byte[] inB, int i)
        {
            AdjacentSwapDecrypt(ref inB);
        }

        /// <summary>
        /// Exchanges two blocks of Key[i+2] bytes at positions getValues derives from Key[i] and
        /// Key[i+1]. The exchange undoes itself, so Decrypt21 is identical.
        /// </summary>
        void Encrypt21(ref byte[] inB, int i)
        {
            if (i > inB.Length - 3)
                return;
            swapBlocks(ref inB, Key[i], Key[i + 1],
                Key[i + 2]);
        }

        void Decrypt21(ref byte[] inB, int i)
        {
            if (i > inB.Length - 3)
                return;
            swapBlocks(ref inB, Key[i], Key[i + 1],
                Key[i + 2]);
        }

        /// <summary>
        /// Rotates byte i left by i bits (i % 8 in effect), moves every byte down one index, then
        /// XORs the new byte i; Decrypt22 undoes these in reverse order.
        /// </summary>
        void Encrypt22(ref byte[] inB, int i)
        {
            inB[i] = ROL(inB[i], i);
            rotateArrayRight(ref inB);
            inB[i] = (byte)(inB[i] ^ Key[i]);
        }

        void Decrypt22(ref byte[] inB, int i)
        {
            inB[i] = (byte)(inB[i] ^ Key[i]);
            rotateArrayLeft(ref inB);
            inB[i] = ROR(inB[i], i);
        }

        /// <summary>
        /// Passes the position as the Count seed and Key[i] as the Start seed to reverseBits.
        /// </summary>
        void Encrypt30(ref byte[] inB, int i)
        {
            reverseBits(ref inB, i, Key[i]);
        }

        void Decrypt30(ref byte[] inB, int i)
        {
            reverseBitsDecrypt(ref inB, i, Key[i]);
        }

        /// <summary>
        /// XORs each byte with the key byte at the same index. Key must be at least as long as inB,
        /// and the same XOR undoes it.
        /// </summary>
        void Encrypt27(ref byte[] inB, int k)
        {
            for (int i = 0; i < inB.Length; i++)
            {
                inB[i] = (byte)(inB[i] ^ Key[i]);
            }

        }

        void Decrypt27(ref byte[] inB,
            int k)
        {
            for (int i = 0; i < inB.Length; i++)
            {
                inB[i] = (byte)(inB[i] ^ Key[i]);
            }

        }

        public void Encrypt56(ref byte[] inB,
      int k)
        {
        }

        public void Decrypt56(ref byte[] inB,
            int k)
        {
            if (k >= Key.Length - 1)
                return;
            byte[] outB = selectBytesRange(ref inB, Key[k]);

            if (outB == null)
                return;

            if ((outB.Length % 8) != 0)
                return;

            this.returnBytesRange(ref inB, Key[k], ref outB);
        }
        /// <summary>
        /// Enciphers the windowed matrix with a Blowfish object built from the whole stretched Key,
        /// but only when the matrix length is a multiple of 8; otherwise the array is left as it
        /// was. Encipher is given the matrix array and its length, and that same array is then
        /// written back with returnMatrix.
        /// </summary>
        public void Encrypt54(ref byte[] inB,
            int k)
        {
            // The position must leave at least one key byte after it.
            if (k >= Key.Length - 1)
                return;
            byte[] outB = new byte[1];

            if (selectMatrix(ref outB, ref inB, k))
            {
                if ((outB.Length % 8) != 0)
                    return;
                Blowfish bf = new Blowfish(Key);
                bf.Encipher(outB, outB.Length);
                returnMatrix(ref outB, ref inB, k);
            }
        }

        /// <summary>
        /// Same selection and length test as Encrypt54, with Decipher in place of Encipher.
        /// </summary>
        public void Decrypt54(ref byte[] inB,
            int k)
        {
            if (k >= Key.Length - 1)
                return;
            byte[] outB = new byte[1];

            if (selectMatrix(ref outB, ref inB, k))
            {
                if ((outB.Length % 8) != 0)
                    return;
                Blowfish bf = new Blowfish(Key);
                bf.Decipher(outB, outB.Length);
                returnMatrix(ref outB, ref inB, k);
            }
        }

        /// <summary>
        /// Rotates the whole array left one bit, then complements it; actOnArrayD complements first
        /// and then rotates right, undoing it.
        /// </summary>
        public void actOnArrayE(ref byte[] inB)
        {
            rotateArrayLeftAsBits(ref inB);
            negateArray(ref inB);
        }

        public void actOnArrayD(ref byte[] inB)
        {
            negateArray(ref inB);
            rotateArrayRightAsBits(ref inB);
        }

        /// <summary>
        /// Requires Key, inBuff and a prior initializeDelegateArray(true). It stretches Key to
        /// inBuff's length, replacing the field, and throws InvalidOperationException when that
        /// fails, then transforms inBuff in place.
        /// </summary>
        public void EncryptStart()
        {
            if (!this.createLongKey(ref Key, this.inBuff.Length))
                throw new InvalidOperationException("Error creating long key");
            dispatcherEncrypt(ref this.inBuff);
        }

        /// <summary>
        /// Needs the same original key as encryption and a prior initializeDelegateArray(false), so
        /// the stretched key and every step's parameters match.
        /// </summary>
        public void DecryptStart()
        {
            if (!this.createLongKey(ref this.Key, this.inBuff.Length))
                throw new InvalidOperationException("Error creating long key");
            dispatcherDecrypt(ref this.inBuff);
        }

        /// <summary>
        /// Fills only one table: true fills encrypt and false fills decrypt. The ranges cover each
        /// index 0..255 once, and each range maps to an EncryptN in one table and the matching
        /// DecryptN in the other, which lets dispatcherDecrypt undo dispatcherEncrypt. Changing a
        /// range on one side only breaks that pairing. Range widths differ, so some steps are
        /// chosen by more key byte values than others.
        /// </summary>
        public void initializeDelegateArray(bool bEncrypt)
        {
            if (bEncrypt)
                for (int i = 0; i <= 255; i++)
                {
                    if (i < 5)
                        encrypt[i] = new Encrypt(Encrypt35);
                    if (5 <= i && i < 10)
                        encrypt[i] = new Encrypt(Encrypt53);
                    if (10 <= i && i < 15)
                        encrypt[i] = new Encrypt(Encrypt52);
                    if (15 <= i && i < 20)
                        encrypt[i] = new Encrypt(Encrypt26);
                    if (20 <= i && i < 24)
                        encrypt[i] = new Encrypt(Encrypt2);
                    if (24 <= i && i < 27)
                        encrypt[i] = new Encrypt(Encrypt32);
                    if (27 <= i && i < 31)
                        encrypt[i] = new Encrypt(Encrypt25);
                    if (31 <= i && i < 34)
                        encrypt[i] = new Encrypt(Encrypt1);
                    if (34 <= i && i < 38)
                        encrypt[i] = new Encrypt(Encrypt33);
                    if (38 <= i && i < 42)
                        encrypt[i] = new Encrypt(Encrypt36);
                    if (42 <= i && i < 47)
                        encrypt[i] = new Encrypt(Encrypt16);
                    if (47 <= i && i < 53)
                        encrypt[i] = new Encrypt(Encrypt3);
                    if (53 <= i && i < 60)
                        encrypt[i] = new Encrypt(Encrypt37);
                    if (60 <= i && i < 63)
                        encrypt[i] = new Encrypt(Encrypt4);
                    if (63 <= i && i < 67)
                        encrypt[i] = new Encrypt(Encrypt57);
                    if (67 <= i && i < 70)
                        encrypt[i] = new Encrypt(Encrypt43);
                    if (70 <= i && i < 75)
                        encrypt[i] = new Encrypt(Encrypt24);
                    if (75 <= i && i < 80)
                        encrypt[i] = new Encrypt(Encrypt38);
                    if (80 <= i && i < 85)
                        encrypt[i] = new Encrypt(Encrypt5);
                    if (85 <= i && i < 90)
                        encrypt[i] = new Encrypt(Encrypt46);
                    if (90 <= i && i < 95)
                        encrypt[i] = new Encrypt(Encrypt28);
                    if (95 <= i && i < 100)
                        encrypt[i] = new Encrypt(Encrypt39);
                    if (100 <= i && i < 103)
                        encrypt[i] = new Encrypt(Encrypt6);
                    if (103 <= i && i < 106)
                        encrypt[i] = new Encrypt(Encrypt60);
                    if (106 <= i && i < 110)
                        encrypt[i] = new Encrypt(Encrypt59);
                    if (110 <= i && i < 112)
                        encrypt[i] = new Encrypt(Encrypt45);
                    if (112 <= i && i < 115)
                        encrypt[i] = new Encrypt(Encrypt40);
                    if (115 <= i && i < 118)
                        encrypt[i] = new Encrypt(Encrypt20);
                    if (118 <= i && i < 122)
                        encrypt[i] = new Encrypt(Encrypt7);
                    if (122 <= i && i < 125)
                        encrypt[i] = new Encrypt(Encrypt62);
                    if (125 <= i && i < 130)
                        encrypt[i] = new Encrypt(Encrypt41);
                    if (130 <= i && i < 135)
                        encrypt[i] = new Encrypt(Encrypt23);
                    if (135 <= i && i < 140)
                        encrypt[i] = new Encrypt(Encrypt31);
                    if (140 <= i && i < 145)
                        encrypt[i] = new Encrypt(Encrypt47);
                    if (145 <= i && i < 150)
                        encrypt[i] = new Encrypt(Encrypt8);
                    if (150 <= i && i < 155)
                        encrypt[i] = new Encrypt(Encrypt13);
                    if (155 <= i && i < 160)
                        encrypt[i] = new Encrypt(Encrypt9);
                    if (160 <= i && i < 165)
                        encrypt[i] = new Encrypt(Encrypt10);
                    if (165 <= i && i < 170)
                        encrypt[i] = new Encrypt(Encrypt42);
                    if (170 <= i && i < 175)
                        encrypt[i] = new Encrypt(Encrypt11);
                    if (175 <= i && i < 180)
                        encrypt[i] = new Encrypt(Encrypt54);
                    if (180 <= i && i < 185)
                        encrypt[i] = new Encrypt(Encrypt12);
                    if (185 <= i && i < 190)
                        encrypt[i] = new Encrypt(Encrypt14);
                    if (190 <= i && i < 195)
                        encrypt[i] = new Encrypt(Encrypt15);
                    if (195 <= i && i < 200)
                        encrypt[i] = new Encrypt(Encrypt34);
                    if (200 <= i && i < 205)
                        encrypt[i] = new Encrypt(Encrypt17);
                    if (205 <= i && i < 210)
                        encrypt[i] = new Encrypt(Encrypt30);
                    if (210 <= i && i < 215)
                        encrypt[i] = new Encrypt(Encrypt44);
                    if (215 <= i && i < 218)
                        encrypt[i] = new Encrypt(Encrypt18);
                    if (218 <= i && i < 222)
                        encrypt[i] = new Encrypt(Encrypt51);
                    if (222 <= i && i < 225)
                        encrypt[i] = new Encrypt(Encrypt61);
                    if (225 <= i && i < 230)
                        encrypt[i] = new Encrypt(Encrypt19);
                    if (230 <= i && i < 235)
                        encrypt[i] = new Encrypt(Encrypt21);
                    if (235 <= i && i < 240)
                        encrypt[i] = new Encrypt(Encrypt29);
                    if (240 <= i && i < 243)
                        encrypt[i] = new Encrypt(Encrypt22);
                    if (243 <= i && i < 246)
                        encrypt[i] = new Encrypt(Encrypt58);
                    if (246 <= i && i < 250)
                        encrypt[i] = new Encrypt(Encrypt27);
                    if (250 <= i && i <= 255)
                        encrypt[i] = new Encrypt(Encrypt50);
                }
            else
                for (int i = 0; i <= 255; i++)
                {
                    if (i < 5)
                        decrypt[i] = new Decrypt(Decrypt35);
                    if (5 <= i && i < 10)
                        decrypt[i] = new Decrypt(Decrypt53);
                    if (10 <= i && i < 15)
                        decrypt[i] = new Decrypt(Decrypt52);
                    if (15 <= i && i < 20)
                        decrypt[i] = new Decrypt(Decrypt26);
                    if (20 <= i && i < 24)
                        decrypt[i] = new Decrypt(Decrypt2);
                    if (24 <= i && i < 27)
                        decrypt[i] = new Decrypt(Decrypt32);
                    if (27 <= i && i < 31)
                        decrypt[i] = new Decrypt(Decrypt25);
                    if (31 <= i && i < 34)
                        decrypt[i] = new Decrypt(Decrypt1);
                    if (34 <= i && i < 38)
                        decrypt[i] = new Decrypt(Decrypt33);
                    if (38 <= i && i < 42)
                        decrypt[i] = new Decrypt(Decrypt36);
                    if (42 <= i && i < 47)
                        decrypt[i] = new Decrypt(Decrypt16);
                    if (47 <= i && i < 53)
                        decrypt[i] = new Decrypt(Decrypt3);
                    if (53 <= i && i < 60)
                        decrypt[i] = new Decrypt(Decrypt37);
                    if (60 <= i && i < 63)
                        decrypt[i] = new Decrypt(Decrypt4);
                    if (63 <= i && i < 67)
                        decrypt[i] = new Decrypt(Decrypt57);
                    if (67 <= i && i < 70)
                        decrypt[i] = new Decrypt(Decrypt43);
                    if (70 <= i && i < 75)
                        decrypt[i] = new Decrypt(Decrypt24);
                    if (75 <= i && i < 80)
                        decrypt[i] = new Decrypt(Decrypt38);
                    if (80 <= i && i < 85)
                        decrypt[i] = new Decrypt(Decrypt5);
                    if (85 <= i && i < 90)
                        decrypt[i] = new Decrypt(Decrypt46);
                    if (90 <= i && i < 95)
                        decrypt[i] = new Decrypt(Decrypt28);
                    if (95 <= i && i < 100)
                        decrypt[i] = new Decrypt(Decrypt39);
                    if (100 <= i && i < 103)
                        decrypt[i] = new Decrypt(Decrypt6);
                    if (103 <= i && i < 106)
                        decrypt[i] = new Decrypt(Decrypt60);
                    if (106 <= i && i < 110)
                        decrypt[i] = new Decrypt(Decrypt59);
                    if (110 <= i && i < 112)
                        decrypt[i] = new Decrypt(Decrypt45);
                    if (112 <= i && i < 115)
                        decrypt[i] = new Decrypt(Decrypt40);
                    if (115 <= i && i < 118)
                        decrypt[i] = new Decrypt(Decrypt20);
                    if (118 <= i && i < 122)
                        decrypt[i] = new Decrypt(Decrypt7);
                    if (122 <= i && i < 125)
                        decrypt[i] = new Decrypt(Decrypt62);
                    if (125 <= i && i < 130)
                        decrypt[i] = new Decrypt(Decrypt41);
                    if (130 <= i && i < 135)
                        decrypt[i] = new Decrypt(Decrypt23);
                    if (135 <= i && i < 140)
                        decrypt[i] = new Decrypt(Decrypt31);
                    if (140 <= i && i < 145)
                        decrypt[i] = new Decrypt(Decrypt47);
                    if (145 <= i && i < 150)
                        decrypt[i] = new Decrypt(Decrypt8);
                    if (150 <= i && i < 155)
                        decrypt[i] = new Decrypt(Decrypt13);
                    if (155 <= i && i < 160)
                        decrypt[i] = new Decrypt(Decrypt9);
                    if (160 <= i && i < 165)
                        decrypt[i] = new Decrypt(Decrypt10);
                    if (165 <= i && i < 170)
                        decrypt[i] = new Decrypt(Decrypt42);
                    if (170 <= i && i < 175)
                        decrypt[i] = new Decrypt(Decrypt11);
                    if (175 <= i && i < 180)
                        decrypt[i] = new Decrypt(Decrypt54);
                    if (180 <= i && i < 185)
                        decrypt[i] = new Decrypt(Decrypt12);
                    if (185 <= i && i < 190)
                        decrypt[i] = new Decrypt(Decrypt14);
                    if (190 <= i && i < 195)
                        decrypt[i] = new Decrypt(Decrypt15);
                    if (195 <= i && i < 200)
                        decrypt[i] = new Decrypt(Decrypt34);
                    if (200 <= i && i < 205)
                        decrypt[i] = new Decrypt(Decrypt17);
                    if (205 <= i && i < 210)
                        decrypt[i] = new Decrypt(Decrypt30);
                    if (210 <= i && i < 215)
                        decrypt[i] = new Decrypt(Decrypt44);
                    if (215 <= i && i < 218)
                        decrypt[i] = new Decrypt(Decrypt18);
                    if (218 <= i && i < 222)
                        decrypt[i] = new Decrypt(Decrypt51);
                    if (222 <= i && i < 225)
                        decrypt[i] = new Decrypt(Decrypt61);
                    if (225 <= i && i < 230)
                        decrypt[i] = new Decrypt(Decrypt19);
                    if (230 <= i && i < 235)
                        decrypt[i] = new Decrypt(Decrypt21);
                    if (235 <= i && i < 240)
                        decrypt[i] = new Decrypt(Decrypt29);
                    if (240 <= i && i < 243)
                        decrypt[i] = new Decrypt(Decrypt22);
                    if (243 <= i && i < 246)
                        decrypt[i] = new Decrypt(Decrypt58);
                    if (246 <= i && i < 250)
                        decrypt[i] = new Decrypt(Decrypt27);
                    if (250 <= i && i <= 255)
                        decrypt[i] = new Decrypt(Decrypt50);
                }
        } // end of function

        /// <summary>
        /// Empties both tables; a start call afterwards needs initializeDelegateArray again.
        /// </summary>
        public void clearDelegateArray()
        {
            for (int i = 0; i < 256; i++)
            {
                encrypt[i] = null;
                decrypt[i] = null;
            }
        }

        /// <summary>
        /// Calls the step chosen by each key byte with that byte's position, from position 0
        /// upward. A byte is always a valid index into the 256-entry table, and the number of steps
        /// is Key.Length, which after EncryptStart equals the buffer length.
        /// </summary>
        public void dispatcherEncrypt(ref byte[] inB)
        {

            for (int i = 0; i < Key.Length; i++)
            {
                encrypt[Key[i]](ref inB, i);
            }
            return;
        }

        /// <summary>
        /// Walks the positions from last to first and applies the inverse step for each key byte,
        /// so later steps are undone before the earlier steps whose output they changed.
        /// </summary>
        void dispatcherDecrypt(ref byte[] inB)
        {
            for (int i = (Key.Length - 1); i >= 0; i--)
            {
                decrypt[Key[i]](ref inB, i);
            }
            return;
        }

    }// end class
}// end namespace
