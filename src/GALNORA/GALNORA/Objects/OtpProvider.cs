/*
 * Manages a counter-based one-time-password token kept in a settings store that the constructor
 * creates before any read. CreateToken decrypts a backend seed with the activation code and saves
 * it with the counter at -1. GenerateNewOtp checks that a secret exists, then builds a
 * GenerationReadyToken that advances and saves the counter, and hands the secret and new counter
 * to a CounterBasedOtpGenerator for a six-digit code.
 */
using System;
using GALNORA.Interfaces;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    public class OtpProvider
    {
        private ISettingsFileProvider _settingsFileProvider = null;
        private IHmacProvider _HmacProvider = null;
        private IAesProvider _AesProvider = null;

        public OtpProvider()
        {
            _settingsFileProvider = DependencyService.Get<ISettingsFileProvider>();
            _settingsFileProvider.AttemptToCreate();
            _HmacProvider = DependencyService.Get<IHmacProvider>();
            _AesProvider = DependencyService.Get<IAesProvider>();
        }

        public Token CurrentToken 
        {
            get { return _settingsFileProvider.ReadToken(); }
        }

        /// <summary>
        /// Only the presence of a non-blank secret is checked; the counter and other token fields
        /// are not examined.
        /// </summary>
        public bool HasValidToken
        {
            get 
            {
                Token token = CurrentToken;

                if (token == null || string.IsNullOrWhiteSpace(token.SecretKey))
                    return false;
                else
                    return true; // Just to make this easier - user does have a secretkey and so can generate OTPs
            }
        }

        /// <summary>
        /// Any decryption or save failure yields the same failing message, so the underlying cause
        /// is not passed on.
        /// </summary>
        public Operation CreateToken(SeedResponse seedResponse, string activationCode)
        {
            Operation result = new Operation("OTP Seed Setup");
            
            try
            {
                // Decrypt and store the seed
                Token token = new Token();
                token.SecretKey = _AesProvider.Decrypt(seedResponse.EncryptedSeed, activationCode);
                token.Counter = -1; // This will increment to start with a hotpcode of 0.

                _settingsFileProvider.Save(token);
                result.CreateSuccessfulResult(null);
            }
            catch (Exception)
            {
                result.CreateFailingResult("Seed could not be decrypted and stored");
            }
                    
            return result;
        }

        public Operation GenerateNewOtp()
        {
            Operation result = new Operation("OTP Generation");

            try
            {
                if (!HasValidToken)
                {
                    result.CreateFailingResult("User does not have a valid token to generate OTPs");
                    return result;
                }

                // Constructing this reads the token, increments its counter and saves it before
                // any code is computed, so that counter step stays consumed even if the generator
                // below throws.
                GenerationReadyToken preppedToken = new GenerationReadyToken(_settingsFileProvider);
                Key secretKey = new Key(preppedToken.SecretKey);
                CounterBasedOtpGenerator otpGenerator = new CounterBasedOtpGenerator(secretKey, 6);
                string hotpCode = otpGenerator.GenerateOtp(preppedToken.Counter);

                result.CreateSuccessfulResult(hotpCode);
            }
            catch (Exception)
            {
                result.CreateFailingResult("OTP could not be generated");
            }

            return result;
        }

        /// <summary>
        /// HOTP dynamic truncation: the HMAC of the counter is reduced to a non-negative 31-bit
        /// integer, then to the requested number of decimal digits.
        /// </summary>
        private string HOTP(string key, ulong counter, int digits = 6)
        {
            try
            {
                byte[] hmacArray = _HmacProvider.GenerateNewHmac(key, counter);
                // The low four bits of the last byte give an offset from 0 to 15, and four bytes
                // are read from there, so the HMAC must be at least 19 bytes long.
                int offset = hmacArray[hmacArray.Length - 1] & 0xf;
                // Masking the first byte with 0x7f clears the sign bit, keeping truncHash
                // non-negative.
                int truncHash = (hmacArray[offset] & 0x7f) << 24
                                     | (hmacArray[offset + 1] & 0xff) << 16
                                       | (hmacArray[offset + 2] & 0xff) << 8
                                         | (hmacArray[offset + 3] & 0xff);
                // Example with 6 digits: truncHash 123045678 modulo 1000000 gives 45678, and the
                // "000000" format string pads it to "045678".
                int hotpCode = truncHash % (int)Math.Pow(10, digits);
                return hotpCode.ToString(string.Empty.PadRight(digits, '0'));
            }
            catch (Exception e)
            {
                throw new Exception("HOTP generation failed. More details: " + e.Message);
            }
        }
    }

    public class GenerationReadyToken
    {
        private string _secretKey = null;
        private int _counter;

        /// <summary>
        /// Every new instance advances and persists the stored counter by one as a side effect.
        /// </summary>
        public GenerationReadyToken(ISettingsFileProvider settingsFileProvider)
        {
            PrepTokenForOtpGeneration(settingsFileProvider);
        }

        public string SecretKey
        {
            get { return _secretKey; }
        }
        public int Counter
        {
            get { return _counter; }
            set { _counter = value; }
        }

        private void PrepTokenForOtpGeneration(ISettingsFileProvider settingsFileProvider)
        {
            try
            {
                //Read token in storage
                Token currentToken = settingsFileProvider.ReadToken();

                //Increase counter by one
                currentToken.Counter++;

                //Save token with new counter
                settingsFileProvider.Save(currentToken);

                // Prep ready properties
                _secretKey = currentToken.SecretKey;
                _counter = currentToken.Counter;
            }
            catch (Exception e)
            {
                // A null token from ReadToken or a failed save surfaces here as a new Exception
                // carrying only the original message.
                throw new Exception("Token could not be prepped for new OTP generation. More details: " + e.Message);
            }
        }
    }
}
