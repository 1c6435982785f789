/*
 * Delivers one event JSON to each configured DSN. Send starts one thread per DSN, and each thread
 * parses the DSN, builds the X-Sentry-Auth header and posts the JSON. Any failure on a thread is
 * caught and passed to DoOnError and then to the optional callback.
 */
using Go.Utils.Dispatchers;
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public class SentryDispatcher
	{
		public SentryDispatcher(ISentryProvider provider, Action<Exception> onError)
		{
			Provider = provider;
			OnError = onError;
		}

		private ISentryProvider Provider { get; }
		private Action<Exception> OnError { get; }

		public void Send(string message)
		{
			foreach (var dsn in Provider.Dsn)
			{
				// These are foreground threads: the caller returns at once, but the process waits
				// for them to finish. Each thread gets its own dsn, because a foreach variable is
				// fresh on each iteration.
				new Thread(() =>
				{
					SafeSend(dsn, message);
				}).Start();
			}
		}

		private void SafeSend(string dsn, string message)
		{
			try
			{
				Send(new SentryDsn(dsn), message);
			}
			catch (Exception e)
			{
				DoOnError(e);
			}
		}

		protected virtual void DoOnError(Exception e)
		{
			OnError?.Invoke(e);
		}

		private void Send(SentryDsn dsn, string message)
		{
			// The header looks like "Sentry sentry_version=7, sentry_timestamp=<ts>,
			// sentry_key=<public>", and the secret is added only when the DSN has one.
			var builder = new StringBuilder()
				.Append("Sentry sentry_version=7, ")
				.Append($"sentry_timestamp={Provider.GetTimestamp()}, ")
				.Append($"sentry_key={dsn.PublicKey}");

			if (!string.IsNullOrEmpty(dsn.SecretKey))
			{
				builder.Append($", sentry_secret={dsn.SecretKey}");
			}

			Send(dsn.Uri, Provider.UserAgent, builder.ToString(), message);
		}

		protected virtual string Send(string address, string userAgent, string auth, string message)
		{
			// Virtual so that a subclass can wrap the HTTP call. PolicyDispatcher is set to
			// Retry(3) with a 250 ms wait.
			return new PolicyDispatcher()
				.Retry(3)
				.WaitBeforeRetry(TimeSpan.FromMilliseconds(250))
				.Execute(() =>
				{
					using (var client = new WebClient())
					{
						client.Encoding = Encoding.UTF8;
						client.Headers
							.Add("Content-Type", "application/json");
						client.Headers
							.Add("User-Agent", userAgent);
						client.Headers
							.Add("X-Sentry-Auth", auth);
							
						return client.UploadString(address, message);
					}
				});
		}
	}
}
