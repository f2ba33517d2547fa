/*
 * Shared string key-value store. Every write notifies each UA_Switch found in the scene through
 * OnStateChanged, even when the value did not change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UA_GlobalTag : UA_Singleton<UA_GlobalTag>
{
    private Dictionary<string, string> m_data;

    public UA_GlobalTag()
    {
        m_data = new Dictionary<string, string>();
    }

    public void SetData(string key,string value)
    {

        if( m_data.ContainsKey(key))
        {
            m_data[key] = value;
        }
        else
        {
            m_data.Add(key,value);
        }
        StateChanged();
    }

    public string GetData(string key)
    {
        if( m_data.ContainsKey(key))
        {
            return m_data[key];
        }

        // A missing key reads as empty, which Evaluate relies on.
        return string.Empty;
    }

    /// <summary>
    /// An empty value matches a missing or empty entry. Otherwise the value is a comma list, and
    /// any item equal to the stored string matches: "open,half" matches a stored "half". Empty
    /// items are dropped.
    /// </summary>
    public bool Evaluate(string key, string value)
    {
        string LocalData = GetData(key);

        if( value.Length == 0 )
        {
            return LocalData.Length == 0;
        }

        string[] States = value.Split( ",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for(int i = 0; i < States.Length;++i)
        {
            if( States[i].CompareTo( LocalData ) == 0 )
            {
                return true;
            }
        }
        return false;
    }

	void StateChanged()
	{
		UA_Switch[] Switches = GameObject.FindObjectsOfType<UA_Switch>();
        foreach( var s in Switches)
        {
            s.OnStateChanged();
        }
	}
}
