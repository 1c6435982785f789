/*
 * Extends SentryDispatcher so that each outgoing request, its response and any send failure are
 * written to the log4net log, with the secret key hidden in the auth header.
 */
using log4net;
using System;
using System.Text.RegularExpressions;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public class LoggedSentryDispatcher : SentryDispatcher
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(LoggedSentryDispatcher));

		public LoggedSentryDispatcher(ISentryProvider provider, Action<Exception> onError)
			: base(provider, onError)
		{
		}

		protected override void DoOnError(Exception e)
		{
			// Logs first, then lets the base class run the caller's error callback.
			Log.Error("Could not send the log content to Sentry!", e);
			base.DoOnError(e);
		}

		protected override string Send(string address, string userAgent, string auth, string message)
		{
			Log.Info("Sentry Cilent ");
			Log.Info(string.Concat("Address...: ", address));
			Log.Info(string.Concat("Auth......: ", HideSecret(auth)));
			Log.Info(string.Concat("User Agent: ", userAgent));
			Log.Info(string.Concat("Message...: ", message));

			var response = base.Send(address, userAgent, auth, message);
			Log.Info(string.Concat("Response..: ", response));

			return response;
		}

		private static string HideSecret(string auth)
		{
			// Replaces everything from sentry_secret= up to the next comma, or to the end, with
			// ***, leaving the public key and other fields readable.
			return auth == null ? null : Regex.Replace(auth, "sentry_secret=[^,]*", "sentry_secret=***");
		}
	}
}
