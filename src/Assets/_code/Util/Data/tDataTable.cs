/*
 * Loads a JSON array of objects from a Unity Resources text asset and exposes it as indexed rows
 * of key-to-value dictionaries. It also offers a helper that reads one cell as an enum. The
 * constructor does all the loading. If the asset is missing or its JSON does not parse, it logs an
 * error and the table stays empty with zero rows.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

public class tDataTable
{
    List<Dictionary<string,object>> mRows;

    public tDataTable(string dataTableResourcePath)
    {
        mRows = new List<Dictionary<string, object>>();
        fInitialize(dataTableResourcePath);
    }

    public UInt32 RowCount
    {
        get { return (UInt32)mRows.Count; }
    }

    public UInt32 ColCount
    {
        // Counts only the keys of the first row; later rows may have more or fewer keys.
        get { return (UInt32)(RowCount > 0 ? mRows[0].Keys.Count : 0); }
    }

    public Dictionary<string, object> this[UInt32 index]
    {
        get { return mRows[(int)index]; }
    }

    public T fTryParseEnum<T>(UInt32 row, string key) where T : IConvertible
    {
        // Any failure, such as a missing key, a non-string value or a name not defined in T, is
        // swallowed and yields default(T), the enum's zero value.
        T result = default(T);
        try
        {
            object value = this[row][key];
            result = (T)Enum.Parse(typeof(T), (string)value);
        }
        catch (Exception){}
        return result;
    }

    private void fInitialize(string datatableResourcePath)
    {
        // load the asset as a text file
        UnityEngine.TextAsset dataAsset = UnityEngine.Resources.Load(datatableResourcePath, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        if (dataAsset == null)
        {
            tGame.fError("tDataTable.fInitialize - failed to load TextAsset at [" + datatableResourcePath + "]");
            return;
        }

        // parse the JSON into a list of dictionaries (1 dictionary per row in datatable)
        List<object> rawDataTable = Json.Deserialize(dataAsset.text) as List<object>;
        if (rawDataTable == null)
        {
            tGame.fError("tDataTable.fInitialize - failed to parse JSON string in TextAsset at [" + datatableResourcePath + "]");
            return;
        }

        // build a cleaned up data table (leaving out the nasty casting)
        List<Dictionary<string, object>> dataTable = new List<Dictionary<string, object>>();
        foreach (object row in rawDataTable)
        {
            // An element that is not a JSON object becomes a null row instead of being skipped, so
            // row indices still match array positions.
            Dictionary<string, object> dataRow = row as Dictionary<string, object>;
            dataTable.Add(dataRow);
        }
        mRows = dataTable;
    }
}
