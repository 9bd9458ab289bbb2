/*
 * Decodes a Base32 secret once, at construction, into the bytes HOTP generation needs.
 */
using System;
using OtpNet;

namespace GALNORA.Objects
{
    public class Key
    {
        private byte[] _keyBytes = null;

        public Key(string base32Secret)
        {
            try
            {
                _keyBytes = Base32Encoding.ToBytes(base32Secret);
            }
            catch (Exception e)
            {
                // Decoding errors surface as a plain Exception holding the decoder's message.
                throw new Exception("Secret key could not be read. More details: " + e.Message);
            }
        }

        public byte[] KeyBytes
        {
            get { return _keyBytes; }
        }
    }
}
