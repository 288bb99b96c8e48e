/*
 * Reads from SQL Server through the connection string given at construction: GetDataTable builds a
 * select by joining its table, column and criteria text and fills a DataTable from it, and GetDate
 * returns the database server's current time.
 */
using System;
using System.Data;
using System.Data.SqlClient;

// The back office's data helper: plain queries on the database that DBConnectionDefault names.
public class DBEngine
{
    private readonly string connectionString;

    public DBEngine(string connectionString)
    {
        this.connectionString = connectionString;
    }

    public DataTable GetDataTable(string table, string columns, string criteria)
    {
        DataTable dt = new DataTable();
        using (SqlDataAdapter da = new SqlDataAdapter("select " + columns + " from " + table + " where " + criteria, connectionString))
        {
            // Fill opens and closes the connection itself.
            da.Fill(dt);
        }
        return dt;
    }

    public DateTime GetDate()
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        using (SqlCommand com = new SqlCommand("select getdate()", con))
        {
            con.Open();
            return Convert.ToDateTime(com.ExecuteScalar());
        }
    }
}
