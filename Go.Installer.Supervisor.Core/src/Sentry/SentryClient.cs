/*
 * Turns supervisor events into Sentry events and hands the JSON to a SentryDispatcher. Each send
 * starts from GetMessageBuilder, which stamps the shared tags, identifiers and system-information
 * extras. It then adds the message and either an exit-code tag, an exception or log breadcrumbs
 * before building. The dispatcher sends on separate threads, so these methods return before
 * delivery.
 */
using Go.Installer.Supervisor.Core.Sentry.Message;
using Go.Utils.System;
using System;
using System.Collections.Generic;
using System.Text;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public class SentryClient
	{
		private const string SentryLoggerId = "rps.win.installer.monitor";

		/// <summary>
		/// When no ISystemInfo is supplied, it uses a SystemInfo backed by a WMI querier.
		/// </summary>
		public SentryClient(ISentryProvider provider, SentryDispatcher dispatcher)
			: this(provider, dispatcher, new SystemInfo(new SystemInformation.WMI.WMIQuerier()))
		{}

		public SentryClient(ISentryProvider provider, SentryDispatcher dispatcher, ISystemInfo systemInfo)
		{
			Provider = provider;
			Dispatcher = dispatcher;
			SystemInfo = systemInfo;
		}

		private ISentryProvider Provider { get; }
		private SentryDispatcher Dispatcher { get; }
		
		private ISystemInfo SystemInfo { get; }

		public void Send(string level, string message)
		{
			Dispatcher.Send(GetMessageBuilder(level)
				.Message(message)
				.Build());
		}

		public void Send(string level, string message, int codeExit)
		{
			Dispatcher.Send(GetMessageBuilder(level)
				.Message(message)
				.AddTags(new TagsBuilder()
					.CodeExit(codeExit))
				.Build());
		}

		public void Send(string level, string message, Exception ex)
		{
			Dispatcher.Send(GetMessageBuilder(level)
				.Culprit(ex.TargetSite?.DeclaringType?.FullName)
				.AddExtra("Exception", ex)
				.AddException(new ExceptionBuilder()
					.Type(ex.GetType().Name)
					.Value(ex.Source))
				.Message(message)
				.Build());
		}

		/// <summary>
		/// Each log line becomes a breadcrumb stamped with the current time, not the line's own
		/// time. Every error code found in the line is collected for the message.
		/// </summary>
		public void SendError(IDictionary<string, IList<string>> content)
		{
			var builder = GetMessageBuilder(SentryLevel.Error);
			var errorCodes = new List<ErrorCode>();
			foreach (var log in content)
			{
				foreach (var line in log.Value)
				{
					errorCodes.AddRange(ErrorCode.GetErrorCodes(line));
					builder.AddBreadcrumb(new BreadcrumbBuilder()
						.Timestamp(Provider.GetTimestamp())
						.Category(log.Key)
						.Message(line));
				}
			}

			// With no codes the message stays "Error". Otherwise the codes are appended, for
			// example "Error: 0x80070005 (ERROR_ACCESS_DENIED), 0x80070643
			// (ERROR_INSTALL_FAILURE)".
			var sb = new StringBuilder("Error");
			AppendErrorCodesToMessage(sb, errorCodes);
			builder.Message(sb.ToString());
			Dispatcher.Send(builder.Build());
		}

		/// <summary>
		/// Deduplicates through dictionary keys using ErrorCode's Equals and GetHashCode. The order
		/// of the result does not matter, because the caller sorts it.
		/// </summary>
		private static List<T> Distinct<T>(IEnumerable<T> items)
		{
			var unique = new Dictionary<T, object>();
			foreach (var item in items)
			{
				if (!unique.ContainsKey(item))
				{
					unique.Add(item, null);
				}
			}
			return new List<T>(unique.Keys);
		}

		private static void AppendErrorCodesToMessage(StringBuilder sb, List<ErrorCode> errorCodes)
		{
			if (errorCodes == null || errorCodes.Count == 0)
			{
				return;
			}

			// For the codes [0x80070643, 0x80070005, 0x80070643] this leaves two, sorted by
			// numeric value as 0x80070005 then 0x80070643.
			errorCodes = Distinct(errorCodes);
			errorCodes.Sort();

			sb.Append(": ");
			foreach (var errorCode in errorCodes)
			{
				sb.Append(errorCode);
				sb.Append(", ");
			}
			// Drops the trailing ", " written after the last code.
			sb.Remove(sb.Length - 2, 2);
		}

		/// <summary>
		/// Queries the system information again for every event, so each send repeats these calls.
		/// </summary>
		private MessageBuilder GetMessageBuilder(string level)
		{
			return new MessageBuilder()
				.AddTags(new TagsBuilder()
					.UUID(Provider.UUID)
					.InstallationType(Provider.InstallationType)
					.InstallationAction(Provider.InstallationAction)
					.Country(Provider.Country)
					.TimeZone(Provider.TimeZone)
					.OSVersion(Provider.OSVersion))
				.EventId(Provider.GetEventId())
				.Timestamp(Provider.GetTimestamp())
				.Level(level)
				.Logger(SentryLoggerId)
				.Release(Provider.Version)
				.AddUser(new UserBuilder().Id(Provider.UserId))
				.AddExtra("DiskDrives", SystemInfo.GetDiskDrives())
				.AddExtra("FreeDiskSpace", Provider.GetFreeSpaceDisk())
				.AddExtra("IsAdministrator", Provider.IsAdministrator)
				.AddExtra("PhysicalMemories", SystemInfo.GetPhysicalMemories())
				.AddExtra("Processos", SystemInfo.GetProcessors())
				.AddExtra("Printers", SystemInfo.GetPrinters())
				.AddExtra("SoundDevices", SystemInfo.GetSoundDevices())
				.AddExtra("VideoControllers", SystemInfo.GetVideoControllers())
				.AddExtra("OperatingSystem", SystemInfo.GetOperatingSystem())
				.AddExtra("StartupCommands", SystemInfo.GetStartupCommands())
				.AddExtra("AntiVirusProducts", SystemInfo.GetAntiVirusProducts());
		}
	}
}
