/*
 * Hands out an OLE DB command for a SQL string; LibraryQuery treats a null command as no results.
 */
using System.Data.OleDb;

namespace Library
{
    public interface IDatabase
    {
        OleDbCommand? Query(string sql);
    }
}
