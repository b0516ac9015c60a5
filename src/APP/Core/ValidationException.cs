using System;

namespace MELDADEX.APP.Core
{
	/// <summary>
	/// A value or an action that the business rules refuse; the message says why.
	/// </summary>
	public class ValidationException : Exception
	{
		public ValidationException(string message) : base(message)
		{
		}

		public ValidationException(string message, int code) : base(message)
		{
			this.Code = code;
		}

		/// <summary>
		/// The rule's number, 0 when none is given.
		/// </summary>
		public int Code { get; private set; }
	}
}
