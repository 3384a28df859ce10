// Stand-in for the SQLite4Unity3d plugin's SQLiteOpenFlags: each value is the NuGet package
// sqlite-net-pcl's flag of the same name, so a combination passes to the package unchanged.
using System;

namespace SQLite4Unity3d
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadWrite = (int)SQLite.SQLiteOpenFlags.ReadWrite,
        Create = (int)SQLite.SQLiteOpenFlags.Create
    }
}
