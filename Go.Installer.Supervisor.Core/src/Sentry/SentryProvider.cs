/*
 * Base class supplying the installation context attached to Sentry events: version, identifiers,
 * install action and type, user ID and system facts. Most of these are read through
 * ISentryExternalDependencies. Subclasses provide only the DSN list and the application names
 * whose presence marks an update.
 */
using System;
using System.Text;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public abstract class SentryProvider : ISentryProvider
	{
		private const int UserIdSize = 12;
		private const string UserIdAlphabet = "abcdefghijklmnopqrstuvwxyz0123456789";
		private string userId;

		public SentryProvider(ISentryExternalDependencies dependencies)
		{
			Dependencies = dependencies;
			// Both values are computed once, here. ApplicationNames is read during base
			// construction, so a subclass must return it without relying on its own constructor
			// having run.
			InstallationAction = GetInstallationActionDescription();
			InstallationType = GetInstallationTypeDescription();
		}

		private ISentryExternalDependencies Dependencies { get; }

		public string Version => Dependencies.GetVersion();
		public string UUID => Dependencies.UUID;
		public string Country => Dependencies.Country;
		public string TimeZone => Dependencies.TimeZone;

		public string GetEventId()
		{
			return Guid.NewGuid().ToString("n");
		}

		public long GetTimestamp()
		{
			return Dependencies.GetTimestamp();
		}

		public string UserAgent => "rps-monitor-c#/" + Version;

		/// <summary>
		/// Computed on first read and then cached, so the ID stays the same for this instance.
		/// </summary>
		public string UserId => userId ?? (userId = GetUserId());
		public abstract string[] Dsn { get; }
		public abstract string[] ApplicationNames { get; }
		public string InstallationAction { get; }
		public string InstallationType { get; }

		public string OSVersion => Dependencies.OSVersion?.ToString();

		public bool IsAdministrator => Dependencies.IsAdministrator;

		private string GetInstallationActionDescription()
		{	
			foreach (var applicationName in ApplicationNames)
			{
				// Any one installed application makes the action Update.
				if (IsInstalled(applicationName))
				{
					return SentryInstallationAction.Update;
				}
			}
			return SentryInstallationAction.Install;
		}

		private string GetInstallationTypeDescription()
		{
			return Dependencies.IsOfflineInstallation()
				? SentryInstallationType.Offline
				: SentryInstallationType.Online;
		}

		private bool IsInstalled(string applicationName)
		{
			return Dependencies.IsAppInstalled(applicationName);
		}

		private string GetUserId()
		{
			var id = Dependencies.GetMacAddress();
			return IsValidAsUserId(id) ? Mask(id) : Mask(GetRandomUserId());
		}

		private static string Mask(string id)
		{
			var lower = id.ToLower();
			// Keeps the first twelve characters, so "001A2B3C4D5E" becomes "001a-2b3c-4d5e".
			return lower.Substring(0, 4) + "-" + lower.Substring(4, 4) + "-" + lower.Substring(8, 4);
		}

		private static bool IsValidAsUserId(string id)
		{
			// An empty or shorter value would make Substring throw in Mask, so such values fall
			// back to a random ID.
			return !string.IsNullOrEmpty(id) && !(id.Length < UserIdSize);
		}

		private static string GetRandomUserId()
		{
			var random = new Random();
			var stringBuilder = new StringBuilder();
			for (var index = 0; index < UserIdSize; ++index)
			{
				// Picks twelve characters from the 36-symbol alphabet. A new Random on each call
				// gives a different ID on each run.
				stringBuilder.Append(UserIdAlphabet[random.Next(UserIdAlphabet.Length)]);
			}
			return stringBuilder.ToString();
		}

		public ulong GetFreeSpaceDisk()
		{
			return Dependencies.GetProgramFilesDriveFreeSpaceBytes();
		}
	}
}
