/*
 * Parses a Sentry DSN into the store endpoint URL and the public and optional secret keys used for
 * authentication.
 */
using System;
using System.Linq;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public class SentryDsn
	{
		public SentryDsn(string dsn)
		{
			var dsnAsUri = new Uri(dsn);
			var path = GetPath(dsnAsUri);
			var projectId = dsnAsUri.Segments.Last();

			Uri = dsnAsUri.Scheme + "://" + dsnAsUri.Authority + "/" + path + "api/" + projectId + "/store/";

			var values = dsnAsUri.UserInfo.Split(':');
			PublicKey = values[0];
			SecretKey = values.Length > 1 ? values[1] : null;
		}

		private static string GetPath(Uri dsnAsUri)
		{
			if (dsnAsUri.Segments.Length != 3)
			{
				return "";
			}
			return dsnAsUri.Segments[1];
		}

		public string Uri { get; }
		public string PublicKey { get; }
		public string SecretKey { get; }
	}
}
