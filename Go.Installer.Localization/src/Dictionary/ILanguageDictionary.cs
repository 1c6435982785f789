/*
 * Contract for key lookup of localized text and key existence checks.
 */
namespace Go.Installer.Localization.Dictionary
{
    public interface ILanguageDictionary
    {
        string Get(string key);
        bool Contains(string key);
    }
}
