/*
 * Shows a player's name and rank in a header sprite, with an icon kept left of the name. Clear
 * hides it and blanks both fields, Update shows and fills them; the constructor ends with Clear,
 * so the header starts hidden.
 */
using UnityEngine;
using com.branevia.ui.core;
using Sprite = com.branevia.ui.core.Sprite;

public class InterfaceHeader : ContainerObject
{
	protected Sprite _rankContainer;
	protected TextField _rankField;
	protected Shape _icon;
	protected TextField _usernameField;
	
	public InterfaceHeader()
	{
		_rankContainer 	= new Sprite("ui.header.user_id");
		_icon 			= new Shape("ui.header.user_icon");
		_rankField		= new TextField("ui.header.label_rank");
		_usernameField	= new TextField("ui.header.label_name");
		
		AddChild(_rankContainer);
		_rankContainer.AddChild(_rankField);
		_rankContainer.AddChild(_usernameField);
		_rankContainer.AddChild(_icon);
		
		Clear();
	}
	
	public int rank
	{
		set
		{
			// Zero or negative ranks display "-"; a rank of 7 displays "7".
			_rankField.text = value <= 0 ? "-" : value + "";
		}
	}
	
	public string username
	{
		set
		{
			_usernameField.text = value;
			// The icon sits the text width plus 22 left of the origin: text 80 wide puts it at x =
			// -102.
			_icon.x = -_usernameField.textWidth-22;
		}
	}
	
	public void Clear()
	{
		visible = false;
		
		username = string.Empty;
		rank = 0;
	}
	
	public void Update(string p_username, int p_rank)
	{
		visible = true;
		
		username = p_username;
		rank = p_rank;
	}
	
}
