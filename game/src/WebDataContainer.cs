/*
 * Holder that LitJson's JsonMapper fills from webservice replies by matching field names to JSON
 * keys. String fields start empty, so callers can use ToLower and Contains on them even when a
 * reply leaves those keys out. ToString prints each field on its own line.
 */
using UnityEngine;

public class WebDataContainer
{
	public string result;
	public int id;
	public string token;
	
	public string name;
	public string pilot_name;
	public int position;
    public string best_lap_time;
	public string regulamento;
	
	public WebDataContainer()
	{
		this.regulamento = string.Empty;
		this.token = string.Empty;
		this.result = string.Empty;
		this.name = string.Empty;
		this.pilot_name = string.Empty;
        this.best_lap_time = string.Empty;
	}

    public override string ToString()
    {
        string s = "RESULT: " + result + "\n";
        s += "ID: " + id + "\n";
        s += "TOKEN: " + token + "\n";
        s += "NAME: " + name + "\n";
        s += "PILOT NAME: " + pilot_name + "\n";
        s += "POSITION: " + position + "\n";
        s += "BEST LAP TIME: " + best_lap_time + "\n";
        s += "REGULAMENTO? " + regulamento;
        return s; 
    }
}
