/*
 * Declares decryption of an encrypted string back to text with a key.
 */
namespace GALNORA.Interfaces
{
    public interface IAesProvider
    {
        string Decrypt(string encrypted, string key);
    }
}
