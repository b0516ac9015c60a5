/*
 * Generates report data for one account's statement. Generate posts the statement settings with
 * the encoded account ID and wraps the result in one rorStatementBase inside a list. HEAD is
 * shared with every row object built from it.
 */
using System.Collections.Generic;

using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.BO;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{
    public class roStatementBase : boBaseObject<aoMakeStatementBase>, IStatementGenerator
    {
        #region Construction

        public readonly rohBaseAr HEAD;

        public roStatementBase(IBusinessContext ctx)
            : base(ctx)
        {
            this.HEAD = new rohBaseAr(this.Context);
        }

        #endregion


        # region IStatementGenerator Members

        public object Generate(datPrintStatement statement, int ID)
        {
            roaStatementBase roa = (roaStatementBase)this.BasePost(statement, ParamEncoder.EncodeKey(ID), null);

            // A result without a header or an account gives null instead of a list, and the row
            // constructor would reject such a result anyway.
            if ((roa == null) || (roa.Header == null) || (roa.Account == null))
                return null;

            rorStatementBase current = new rorStatementBase(this, roa);

            if (current == null)
                return null;

            List<rorStatementBase> rores = new List<rorStatementBase>();

            rores.Add(current);

            return rores;
        }

        #endregion
    }
}
