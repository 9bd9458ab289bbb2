/*
 * Declares the username, password and seed address used to reach the backend.
 */
namespace GALNORA.Objects
{
    public interface IBackendCredentialsProvider
    {
        string Username { get; }
        string Password { get; }
        string SeedAddress { get; }
    }
}
