/*
 * Data holders for column mapping: a destination column paired with a mapped column, a list of
 * such pairs, and a grouping flag for each mapped column.
 */
using System.Collections.Generic;

namespace CommonClass
{
    public class MapTable
    {
        public string DestColmnName { get; set; }
        public string MapColmnName { get; set; }
    }
    public class MapTables
    {
        public IEnumerable<MapTable> LstMapTable { get; set; }
    }
    public class MapTablesIsGroup
    {
        public string MapColmnName { get; set; }
        public bool MapColumnIsGroup { get; set; }
    }
}
