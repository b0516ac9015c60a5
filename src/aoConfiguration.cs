/*
 * Answers configuration lookups by decoding the key to a number. Only the AccountPosIntegration
 * key is handled: it returns a record whose Optical flag says whether the RROPT_Configuration
 * table exists in the default scope. Any other key yields null.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.BO;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO {

	public class aoConfiguration : aoBase, IActionGet {

		public aoConfiguration(ISessionContext ctx) : base(ctx) {
		}

		public object Get(string key, string param) {

			int code = ParamEncoder.DecodeKey(key);
			SqlDatabaseScope scope = DefaultScope;

			switch (code) {
				case AccountPosIntegration.KEY: return BuildAccountPosIntegration(scope);
			}

			return null;
		}

		private recAccountPosIntegration BuildAccountPosIntegration(SqlDatabaseScope scope) {
			recAccountPosIntegration rec = new recAccountPosIntegration();
			rec.Optical = Helper.TableExists(scope, "RROPT_Configuration");

			return rec;
		}


	}

	[Serializable]
	public class recAccountPosIntegration {

		public bool Optical;

	}
}
