/*
 * Extracts Windows-style error codes such as 0x80070005 from log text and wraps each one so codes
 * can be compared, deduplicated and sorted by numeric value. GetErrorCodes passes each matched
 * string to the constructor, and ToString adds the symbolic name from ErrorCodes when the exact
 * string is a key there.
 */
using Go.Installer.Supervisor.Core.Sentry.Mappings;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Go.Installer.Supervisor.Core.Sentry
{
	public class ErrorCode : IComparable<ErrorCode>
	{
		private const string ErrorCodePattern = "0x[a-f0-9]{8}";
		private static readonly Regex ErrorCodeRegex = new Regex(ErrorCodePattern, RegexOptions.Compiled);
		/// <summary>
		/// Matches text such as "Error 0x…" or "error: 0x…", and group 1 captures only the code.
		/// Only lowercase hex digits match, so a code written in uppercase is not picked up.
		/// </summary>
		private static readonly string InputErrorCodePattern = @"[Ee]rror[:]? (" + ErrorCodePattern + ")";
		private static readonly Regex InputErrorCodeRegex = new Regex(InputErrorCodePattern, RegexOptions.Compiled);

		public static ErrorCode[] GetErrorCodes(string input)
		{
			var codes = new List<ErrorCode>();

			if (string.IsNullOrEmpty(input))
			{
				return codes.ToArray();
			}

			var matches = InputErrorCodeRegex.Matches(input);
			foreach (Match match in matches)
			{
				codes.Add(new ErrorCode(match.Groups[1].Value));
			}
			return codes.ToArray();
		}

		public ErrorCode(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (!ErrorCodeRegex.IsMatch(value))
			{
				throw new ArgumentException("Invalid error code.", "value");
			}

			Value = value;
			// Convert.ToUInt64 with base 16 accepts the 0x prefix, so "0x80070005" becomes
			// 2147942405, the number CompareTo and Equals work on.
			IntValue = Convert.ToUInt64(value, 16);
		}

		private string Value { get; }
		private ulong IntValue { get; }
		
		public int CompareTo(ErrorCode other)
		{
			return IntValue.CompareTo(other.IntValue);
		}

		public override bool Equals(object obj)
		{
			if (obj is ErrorCode other)
			{
				return IntValue.Equals(other.IntValue);
			}
			
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			// The lookup uses the exact string, so "0x80070005" prints as "0x80070005
			// (ERROR_ACCESS_DENIED)" and a code not in the table prints bare.
			if (ErrorCodes.ErrorMessageByCode.TryGetValue(Value, out var message))
			{
				return Value + " (" + message + ")";
			}

			return Value;
		}
	}
}
