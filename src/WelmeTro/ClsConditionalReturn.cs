/*
 * Carries a query id, an integer status and a list of affected-row counts.
 */
using System.Collections.Generic;

namespace WelmeTro
{
    public class ClsConditionalReturn
    {
        public string PropPubStrQueryId { get; set; }
        public int PropPubIntQueryStatus { get; set; }
        public List<int> PropPubIntNoOfRowsAffected { get; set; }
    }
}
