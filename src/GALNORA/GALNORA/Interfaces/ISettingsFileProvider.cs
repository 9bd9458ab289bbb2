/*
 * Declares persistent storage of the Token and of the keep-me-signed-in flag and PIN, which are
 * saved together.
 */
using GALNORA.Objects;

namespace GALNORA.Interfaces
{
    public interface ISettingsFileProvider
    {
        void AttemptToCreate();

        Token ReadToken();

        void Save(Token token);

        bool ReadKeepMeSignedIn();

        string ReadPin();

        void SavePreferences(bool keepMeSignedIn, string pin);
    }
}
