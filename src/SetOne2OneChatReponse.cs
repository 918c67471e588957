/*
 * Response to sending a one-to-one message: ok flag, recipient id, and the chat id given to the
 * message.
 */
using System;
using JasonReflection;

[Serializable]
public class SetOne2OneChatReponse
{
	[JasonData("ok")]
	public bool isOk = false;

	[JasonData("recipient")]
	public int userId = -1;

	[JasonData("chatId")]
	public int chatId = -1;

	public SetOne2OneChatReponse()
	{
	}
}
