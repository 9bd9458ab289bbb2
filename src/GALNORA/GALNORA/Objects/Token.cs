namespace GALNORA.Objects
{
    public class Token
    {
        // Base32 HOTP secret
        public string SecretKey { get; set; }

        // Counter of the last OTP generated
        public int Counter { get; set; }
    }
}
