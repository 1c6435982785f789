/*
 * Runs one supervised installation and reports it. Start wires up the dependency, installer and
 * Sentry objects, migrates data from an earlier installation and checks system requirements. It
 * then stops running app processes, downloads and runs the light installer, and reports the result
 * and timings. A cancelled or failed install, or any exception, ends in a migration rollback,
 * while a success ends in clean-up and a migration summary.
 */
using Go.Installer.Localization;
using Go.Installer.Supervisor.Core.Migrations;
using Go.Installer.Supervisor.Core.Installation;
using Go.Installer.Supervisor.Core.Providers;
using Go.Installer.Supervisor.Core.Requirements;
using Go.Installer.Supervisor.Core.Sentry;
using Go.Installer.Supervisor.Reporting;
using Go.Installer.Supervisor.Reporting.Constants;
using Go.Utils.System;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SystemInformation.WMI;
using Go.Utils.Notifications;

namespace Go.Installer.Supervisor.Core
{
	public class Supervisor
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(Supervisor).Name);
		
		public static void Start()
		{
			Log.Info("Installation start");

			// This one WinDependencies object feeds the installer provider, the Sentry provider,
			// the requirement checks and the performance reporting.
			var dependencies = new WinDependencies(new SystemInformation.SystemInformationProvider(new WMIQuerier()));

			var installerProvider = GetInstallerProvider(dependencies);
			var sentryProvider = GetSentryProvider(dependencies);

			var sentryDispatcher = GetSentryDispatcher(sentryProvider);
			var sentryClient = new SentryClient(sentryProvider, sentryDispatcher);

			var migration = new RalvavioMigration(new FileSystem());
			// Attached before Migrate so that errors raised during migration are reported as
			// Sentry error events.
			migration.Error += (sender, args) => {
				var error = args.GetException();
				sentryClient.Send(SentryLevel.Error, error.Message, error);
			};

			try
			{
				migration.Migrate();

				sentryClient.Send(SentryLevel.Info, InfoMessage(sentryProvider, "Supervisor started!"));
				Log.Info(string.Concat("Device user ID: ", dependencies.UUID));
				Log.Info(string.Concat("OS Version....: ", dependencies.OSVersion));

				// Throws SystemRequirementsException when a requirement fails, which skips the
				// installation and lands in the first catch.
				ValidateSystemRequirements(dependencies);
				
				// Stops the listed app and msiexec processes before the installer starts.
				new ProcessManager(sentryClient).TryKill("RestaurantApp", "GoRalvavio", "msiexec", "Ralvavio", "요기요주문접수");

                var installer = new LoggedGoInstaller(installerProvider);
				var exitCode = InstallRps(installer);
				var result = new InstallationResult(exitCode);

				// The exit code goes out as a tag for every completed run, before the outcome is
				// branched on.
				sentryClient.Send(SentryLevel.Info, InfoMessage(sentryProvider, result.Description), exitCode);

				// Logs are read before the result is checked. Every outcome reports their time spans,
				// but only the error path sends them to Sentry.
				var content = GetLogContent(installer);
				SendTimeSpans(dependencies, sentryProvider, result, FindBootstrapperLogLines(content));
				// Both cancel and success return early, so neither logs the finish line. Cancel
				// rolls the migration back first.
				if (result.IsCancelled)
				{
					migration.Rollback();
					return;
				}
				else if (!result.IsError)
				{
                    // Success keeps the migrated data and reports which migration steps happened,
                    // each shown as [x] or [ ].
                    migration.AfterMigrationCleanUp();
                    string installType = migration.GoWinVersion2Found ? "Go Ralvavio migration" : "Go Ralvavio fresh install";
                    string cacheMigrated = migration.CacheMigrated ? "[x]" : "[ ]";
                    string storageMigrated = migration.StorageMigrated ? "[x]" : "[ ]";
                    string goWinUninstalled = migration.GoWinUninstalled ? "[x]" : "[ ]";
                    sentryClient.Send(SentryLevel.Info, InfoMessage(sentryProvider, installType + ": Cache " + cacheMigrated + " | Storage " + storageMigrated + " | Uninstall " + goWinUninstalled));
					return;
				}
				
				// Only an error result reaches this point. The full log content goes to Sentry
				// with its error codes, and the dialog shows the same user ID that was sent with
				// the event.
				sentryClient.SendError(content);
				ShowErrorMessage(LocalizedMessage.ErrorCode + "\n" + sentryProvider.UserId);
			}
			catch (SystemRequirementsException exception)
			{
				// Requirement failures are reported as warnings rather than errors, and the user
				// gets an information dialog.
				OnSystemRequirementsException(sentryClient, exception);
            }
            catch (Exception e)
			{
				sentryClient.Send(SentryLevel.Error, e.Message, e);
				Log.Error(e.Message, e);
				ShowErrorMessage(e);
			}
			// Reached after an error result and after either catch, so every path except cancel
			// and success rolls the migration back.
			migration.Rollback();

			Log.Info("Installation finish");
		}
		
		private static void ValidateSystemRequirements(WinDependencies dependencies)
		{
			var validator = new RequirementsValidator(GetSystemRequirements(dependencies));
			if (!validator.IsValid)
			{
				throw new SystemRequirementsException(validator.Result());
			}
		}

		private static IList<string> FindBootstrapperLogLines(IDictionary<string, IList<string>> logContent)
		{
			if (logContent == null)
			{
				return null;
			}

			// Picks the first log whose first line names both Burn and Go_Light_Installer. It
			// returns null when none matches, and SendTimeSpans then sends the result alone.
			return logContent.Values.FirstOrDefault(l => l.Any() && l.First().Contains("Burn") && l.First().Contains("Go_Light_Installer"));
		}

		/// <summary>
		/// Reports the bootstrapper log's time spans to BigQuery, or the result alone when there is
		/// no log.
		/// </summary>
		private static void SendTimeSpans(IPerformanceProvider provider, ISentryProvider sentryProvider, InstallationResult result, IList<string> logLines)
		{
			var monitor = new TimePerformanceMonitor(provider)
				.InstallationType(sentryProvider.InstallationType)
				.InstallationAction(sentryProvider.InstallationAction)
				.InstallationSuccessful(!result.IsError && !result.IsCancelled)
				.InstallationResultDescription(result.Description)
				.Source(InstallationEventSource.Supervisor);

			if (logLines == null)
			{
				monitor.SendAsync();
			}
			else
			{
				monitor.SendAsync(logLines);
			}
		}

		private static string InfoMessage(ISentryProvider sentryProvider, string message)
		{
			// Prefixes the message with the installation action in upper case.
			return sentryProvider.InstallationAction.ToUpper() + ": " + message;
		}

		private static void OnSystemRequirementsException(SentryClient sentryClient, SystemRequirementsException e)
		{
			Log.Warn(e.Message, e);

			// The dialog text is the exception message, a blank line, then one "- " line per
			// failed requirement. Each failure is also sent to Sentry as its own warning event.
			var message = new StringBuilder().AppendLine(e.Message).AppendLine();
			foreach (var subMessage in e.ValidationResult)
			{
				Log.Warn(subMessage);
				sentryClient.Send(SentryLevel.Warning, subMessage);
				message.AppendLine("- " + subMessage);
			}

			ShowInfoMessage(message.ToString());
		}
		
		private static void ShowInfoMessage(string msg)
		{
			DialogNotifier.Instance.ShowInfo(msg, "Information");
		}

		private static void ShowErrorMessage(string msg)
		{
			DialogNotifier.Instance.ShowError(LocalizedMessage.ErrorGenericMessage + "\n\n" + msg + "\n", "Error");
		}

		private static void ShowErrorMessage(Exception e)
		{
			ShowErrorMessage(LocalizedMessage.ErrorLabel + "\n" + e.Message);
		}
		
		private static SentryDispatcher GetSentryDispatcher(ISentryProvider provider)
		{
			// Send failures are only logged, so a reporting problem does not stop the
			// installation.
			return new LoggedSentryDispatcher(provider, e =>
			{
				Log.Error(e.Message, e);
			});
		}

		private static ISentryProvider GetSentryProvider(ISentryExternalDependencies dependencies)
		{
			return Factory.NewSentryProvider(dependencies);
		}

		private static InstallerProvider GetInstallerProvider(IExternalDependencies dependencies)
		{
			return Factory.NewInstallerProvider(dependencies);
		}

        private static IDictionary<string, IList<string>> GetLogContent(LoggedGoInstaller installer)
		{
			var logFiles = installer.GetLogFiles();
			return installer.GetLogContent(logFiles);
		}

		private static int InstallRps(IInstaller installer)
		{
			// The download finishes before the installer runs, and the installer's return value is
			// the exit code that InstallationResult interprets.
			installer.DownloadLightInstaller();
			return installer.ExecuteLightInstaller();
		}

		private static IEnumerable<IRequirement> GetSystemRequirements(ISystemRequirementsProvider provider)
		{
			var requirements = new List<IRequirement>();

			requirements.Add(new OperatingSystemRequirement(provider));
			requirements.Add(new ScreenResolutionSystemRequirement(provider));
			// The disk-space requirement is built around a .NET requirement rather than listing
			// that requirement on its own.
			requirements.Add(new DiskSpaceSystemRequirement(provider, new DotNetSystemRequirement(provider)));
			requirements.Add(new AppVersionSystemRequirement(provider));

			return requirements;
		}
	}
}
