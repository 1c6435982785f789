/*
 * Holds a fixed lookup table from hex error-code strings to their symbolic Windows and installer
 * error names, so that reported codes are readable.
 */
using System.Collections.Generic;

namespace Go.Installer.Supervisor.Core.Sentry.Mappings
{
	public static class ErrorCodes
	{
		/// <summary>
		/// Keys must match the format ErrorCode stores: a 0x prefix and eight lowercase hex digits.
		/// The default comparer is case-sensitive, so a key written as "0x8007007E" would never
		/// match. A code missing from this table is still reported, just without a name.
		/// </summary>
		public static readonly Dictionary<string, string> ErrorMessageByCode = new Dictionary<string, string>
		{
			{ "0x80010108", "RPC_E_DISCONNECTED" },
			{ "0x80070002", "ERROR_FILE_NOT_FOUND" },
			{ "0x80070004", "ERROR_TOO_MANY_OPEN_FILES" },
			{ "0x80070005", "ERROR_ACCESS_DENIED" },
			{ "0x80070070", "ERROR_DISK_FULL" },
			{ "0x8007007e", "ERROR_MOD_NOT_FOUND" },
			{ "0x800700e8", "ERROR_NO_DATA" },
			{ "0x8007051b", "ERROR_INVALID_OWNER" },
			{ "0x80070641", "ERROR_INSTALL_SERVICE_FAILURE" },
			{ "0x80070642", "ERROR_INSTALL_USEREXIT" },
			{ "0x80070643", "ERROR_INSTALL_FAILURE" },
			{ "0x80070652", "ERROR_INSTALL_ALREADY_RUNNING" },
			{ "0x80070659", "ERROR_INSTALL_PACKAGE_REJECTED" },
			{ "0x80070666", "ERROR_PRODUCT_VERSION" },
			{ "0x80070bc9", "ERROR_FAIL_REBOOT_REQUIRED" },
			{ "0x800713ec", "C_ERROR_MISSING_REQUIREMENTS" },
			{ "0x80072ee2", "ERROR_INTERNET_TIMEOUT" },
			{ "0x80072ee7", "ERROR_INTERNET_NAME_NOT_RESOLVED" },
			{ "0x80072efd", "ERROR_INTERNET_CANNOT_CONNECT" },
			{ "0x80072efe", "ERROR_INTERNET_CONNECTION_ABORTED" },
			{ "0x80072eff", "ERROR_INTERNET_CONNECTION_RESET" },
			{ "0x80072f19", "ERROR_INTERNET_SEC_CERT_REV_FAILED" },
			{ "0x80072f7d", "ERROR_INTERNET_SECURITY_CHANNEL_ERROR" },
			{ "0x800b0003", "TRUST_E_SUBJECT_FORM_UNKNOWN" },
			{ "0x800b0100", "TRUST_E_NOSIGNATURE" }, 
		};
	}
}
