using System;
using System.Security.Cryptography;
using UnityEngine;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ValvitixExtension;
using Rijndael = System.Security.Cryptography.Rijndael;

namespace PM.Utils
{
    /// <summary>
    /// Verifies RSA signatures with a public key passed as a Base64 DER SubjectPublicKeyInfo.
    /// </summary>
    public class PMSecurityUtils
    {
        public static string GetPubKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// The signature must be PKCS#1 v1.5 over the SHA-256 hash of data, made with the matching
        /// private key.
        /// </summary>
        public static bool VerifyRSADataWithSHA256(byte[] data, byte[] signature, string pubKey)
        {
            using (RSACryptoServiceProvider RSA  = GetPublicKey(pubKey))
                return RSA.VerifyData (data, "SHA256", signature);
        }

        /// <summary>
        /// Equal only when the lengths match and every byte matches; it returns at the first
        /// mismatch.
        /// </summary>
        static bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                    return false;
                i++;
            }
            return true;
        }

        /// <summary>
        /// Parses the DER by hand: outer SEQUENCE, fixed rsaEncryption AlgorithmIdentifier, BIT
        /// STRING, inner SEQUENCE, then modulus and exponent INTEGERs. Only 0x81/0x82 long-form
        /// lengths are accepted; any other layout returns null.
        /// </summary>
        static RSACryptoServiceProvider GetPublicKey(String publicKeyString)
        {
            // encoded OID sequence for  PKCS #1 rsaEncryption szOID_RSA_RSA = "1.2.840.113549.1.1.1"
            byte[] SeqOID = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            byte[] seq = new byte[15];

            // --------- Set up stream to read the asn.1 encoded SubjectPublicKeyInfo blob ------
            byte[] x509key = System.Convert.FromBase64String(publicKeyString);
            int x509size = x509key.Length;

            // wrap Memory Stream with BinaryReader for easy reading
            MemoryStream mem = new MemoryStream(x509key);
            BinaryReader binr = new BinaryReader(mem);

            try
            {
                ushort twobytes = binr.ReadUInt16(); // data read as little endian order (actual data order for Sequence is 30 81 <- we read in bit-endian order 0x8130)
                if (twobytes == 0x8130) // data read as little endian order (actual data order for Sequence is 30 81)
                    binr.ReadByte();			// advance 1 byte
                else if (twobytes == 0x8230)
                    binr.ReadInt16();			// advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 1");

                    return null;
                }

                seq = binr.ReadBytes(15);
                if (!CompareBytearrays(seq, SeqOID))
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 1.5");

                    return null;
                }

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8103) //data read as little endian order (actual data order for Bit String is 03 81)
                    binr.ReadByte();	//advance 1 byte
                else if (twobytes == 0x8203)
                    binr.ReadInt16();	//advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 2");

                    return null;
                }

                // The BIT STRING's unused-bits count must be zero.
                byte bt = binr.ReadByte();
                if (bt != 0x00)		//expect null byte next
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 3");

                    return null;
                }

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8130) //data read as little endian order (actual data order for Sequence is 30 81)
                    binr.ReadByte();	//advance 1 byte
                else if (twobytes == 0x8230)
                    binr.ReadInt16();	//advance 2 bytes
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 4");

                    return null;
                }

                twobytes = binr.ReadUInt16();
                byte lowbyte = 0x00;
                byte highbyte = 0x00;

                if (twobytes == 0x8102) //data read as little endian order (actual data order for Integer is 02 81)
                    lowbyte = binr.ReadByte();	// read next bytes which is bytes in modulus
                else if (twobytes == 0x8202)
                {
                    highbyte = binr.ReadByte(); //advance 2 bytes
                    lowbyte = binr.ReadByte();
                }
                else
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 5");

                    return null;
                }
                // The length bytes arrive big-endian. Placing them low byte first lets ToInt32
                // read them; for example 82 01 01 gives modsize 257.
                byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };   //reverse byte order since asn.1 key uses big endian order
                int modsize = BitConverter.ToInt32(modint, 0);

                byte firstbyte = binr.ReadByte();
                // Peek only: the stream is rewound so the leading-zero check does not consume a
                // modulus byte.
                binr.BaseStream.Seek(-1, SeekOrigin.Current);

                if (firstbyte == 0x00)
                {   //if first byte (highest order) of modulus is zero, don't include it
                    binr.ReadByte();			//skip this null byte
                    modsize -= 1;				//reduce modulus buffer size by 1
                }

                // For example, a declared 257 with a leading 00 reads 256 modulus bytes, without
                // the DER sign byte.
                byte[] modulus = binr.ReadBytes(modsize);   //read the modulus bytes

                if (binr.ReadByte() != 0x02)            //expect an Integer for the exponent data
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("RSACryptoServiceProvider GetPublicKey 6");

                    return null;
                }
                // The exponent length is a single short-form byte; for example 02 03 reads three
                // exponent bytes.
                int expbytes = binr.ReadByte();		// should only need one byte for actual exponent data (for all useful values)
                byte[] exponent = binr.ReadBytes(expbytes);

                // ------- create RSACryptoServiceProvider instance and initialize with public key -----
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                var rsaParameters = new RSAParameters
                {
                    Modulus = modulus,
                    Exponent = exponent
                };
                RSA.ImportParameters(rsaParameters);
                return RSA;
            }
            finally
            {
                // Closing the reader also closes the MemoryStream, both on success and on every
                // early null return.
                binr.Close();
            }
        }
    }
}
