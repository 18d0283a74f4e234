/*
 * Builds a two-level list of one provider's database tables, each holding its columns, from the
 * table details query.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace  CommonClass
{
    public class ClsCollapsibleList
    {
        /// <summary>
        /// Table name at the top level, column name at the second.
        /// </summary>
        public string Id { get; set; }
        public List<ClsCollapsibleList> LstT { get; set; }
        
        public List<ClsCollapsibleList> FunAllT(string ProviderId)
        {
            // int.Parse throws FormatException when ProviderId is not an integer.
            var TableColumns = new ClsSqlQuerys().FunPubReturnDataSetTableDetails(int.Parse(ProviderId)).AsEnumerable();
            var TableNames = from dr in TableColumns select dr["table_name"].ToString();
            var DistinctTables = TableNames.Distinct();
            var TableList = new List<ClsCollapsibleList>();
            foreach (var TableName in DistinctTables)
            {
                var TableEachList = new ClsCollapsibleList();
                TableEachList.Id = TableName;
                // Distinct keeps first-seen order, so tables appear in the order their first
                // column row came back.
                TableEachList.LstT = (from dr in TableColumns where dr["table_name"].ToString() == TableName
                                      select new ClsCollapsibleList { Id = dr["column_name"].ToString() }).ToList();
                TableList.Add(TableEachList);
            }
            return TableList;
        }
    }
}
