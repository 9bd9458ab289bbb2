/*
 * Produces RFC 4226 HOTP codes from a decoded Key: the constructor fixes the secret, SHA-1 and the
 * code length, then each counter value maps to one code.
 */
using OtpNet;

namespace GALNORA.Objects
{
    public class CounterBasedOtpGenerator
    {
        private Hotp _hotp = null;

        public CounterBasedOtpGenerator(Key secretKey, int digits)
        {
            _hotp = new Hotp(secretKey.KeyBytes, OtpHashMode.Sha1, digits);
        }

        /// <summary>
        /// RFC 4226 HOTP code of the counter
        /// </summary>
        public string GenerateOtp(int counter)
        {
            return _hotp.ComputeHOTP(counter);
        }
    }
}
