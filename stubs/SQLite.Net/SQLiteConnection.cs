// Stand-in for SQLite.Net-PCL: SQLite.Net.SQLiteConnection, handing on to the NuGet package sqlite-net-pcl 1.11.285
// (SQLite.SQLiteConnection). Entities use sqlite-net-pcl's own attributes (SQLite.PrimaryKeyAttribute, ...).
using System;
using System.Collections.Generic;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    public class SQLiteConnection
    {
        readonly global::SQLite.SQLiteConnection connection;

        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, bool storeDateTimeAsTicks, IBlobSerializer serializer,
            IDictionary<string, TableMapping> tableMappings, IDictionary<Type, string> extraTypeMappings, IContractResolver resolver)
        {
            connection = new global::SQLite.SQLiteConnection(databasePath, storeDateTimeAsTicks);
        }

        public int CreateTable<T>() where T : new()
        {
            return (int)connection.CreateTable<T>();
        }

        public int Insert(object obj)
        {
            return connection.Insert(obj);
        }

        public int InsertOrReplace(object obj)
        {
            return connection.InsertOrReplace(obj);
        }

        public int Update(object obj)
        {
            return connection.Update(obj);
        }

        public int Delete(object obj)
        {
            return connection.Delete(obj);
        }

        public int Execute(string query, params object[] args)
        {
            return connection.Execute(query, args);
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            return connection.ExecuteScalar<T>(query, args);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return connection.Query<T>(query, args);
        }

        public T Find<T>(object primaryKey) where T : new()
        {
            return connection.Find<T>(primaryKey);
        }
    }

    /// <summary>Blob serializer slot of the connection; the program passes null.</summary>
    public interface IBlobSerializer
    {
    }

    /// <summary>Contract resolver slot of the connection; the program passes null.</summary>
    public interface IContractResolver
    {
    }

    /// <summary>Table mapping slot of the connection; the program passes null.</summary>
    public class TableMapping
    {
    }
}

namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.Generic
{
    /// <summary>The generic (desktop) platform: sqlite-net-pcl loads the native library itself.</summary>
    public class SQLitePlatformGeneric : SQLite.Net.Interop.ISQLitePlatform
    {
    }
}
