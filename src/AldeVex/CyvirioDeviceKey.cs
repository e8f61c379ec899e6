/*
 * Builds and holds a 32-byte key pair by modular exponentiation: the public key is qbytes raised
 * to the private key, modulo pbytes, with both tables read as BigInteger values. A private key
 * comes from SetPrivateKeyBytes or, if none was set, from a cryptographic random generator. Both
 * getters call Generate lazily when their key is missing, and the string getters render the bytes
 * as lowercase hex.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace AldeVex {
    public class CyvirioDeviceKey {

        /// <summary>
        /// Read by new BigInteger as little-endian two's complement bytes.
        /// </summary>
        private byte[] privateKeyBytes;
        private byte[] publicKeyBytes;

        /// <summary>
        /// Modulus for the exponentiation in Generate.
        /// </summary>
        private static readonly byte[] pbytes =
            {
                0xe3, 0x3f, 0x72, 0xff, 0x66, 0x67, 0x62, 0x98, 0x23, 0xab, 0x2d, 0xb6, 0x55, 0xc6, 0xe0,
                0x12, 0x5e, 0x18, 0xd3, 0x86, 0x43, 0x3f, 0xda, 0x8a, 0xf6, 0xfb, 0x79, 0xc7, 0x74, 0x21,
                0x70, 0x45,
            };

        /// <summary>
        /// Base raised to the private key in Generate.
        /// </summary>
        private static readonly byte[] qbytes = {
            0xd4, 0xf0, 0x70, 0x5f, 0x6e, 0xf4, 0x80, 0x8b, 0xdc, 0x64, 0x01, 0x6f, 0xff, 0xec, 0xcd,
            0x37, 0x28, 0x0d, 0x17, 0x25, 0x1b, 0x76, 0x56, 0x79, 0xe2, 0x29, 0xdd, 0x31, 0xf5, 0x41,
            0x01, 0xc3
        };

        /// <summary>
        /// Writes the high nibble, then the low nibble; 10 to 15 plus 0x37 give 'A' to 'F', 0 to 9
        /// plus 0x30 give '0' to '9', then everything is lowercased, so 0x3F yields "3f".
        /// </summary>
        private static string ToHex(byte[] bytes) {

            char[] c = new char[bytes.Length * 2];

            byte b;

            for (int i = 0; i < bytes.Length; i++) {
                b = (byte)(bytes[i] >> 4);
                c[i * 2] = (char)(b > 9 ? b + 0x37 : b + 0x30);
                b = (byte)(bytes[i] & 0xF);
                c[(i * 2) + 1] = (char)(b > 9 ? b + 0x37 : b + 0x30);
            }
            return new string(c).ToLower();

        }

        /// <summary>
        /// Copies the 32 bytes so later changes to the caller's array leave the stored key
        /// unchanged; any other length throws FormatException.
        /// </summary>
        public void SetPublicKeyBytes(byte[] bytes) {
            if (bytes.Length != 32)
                throw new System.FormatException("Kalit uzunligi noto'g'ri");

            this.publicKeyBytes = new byte[32];
            Array.Copy(bytes, 0, this.publicKeyBytes, 0, 32);
        }

        public void SetPrivateKeyBytes(byte[] bytes) {

            if (bytes.Length != 32)
                throw new System.FormatException("Kalit uzunligi noto'g'ri");

            this.privateKeyBytes = new byte[32];
            Array.Copy(bytes, 0, this.privateKeyBytes, 0, 32);

        }

        /// <summary>
        /// Returns the stored array itself, not a copy. If only the private key is set, Generate
        /// derives the matching public key from it.
        /// </summary>
        public byte[] GetPublicKeyBytes() {
            if (this.publicKeyBytes == null)
                Generate();
            return this.publicKeyBytes;
        }

        public byte[] GetPrivateKeyBytes() {
            if (this.privateKeyBytes == null)
                Generate();
            return this.privateKeyBytes;

        }

        public string GetPublicKey() {
            return ToHex(GetPublicKeyBytes());
        }

        public string GetPrivateKey() {
            return ToHex(GetPrivateKeyBytes());
        }

        /// <summary>
        /// Keeps an existing private key but always recomputes publicKeyBytes, replacing any value
        /// set through SetPublicKeyBytes.
        /// </summary>
        public void Generate() {

            BigInteger p = new BigInteger(pbytes);
            BigInteger q = new BigInteger(qbytes);

            if (this.privateKeyBytes == null) {
                RNGCryptoServiceProvider generator = new RNGCryptoServiceProvider();
                this.privateKeyBytes = new byte[32];
                generator.GetBytes(this.privateKeyBytes);
            }

            BigInteger privateKey = new BigInteger(this.privateKeyBytes);
            BigInteger publicKey = BigInteger.ModPow(q, privateKey, p);

            byte[] publicKeyTempBytes = publicKey.ToByteArray();

            // ToByteArray gives the shortest little-endian form, so the result is copied to the
            // end of a zeroed 32-byte buffer; a 31-byte result lands at offset 1, leaving index 0
            // zero.
            this.publicKeyBytes = new byte[32];

            int offset = this.publicKeyBytes.Length - publicKeyTempBytes.Length;
            Array.Copy(publicKeyTempBytes, 0, this.publicKeyBytes, offset, publicKeyTempBytes.Length);

        }
    }
}
