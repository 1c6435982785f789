/*
 * Wraps another IRepository so that any exception from reading or saving is logged and swallowed
 * instead of reaching the caller.
 */
using log4net;

namespace Go.Storage.Repositories
{
	public class FailSafeRepository : IRepository
	{
		private readonly IRepository repository;
		private static readonly ILog Log = LogManager.GetLogger(typeof(FailSafeRepository));

		public FailSafeRepository(IRepository repository)
		{
			this.repository = repository;
		}

		public string GetStringValue(string name)
		{
			try
			{
				return repository.GetStringValue(name);
			}
			catch (System.Exception ex)
			{
				Log.Error("Error getting '" + name + "' from repository", ex);
				// A failed read returns an empty string, so callers cannot tell it from a stored
				// empty value.
				return string.Empty;
			}
		}

		public void Save(string name, string value)
		{
			try
			{
				repository.Save(name, value);
			}
			catch (System.Exception ex)
			{
				Log.Error("Error saving '" + name + "' into repository", ex);
			}
		}
	}
}
