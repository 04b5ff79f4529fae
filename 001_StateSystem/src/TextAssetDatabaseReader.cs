using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class TextAssetDatabaseReader
{
    List<string> m_ColumnNames = new List<string>();
    List<DatabaseRecord> m_DatabaseRecords = new List<DatabaseRecord>();

    public TextAssetDatabaseReader()
    {
    }

    // Returns the number of rows
    public int Count
    {
        get { return m_DatabaseRecords.Count; }
    }

    public bool LoadDatabase(string sFilename)
    {
        // Any exception, such as a missing asset, is logged and returns false, but rows added
        // before it stay loaded.
        try
        {

            // If the resource is missing, databaseFile is null and the exception below turns that
            // into a false return.
            TextAsset databaseFile = (TextAsset)Resources.Load(sFilename, typeof(TextAsset));

            String[] strArr = databaseFile.text.Split('\n');
            for (int i = 0; i < strArr.Length; ++i)
            {
                // Blank lines are skipped, a lone '\r' of a CRLF file too.
                if (strArr[i].Trim().Length > 0)
                {
                    String[] record = strArr[i].Split('|');
                    // Only index 0 is the header, so a blank first line leaves the column names
                    // unset and every later line becomes a record.
                    if (i > 0)
                    {
                        AddRecord(record.ToList());
                    }
                    else
                    {
                        SetColumnNames(record.ToList());
                    }
                }
            }

            Debug.Log("Loaded Database filename = [" + sFilename + "] number of rows = [" + Count + "]");
        }
        catch (Exception e)
        {
            Debug.LogError("Error reading TextAsset Database: " + e.ToString());
            return false;
        }
        return true;
    }

    public void SetColumnNames(List<string> columnNames)
    {
        // Keeps the caller's list and trims it in place, so the list that was passed in is changed
        // too.
        m_ColumnNames = columnNames;
        for (int i = 0; i < m_ColumnNames.Count; i++)
        {
            m_ColumnNames[i] = m_ColumnNames[i].Trim();
        }
    }

    public void AddRecord(List<string> newStrings)
    {
        DatabaseRecord databaseRecord = new DatabaseRecord();
        // A width mismatch is only logged and the row is still stored, so reading a column past
        // the end of a short row throws later.
        if (m_ColumnNames.Count != newStrings.Count)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("Error! The size of the row being added does not match the number of columns! This might be the cause of a parsing error. Size of Record: " + newStrings.Count + ", Column Count: " + m_ColumnNames.Count);
        }
        for (int i = 0; i < newStrings.Count; i++)
        {
            newStrings[i] = newStrings[i].Trim();
            databaseRecord.AddString(newStrings[i]);
        }
        m_DatabaseRecords.Add(databaseRecord);
    }

    public string GetString(int nRecordNum, string columnName)
    {
        // The match is exact and case-sensitive against the trimmed header, and a duplicate column
        // name resolves to its first occurrence.
        int nColumnIndex = m_ColumnNames.IndexOf(columnName);
        if (nColumnIndex == -1)
        {
            Debug.Log("Equals = " + (m_ColumnNames.Count > 0 && m_ColumnNames[0].Equals(columnName)));
            if (Debug.isDebugBuild)
                Debug.LogError("Error! Could not find a column named \"" + columnName + "\"");
            return String.Empty;
        }
        // nRecordNum is not checked: outside 0 to Count-1 the list indexer throws.
        return m_DatabaseRecords[nRecordNum].GetString(nColumnIndex);
    }


    public int GetInt(int nRecordNum, string columnName)
    {
        int nColumnIndex = m_ColumnNames.IndexOf(columnName);
        if (nColumnIndex == -1)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("Error! Could not find a column named \"" + columnName + "\"");
            // A missing column gives 0, which looks the same as a stored zero.
            return 0;
        }
        return m_DatabaseRecords[nRecordNum].GetInt(nColumnIndex);
    }

    public float GetFloat(int nRecordNum, string columnName)
    {
        int nColumnIndex = m_ColumnNames.IndexOf(columnName);
        if (nColumnIndex == -1)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("Error! Could not find a column named \"" + columnName + "\"");
            return 0;
        }
        return m_DatabaseRecords[nRecordNum].GetFloat(nColumnIndex);
    }
}
