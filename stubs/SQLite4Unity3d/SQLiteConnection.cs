// Stand-in for the SQLite4Unity3d plugin's SQLiteConnection: it hands on to the NuGet package
// sqlite-net-pcl (namespace SQLite), whose connection gives Table<T>(), InsertAll and Close.
using System;
using System.Collections;
using System.Reflection;

namespace SQLite4Unity3d
{
    /// <summary>
    /// A connection to one database file. Queries (Where, OrderBy, First, Count, ToList) run on the
    /// package's TableQuery.
    /// </summary>
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks)
            : base(databasePath, (SQLite.SQLiteOpenFlags)(int)openFlags, storeDateTimeAsTicks)
        {
        }

        public new SQLite.TableQuery<T> Table<T>() where T : new()
        {
            MapPrimaryKey(typeof(T));
            return base.Table<T>();
        }

        /// <summary>
        /// Inserts every object into the table of its type, in one transaction, and returns the
        /// number of rows written.
        /// </summary>
        public int InsertAll(IEnumerable objects)
        {
            foreach (object obj in objects)
            {
                if (obj != null)
                {
                    MapPrimaryKey(obj.GetType());
                }
            }
            return base.InsertAll(objects);
        }

        /// <summary>
        /// The package reads its own PrimaryKeyAttribute by exact type, so a property marked with
        /// this namespace's [PrimaryKey] is not seen as the key. Its "implicit primary key" mapping
        /// makes the property named Id the key: the type's mapping is made that way when [PrimaryKey]
        /// marks Id. Other property names are not supported.
        /// </summary>
        private void MapPrimaryKey(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.IsDefined(typeof(PrimaryKeyAttribute), true))
                {
                    continue;
                }
                if (!string.Equals(property.Name, "Id", StringComparison.OrdinalIgnoreCase))
                {
                    throw new NotSupportedException("[PrimaryKey] on " + type.Name + "." + property.Name
                        + ": only a property named Id can be the primary key.");
                }
                GetMapping(type, SQLite.CreateFlags.ImplicitPK);
                return;
            }
        }
    }
}
