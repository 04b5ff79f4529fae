using System;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// One table row as raw strings; numeric getters convert on each read and throw on bad text or an
/// index out of range.
/// </summary>
class DatabaseRecord
{
	List<string> m_DataList = new List<string>();
	
	public DatabaseRecord()
	{
	}
	
	public void AddString(string stringData)
	{
		m_DataList.Add(stringData);
	}

	public string GetString(int nIndex)
	{
		return m_DataList[nIndex];
	}

	public int GetInt(int nIndex)
	{
		// Read in the invariant culture, so a table value parses the same whatever the
		// machine's decimal separator.
		return Convert.ToInt32(m_DataList[nIndex], CultureInfo.InvariantCulture);
	}

	public float GetFloat(int nIndex)
	{
		return Convert.ToSingle(m_DataList[nIndex], CultureInfo.InvariantCulture);
	}

}
