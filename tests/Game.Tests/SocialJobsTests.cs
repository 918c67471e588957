using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The social jobs as a returning player does them from the main chrome, against the game server's
// stand-in: chat (the chat bar opens it; a line typed and sent; another player's line comes with
// getChat), another player (a chat line's writer blocked from his profile), private chat (a line
// received and one answered, kept in the device's message cache over a restart), mail (compose and
// send, the outbox, an inbox letter read and deleted; two letters deleted at once, then a system letter
// alone), the alliance (one founded by a player without one, shown on the alliance screen, then left).
public class SocialJobsTests
{
	// The chat, from the main chrome's chat bar.
	static ChatMenu OpenChat(GameRun run)
	{
		Tap(run, MenuMgr.getInstance().MainChrom.btnChat.GetAbsoluteRect().center);
		run.RunUntil(() => run.TopMenu() is ChatMenu);
		return (ChatMenu)run.TopMenu();
	}

	[Fact]
	public void ChatSendsALineAndShowsAnotherPlayers()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["chats"] = JArray.Parse("[{id: 5, channel: 1, userId: '2002', name: 'Ann', to: '', message: 'Welcome, neighbour!', time: 1370000000, additionalInfo: ''}]"); }))
		{
			MainChrom chrome = MenuMgr.getInstance().MainChrom;
			ChatMenu chat = OpenChat(run);
			// Another player's line, come with getChat (the chat is polled from the start).
			See(run, "Welcome, neighbour!");
			Assert.Contains("Ann", PlayerLoop.DrawnTexts());

			// Android's chat bar: the line typed into its field, then its send button. The line shows, the
			// server took it (kept for the others); back on the main chrome its chat bar shows the two lines.
			Input.TypeText("Hello all\n");
			See(run, "Hello all");
			Assert.DoesNotContain("The message was not sent.", PlayerLoop.DrawnTexts());
			Assert.Contains(run.ServerState()["chats"], line => (string)line["message"] == "Hello all");
			Tap(run, chat.g_headMenu.btn_back.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() == chrome);
			run.RunUntil(() => chrome.chatText2.txt.StartsWith("Lord1001:Hello all"));
			Assert.StartsWith("Ann:Welcome, neighbour!", chrome.chatText1.txt);
		}
	}

	[Fact]
	public void AChatLinesWriterIsBlockedFromHisProfile()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["seed"]["players"]["u2002"] = JObject.Parse("{n: 'Ann', t: '1', m: '0', a: '0'}");
			s["chats"] = JArray.Parse("[{id: 5, channel: 1, userId: '2002', name: 'Ann', to: '', message: 'Welcome, neighbour!', time: 1370000000, additionalInfo: ''}]"); }))
		{
			OpenChat(run);
			See(run, "Welcome, neighbour!");
			// A tap on her line: her profile, its details from the server.
			Click(run, "Welcome, neighbour!");
			See(run, "Name: Ann");
			Click(run, "Ignore");
			See(run, "Ignore this player? You will no longer see their messages.");
			Click(run, "OK");
			See(run, "Done!");
			Assert.Equal("2002", (string)run.ServerState()["seed"]["ignoreList"]["u2002"]["ignoreUserId"]);
		}
	}

	[Fact]
	public void APrivateLineIsReceivedAnsweredAndKeptInTheCacheOverARestart()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["seed"]["players"]["u2002"] = JObject.Parse("{n: 'Ann', t: '1', m: '0', a: '0'}");
			// Her 35 earlier lines, then her question: the conversation's view holds the newest 30.
			s["privateChats"] = new JArray();
			for (int i = 1; i <= 36; i++)
				((JArray)s["privateChats"]).Add(JObject.Parse("{id: " + i + ", from: '2002', to: '1001', message: '" + (i < 36 ? "Line " + i : "Are you there?") + "', time: " + (1370000000 + i) + "}"));
		}))
		{
			ChatMenu chat = OpenChat(run);
			PrivateChatSheet sheet = chat.privateChatSheet;
			// Ann's line, come with the conversations' list: her row, then the conversation.
			Click(run, "Private");
			See(run, "Are you there?");
			Assert.Contains("Ann", PlayerLoop.DrawnTexts());
			Click(run, "Are you there?");
			run.RunUntil(() => sheet.CurrPageIndex == PrivateChatSheet.PrivatePageOne2OneList);
			See(run, "Are you there?");
			ScrollView view = sheet.chatDetailMenu.one2oneMsgsScrollView;
			run.RunUntil(() => view.numUIObject == 30 && ((MessageItem)view.getUIObjectAt(0)).message.txt == "Line 7");

			// An answer on the chat bar: it shows, the server keeps it for Ann; back on the list her row
			// shows it last.
			Input.TypeText("Yes, here!\n");
			See(run, "Yes, here!");
			Assert.Contains(run.ServerState()["privateChats"], line => (string)line["to"] == "2002" && (string)line["message"] == "Yes, here!");
			// The server's answer gives the line its id, and the cache is written then.
			SingleConvData ann = sheet.GetSingleConvData("Ann");
			run.RunUntil(() => ann.GetChatData(ann.Count - 1).chatId > 0);
			Tap(run, sheet.chatDetailMenu.rect.position + sheet.chatDetailMenu.gotoConvListBtn.rect.center);
			run.RunUntil(() => sheet.CurrPageIndex == PrivateChatSheet.PrivatePageConvList);
			See(run, "Yes, here!");
			Assert.True(File.Exists(Path.Combine(run.dir, "data", "message_1001.db")));

			// After a restart the conversation comes from the cache (the server sends only Ann's lines).
			GameMain.instance().restartGame();
			run.RunUntil(GameRun.CityUp, 90);
			sheet = OpenChat(run).privateChatSheet;
			Click(run, "Private");
			See(run, "Yes, here!");
			Click(run, "Yes, here!");
			run.RunUntil(() => sheet.CurrPageIndex == PrivateChatSheet.PrivatePageOne2OneList);
			See(run, "Are you there?");
			Assert.Contains("Yes, here!", PlayerLoop.DrawnTexts());
		}
	}

	[Fact]
	public void MailIsSentToAPlayerAndALetterReadAndDeleted()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// Ann, a player the seed knows, and her letter in the inbox.
			s["seed"]["players"]["u2002"] = JObject.Parse("{n: 'Ann', t: '1', m: '0', a: '0'}");
			s["mail"] = JObject.Parse("{inbox: [{messageId: '7', messageType: 0, messageRead: 0, displayName: 'Ann', allianceName: '', subject: 'Hello neighbour', "
				+ "unixTime: 1370000000, userId: '2002', isSystemUser: 0, isSys: 0, body: 'Shall we trade wood for stone?'}]}"); }))
		{
			EmailMenu mail = OpenMail(run);
			See(run, "Hello neighbour");

			// A letter to Ann: sent, it shows in the outbox.
			Click(run, "Compose");
			Vector2 form = mail.rect.position + mail.composeObj.rect.position;
			TypeInto(run, form + mail.composeObj.txtTo.rect.center, "Ann");
			TypeInto(run, form + mail.composeObj.txtSubject.rect.center, "Wood");
			TypeInto(run, form + mail.composeObj.txtMessage.rect.center, "Yes, 1000 for 1000.");
			Click(run, "Send");
			See(run, "Message sent.");
			Click(run, "Sent");
			See(run, "Wood");
			Assert.Contains("Ann", PlayerLoop.DrawnTexts());

			// Ann's letter: opened, its text comes from the server; back, then deleted in edit mode.
			Click(run, "Inbox");
			Click(run, "Hello neighbour");
			See(run, "Shall we trade wood for stone?");
			Tap(run, mail.menuHead.btn_back.GetAbsoluteRect().center);
			Click(run, "Edit");
			Ready(run);
			Tap(run, PlayerLoop.drawn.FindLast(c => c.kind == "Toggle").rect.center);
			Click(run, "Delete");
			See(run, "No messages.");
			Assert.Empty(run.ServerState()["mail"]["inbox"]);
		}
	}

	// The main chrome's Messages: the last of its row of buttons, tapped on its edge that shows.
	static EmailMenu OpenMail(GameRun run)
	{
		Ready(run);
		Tap(run, new Vector2(635, PlayerLoop.drawn.Find(c => c.text == "Messages").rect.center.y));
		run.RunUntil(() => run.TopMenu() is EmailMenu);
		return (EmailMenu)run.TopMenu();
	}

	// In edit mode, the check box of the row with this subject.
	static void Pick(GameRun run, string subject)
	{
		Ready(run);
		float y = PlayerLoop.drawn.Find(c => c.text == subject).rect.center.y;
		Tap(run, PlayerLoop.drawn.Find(c => c.kind == "Toggle" && Mathf.Abs(c.rect.center.y - y) < 40).rect.center);
	}

	static JObject Letter(string id, string from, string subject, int isSys)
	{
		return JObject.Parse("{messageId: '" + id + "', messageType: 0, messageRead: 0, displayName: '" + from + "', allianceName: '', subject: '" + subject
			+ "', unixTime: " + (1370000000 + isSys) + ", userId: '" + (isSys == 1 ? "0" : "2002") + "', isSystemUser: " + isSys + ", isSys: " + isSys + ", body: ''}");
	}

	[Fact]
	public void TwoLettersAreDeletedAtOnceAndASystemLetterAlone()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// Two letters of Ann's and a system letter (numbered apart: its id is one of the others').
			s["seed"]["players"]["u2002"] = JObject.Parse("{n: 'Ann', t: '1', m: '0', a: '0'}");
			s["mail"] = new JObject { { "inbox", new JArray(Letter("7", "Ann", "Wood", 0), Letter("8", "Ann", "Stone", 0), Letter("7", "System", "Welcome", 1)) } }; }))
		{
			EmailMenu mail = OpenMail(run);
			See(run, "Welcome");
			Click(run, "Edit");
			Pick(run, "Wood");
			Pick(run, "Stone");
			Click(run, "Delete");
			run.RunUntil(() => !PlayerLoop.DrawnTexts().Contains("Wood") && !PlayerLoop.DrawnTexts().Contains("Stone"));
			Assert.Contains("Welcome", PlayerLoop.DrawnTexts());
			Assert.Single(run.ServerState()["mail"]["inbox"]);

			// Messages closed and opened again: they stay gone, and the unread count follows.
			Tap(run, mail.menuHead.btn_back.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
			OpenMail(run);
			See(run, "Welcome");
			Assert.DoesNotContain("Wood", PlayerLoop.DrawnTexts());
			Assert.DoesNotContain("Stone", PlayerLoop.DrawnTexts());
			Assert.Equal(1, Message.getInstance().MessageStatistics.UnreadCount);

			// The system letter alone.
			Click(run, "Edit");
			Pick(run, "Welcome");
			Click(run, "Delete");
			See(run, "No messages.");
			Assert.Empty(run.ServerState()["mail"]["inbox"]);
		}
	}

	[Fact]
	public void APlayerFoundsAnAllianceSeesItAndLeavesIt()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An embassy (slot 4): the alliance screen opens only with one.
			s["seed"]["buildings"]["city10001"]["pos4"] = new JArray("" + Constant.Building.EMBASSY, "1", "4", "104"); }))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			AllianceMenu menu = (AllianceMenu)run.TopMenu();
			See(run, "You are not in an alliance.");

			// Found one: the create row's button, the form (name, description), Create.
			Tap(run, menu.info1.info_btn_creat.GetAbsoluteRect().center);
			See(run, "Name");
			Vector2 form = menu.info1.rect.position + menu.info1.allianceCreatCon.rect.position;
			TypeInto(run, form + menu.info1.aln_it_name.rect.center, "Oak Guard");
			TypeInto(run, form + menu.info1.aln_it_desc.rect.center, "Friends of the forest");
			Click(run, "Create");
			See(run, "Your alliance is founded.");

			// The screen shows it: its name, the player as chancellor, and the member tabs.
			See(run, "Oak Guard");
			Assert.Contains("Chancellor", PlayerLoop.DrawnTexts());
			Assert.Contains("Members", PlayerLoop.DrawnTexts());
			Assert.Equal("Oak Guard", Alliance.getInstance().myAlliance.name);

			// Leave: the only member leaves after the confirmation; the screen closes.
			Click(run, "Leave Alliance");
			See(run, "You are the only member. Leave the alliance?");
			Click(run, "Leave");
			See(run, "You left the alliance.");
			Assert.Equal(0, Alliance.getInstance().MyAllianceId());
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
		}
	}
}
