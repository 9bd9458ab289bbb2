namespace GALNORA.Objects
{
    public class SeedResponse
    {
        // Base64 of the IV and the AES encrypted seed, unlocked by the activation code
        public string EncryptedSeed { get; set; }
    }
}
