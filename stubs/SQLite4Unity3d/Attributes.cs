// Stand-in for the SQLite4Unity3d plugin's PrimaryKey and Ignore attributes: each derives from the
// NuGet package sqlite-net-pcl's attribute of the same name, which the package's table mapping reads.
using System;

namespace SQLite4Unity3d
{
    /// <summary>
    /// Marks the property that is the table's primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute
    {
    }

    /// <summary>
    /// Keeps a property out of the table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : SQLite.IgnoreAttribute
    {
    }
}
