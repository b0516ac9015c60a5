using System;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// What the business objects ask of their context: the user's rights, and the settings and
	/// lookups it keeps.
	/// </summary>
	public class ContextHelper
	{
		private readonly IBusinessContext m_Context;

		public ContextHelper(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.m_Context = ctx;
		}

		/// <summary>
		/// True when the user holds the right.
		/// </summary>
		public bool AccessOK(string right)
		{
			return this.m_Context.Access.Check(right);
		}
	}
}
