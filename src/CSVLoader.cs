/*
 * Turns CSV text, given as a TextAsset or a Resources path, into a CSVTable. The first non-empty
 * line supplies the headers and the second is discarded. Each later line becomes a CSVRecord keyed
 * by header, with a new field at every comma.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
//
//  CSVLoader.cs
//
//=============================================================================
public class CSVLoader {

	//=========================================================================
	// Constructor and Initialize
	//=========================================================================
	public CSVLoader() {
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
    public CSVTable LoadCSV(TextAsset csvAsset) {
        return LoadCSVFromContent(csvAsset.text);
    }

    public CSVTable LoadCSV(string t_csv_path) {
        // If nothing loads at this path, the as-cast yields null and reading text throws.
        TextAsset p_csv_asset = Resources.Load(t_csv_path) as TextAsset;
        return LoadCSVFromContent(p_csv_asset.text);
    }

    private CSVTable LoadCSVFromContent(string csvContent) {
        CSVTable p_csv_table = new CSVTable();
        // All line-break styles collapse to single \r separators and empty lines drop out; e.g.
        // "a,b\r\n\r\nx,y" gives the two lines "a,b" and "x,y".
        List<string> p_lines = new List<string>(csvContent.Replace("\n", "\r").Trim('\r').Replace("\r\r", "\r").Split(new char[] { '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
        string[] p_headers = p_lines[0].Split(',');
        foreach(string p_header in p_headers) {
            p_csv_table.AddHeaders(p_header);
        }
        p_lines.RemoveAt(0);

        // A header line plus at least one more line is required, or this RemoveAt throws.
        p_lines.RemoveAt(0);//Remove Instruction
        foreach(string p_line in p_lines) {
            string[] p_field = p_line.Split(',');
            CSVRecord p_csv_record = CreateRecord(p_headers, p_field);
            p_csv_table.AddRecord(p_csv_record);
        }
        return p_csv_table;
    }

    private CSVRecord CreateRecord(string[] t_headers, string[] t_fields) {
        CSVRecord p_csv_record = new CSVRecord();
        // Stops at the shorter array: 3 headers with 2 fields yields a record without the third
        // header, so its GetField returns null.
        for(int i = 0; i < t_headers.Length && i < t_fields.Length; i++) {
            p_csv_record.AddField(t_headers[i], t_fields[i]);
        }
        return p_csv_record;
    }
}
