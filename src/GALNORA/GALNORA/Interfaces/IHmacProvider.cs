/*
 * Declares producing a byte array from a string key and an unsigned counter.
 */
namespace GALNORA.Interfaces
{
    public interface IHmacProvider
    {
        byte[] GenerateNewHmac(string key, ulong counter);
    }
}
