using System.Collections.Generic;

/// <summary>
/// One loaded design table: each row maps a column name to its cell text.
/// </summary>
public class DataTable
{
    public Dictionary<string, string>[] keyValueSet;
}
