/*
 * Holds one inviteable friend: a name and picture URL fixed at construction, plus a picture
 * texture assigned later through Picture.
 */
using UnityEngine;

public class InvitableFriend {
	private string name;
	private string pictureUrl;
	private Texture2D picture;
	
	public InvitableFriend(string _name, string _pictureUrl)
	{
		name = _name;
		pictureUrl = _pictureUrl;
	}
	
	public string Name
	{
		get
		{
			return name;
		}
	}
	public string PictureUrl
	{
		get
		{
			return pictureUrl;
		}
	}
	public Texture2D Picture
	{
		get
		{
			return picture;
		}
		set
		{
			picture = value;
		}
	}
	
	public override string ToString()
	{
		
		return string.Format ("Name={0}, PictureUrl={1}", Name, PictureUrl);
	}
}
