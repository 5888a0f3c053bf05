/// <summary>
/// Data classes used as JSON targets by Facebook.cs and inside RankingContainer, with FacebookUser
/// mixing score fields and profile fields; each ToString override builds one labelled line per
/// field, joined by newlines.
/// </summary>
public class FacebookTown
{
	public string id;
	public string name;

	public override string ToString()
	{
		string l_result = "Hometown ID: "+id+"\n";
		l_result += "Hometown Name: "+name;
		return l_result;
	}
}

public class FacebookUser
{
	//Score
	public int database_id;
	public int time;
	public string pilot_name;
	public int position;
	//FB
	public string id;
	public string first_name;
	public string gender;
	public FacebookTown hometown;
	public FacebookTown location;
	public string email;
	public string last_name;
	public string link;
	public string locale;
	public string name;
	public int timezone;
	public string updated_time;
	public bool verified;

	/// <summary>
	/// Second name for id: reading or writing uid reads or writes the same field.
	/// </summary>
	public string uid { get { return id; } set { id = value; } }
	
	public override string ToString()
	{
		string l_result = "First Name: "+first_name+"\n";
		l_result += "Gender: "+gender+"\n";
		// A missing hometown drops these lines entirely, while location below is concatenated
		// directly and shows empty when null.
		if(hometown != null) l_result += "Hometown: \n"+hometown.ToString()+"\n";
		l_result += "Location: "+location+"\n";
		l_result += "Email: "+email+"\n";
		l_result += "ID: "+id+"\n";
		l_result += "Last Name: "+last_name+"\n";
		l_result += "Link: "+link+"\n";
		l_result += "Locale: "+locale+"\n";
		l_result += "Name: "+name+"\n";
		l_result += "Timezone: "+timezone+"\n";
		l_result += "Updated Time: "+updated_time+"\n";
		l_result += "Verified: "+verified;

		return l_result;
	}
}
