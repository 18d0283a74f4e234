/*
 * Carries a query id, a conditional query text and a list of queries to execute.
 */
using  System.Collections.Generic;

namespace WelmeTro
{
    public class ClsConditionalQuery
    {
        public string PropPubStrQueryId { get; set; }
        public string PropPubStrCondQuery { get; set; }

        public List<string> PropPubStrExeQuery { get; set; }
    }
}
