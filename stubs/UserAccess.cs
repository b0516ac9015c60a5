// Stand-in for the sign-in and rights service of the host program, which is not rebuilt here:
// it gives a context the signed-in user's ID and the right codes granted to that user. A right
// that is not granted is denied by an UnauthorizedAccessException.
using System;
using System.Collections.Generic;

namespace MELDADEX.APP.BO
{
	public class UserAccess
	{
		/// <summary>
		/// Every right code that this library asks for.
		/// </summary>
		public static readonly string[] AllRights =
		{
			"10.02", "10.03", "10.04", "10.70.01", "10.70.02", "10.80.01", "10.80.03", "10.80.04", "10.90.01",
			"20.20", "50.00", "50.10.10", "50.10.20", "50.10.40", "50.20", "50.30", "50.35", "50.40", "50.50",
		};

		private readonly HashSet<string> m_Rights;

		public UserAccess(int userID, params string[] rights)
		{
			this.UserID = userID;
			this.m_Rights = new HashSet<string>(rights ?? new string[0]);
		}

		public int UserID { get; private set; }

		/// <summary>
		/// True when the right is granted to the user.
		/// </summary>
		public bool Check(string right)
		{
			return this.m_Rights.Contains(right);
		}

		/// <summary>
		/// Refuses what the token stands for.
		/// </summary>
		public void Deny(object token)
		{
			throw new UnauthorizedAccessException(String.Format("Access denied: {0}.", token));
		}
	}
}
