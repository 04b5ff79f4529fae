using System;
using System.Collections.Generic;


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
		// Convert uses the current culture, so values with decimals or separators may parse
		// differently per machine.
		return Convert.ToInt32(m_DataList[nIndex]);
	}

	public float GetFloat(int nIndex)
	{
		return Convert.ToSingle(m_DataList[nIndex]);
	}

}
