/*
 * Stores one CSV row as a header-to-value dictionary. AddField keeps the first value for a header
 * and ignores later ones, and GetField gives null for an unknown header. ToString joins every pair
 * as " [key  value ]" in dictionary enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
//
//  CSVRecord.cs
//
//=============================================================================
public class CSVRecord {

	//=========================================================================
	// Variables
	//=========================================================================
	
	private Dictionary<string, string> m_record = new Dictionary<string, string>();

	
	//=========================================================================
	// Constructor and Initialize
	//=========================================================================
	public CSVRecord() {
        Initialize();
    }

    public void Initialize() {	
	}

    //=========================================================================
	//  Execution Methods
	//=========================================================================
    
    public void Execution() {
        
	}

    
    //=========================================================================
	//  Public Methods
	//=========================================================================
    public void AddField(string t_header, string t_field) {
        // With two columns of the same header, e.g. two "id" columns, only the leftmost column's
        // value survives.
        if(!m_record.ContainsKey(t_header)) {
            m_record.Add(t_header, t_field);
        }
    }

    public string GetField(string t_header) {
        if(m_record.ContainsKey(t_header)) {
            return m_record[t_header];
        }
        // Null lets callers tell a missing column apart from an empty field, which comes back as
        // "".
        return null;
    }

    public override string ToString() {
        string p_string = "";
        foreach(KeyValuePair<string, string> p_pair in m_record) {
            p_string += string.Format(" [{0}  {1} ]", p_pair.Key, p_pair.Value);
        }
        return p_string;
    }
}
