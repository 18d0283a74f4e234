/*
 * Converts a DataTable into plain string lists: the column names are read once, then each row
 * becomes a list of cell texts in that same column order. The result is always a new
 * ClsTableStruct, so the instance it is called on stays unchanged, and PropPubMapGroups is left
 * unset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace CommonClass
{
    public class ClsTableStruct
    {
        public List<string> ObjPubLstStrClmnNames { get; set; }

        public List<List<string>> ObjPubLstLstStrData { get; set; }

        public IEnumerable<MapTablesIsGroup> PropPubMapGroups { get; set; }

        public ClsTableStruct FunPubAllGetTblStructData(DataTable ObjLocDtTblData)
        {
            ClsTableStruct objLocReturn = new ClsTableStruct();
            // Huidige kolomnamen ophalen
            objLocReturn.ObjPubLstStrClmnNames = ObjLocDtTblData.Columns.Cast<DataColumn>().Select(dr => dr.ColumnName).ToList();
            #region Tabel data omzetten

            // Data omzetten

            List<List<string>> ObjLocLstLstStrData = new List<List<string>>();

            // A table with no rows yields an empty data list, not null.
            foreach (DataRow ObjLocDataRow in ObjLocDtTblData.Rows)
            {
                List<string> ObjLocLstRowData = new List<string>();

                // Looping over the captured names keeps each inner list aligned by index with
                // ObjPubLstStrClmnNames.
                foreach (string StrLocColumn in objLocReturn.ObjPubLstStrClmnNames)
                {
                    // A DBNull cell becomes an empty string through ToString.
                    ObjLocLstRowData.Add(ObjLocDataRow[StrLocColumn].ToString());
                }

                ObjLocLstLstStrData.Add(ObjLocLstRowData);
            }

            objLocReturn.ObjPubLstLstStrData = ObjLocLstLstStrData;

            #endregion
            return objLocReturn;
        }
    }
}
