/*
 * Response for one one-to-one conversation: ok flag, the other user's id, display name and
 * alliance name, and a map from int ids to messages.
 */
using System;
using System.Collections.Generic;
using JasonReflection;

[Serializable]
public class GetOne2OneChatReponse
{
	[Serializable]
	public class NewChat
	{
		[JasonData("a0")]
		public string message = null;

		[JasonData("a1")]
		public string dateTime = null;
		
		public NewChat()
		{
		}
	}

	[JasonData("ok")]
	public bool isOk = false;

	[JasonData("userId")]
	public int userId = -1;

	[JasonData("displayName")]
	public string userName = null;

	[JasonData("allianceName")]
	public string allianceName = null;

	[JasonData("data")]
	public Dictionary<int, NewChat> newChats = null;

	public GetOne2OneChatReponse()
	{
		// newChats starts empty rather than null.
		newChats = new Dictionary<int, NewChat>();
	}
}
