/*
 * Lists the database kinds Access, SQLServer, Oracle, Excel and DB2.
 */
namespace CommonClass
{
    public enum DatabaseType
    {
        Access, SQLServer, Oracle
        , Excel, DB2 
    };
}
