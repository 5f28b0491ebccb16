/*
 * Collects header names in column order and one CSVRecord per data line, filled by CSVLoader.
 * Headers and Records hand out the live lists, so changes made through them alter the table
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
//
//  CSVTable.cs
//
//=============================================================================
public class CSVTable {

    //=========================================================================
	// Variables
	//=========================================================================
	
    private List<string> m_headers = new List<string>();
    public List<string> Headers { get { return m_headers; } }
    private List<CSVRecord> m_records = new List<CSVRecord>();
    public List<CSVRecord> Records { get { return m_records; } }

    //=========================================================================
	// Constructor and Initialize
	//=========================================================================
	public CSVTable() {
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
    public void AddHeaders(string t_header) {
        // Duplicates are kept, so Headers can list a name twice while each record holds that name
        // once.
        m_headers.Add(t_header);
    }

    public void AddRecord(CSVRecord t_record) {
        m_records.Add(t_record);
    }

    public CSVRecord GetRecord(int t_record_number) {
        // Index 0 is the first line after the skipped second line; outside 0..Count-1 the list
        // throws ArgumentOutOfRangeException.
        return m_records[t_record_number];
    }
}
