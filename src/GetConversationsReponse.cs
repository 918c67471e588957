/*
 * Response shape for a conversation list: an ok flag, a players map from int id to player and
 * alliance name, and a data map from int id to chat sets whose newChats map int keys to a message
 * and a time, stored under a0 and a1. Each field carries a JasonData key naming its entry, and map
 * fields also give their key and value types.
 */
using System;
using System.Collections;
using System.Text;
using Boo.Lang.Runtime;
using JasonReflection;

[Serializable]
public class GetConversationsReponse
{
	[Serializable]
	public class PlayerInfo
	{
		[JasonData("playerName")]
		public string userName = null;

		[JasonData("allianceName")]
		public string allianceName = null;
		
		public PlayerInfo()
		{
		}
	}

	[Serializable]
	[JasonData("newChats", MapKey = typeof(int), MapValue = typeof(GetConversationsReponse.PlayerChatInfo.NewChat))]
	public class PlayerChatInfo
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

		public Hashtable newChats = null;
		
		public PlayerChatInfo()
		{
		}
	}

	[JasonData("ok")]
	public bool isOk = false;

	[JasonData("players", MapKey = typeof(int), MapValue = typeof(GetConversationsReponse.PlayerInfo))]
	public Hashtable playerInfos = null;	

	[JasonData("data", MapKey = typeof(int), MapValue = typeof(GetConversationsReponse.PlayerChatInfo))]
	public Hashtable playerChats = null;

	public GetConversationsReponse()
	{
	}

	/// <summary>
	/// Only the ok flag is written.
	/// </summary>
	public override string ToString()
	{
		GetConversationsReponse gCReponse = this;
		StringBuilder sb = new StringBuilder(1024);
		gCReponse.BuildString(sb, RuntimeServices.op_Addition("ok=", isOk.ToString()));
		return sb.ToString();
	}

	private void BuildString(StringBuilder sb, string content)
	{
		sb.AppendLine(content);
	}
}
