/*
 * Contract for reading and saving string values by name.
 */
namespace Go.Storage.Repositories
{
    public interface IRepository
    {
        string GetStringValue(string name);

        void Save(string name, string value);
    }
}
