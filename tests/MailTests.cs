/*
 * Plays the gift box and the mail box through Player and checks both the printed shows and the
 * server's state. The first test limits the server's card box between two plays, so the same gifts
 * are tried while the box is full and again when there is room. The last test calls the client's
 * non-public Rgift directly through reflection and reads the gift box it fills in App.my.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The gift box (gifts received one by one and all at once, the card box full) and the mail box
/// (friend requests accepted and refused, a letter written), from the main screen.
/// </summary>
public class MailTests
{
	const string LOGIN = "wait 20\ntap pnl_title\nwait 8\ntap dlg_gm_event\nwait 1";
	const string MAIN = "pnl_main_slide/grid/pnl_main_explore/pnl_mid";
	const string GIFT = "pnl_gift_list/pnl_bottom/grp_button";
	const string MAIL = "pnl_mail_list";

	[Fact]
	public void GiftsWaitForRoomInTheCardBoxAndAreReceivedOneByOneOrAll()
	{
		using (var player = new Player())
		{
			// p is the server's own state object, so setting maxcardnum between plays takes effect
			// on the server that is already running.
			GameServer.PlayerState p = player.server.player;
			int held = p.cards.Count;
			// A capacity equal to the cards already held makes the card box full, so card gifts
			// are held back while other gifts can still be received.
			p.maxcardnum = new[] { held, 0, 0 };
			// LOGIN goes in as one argument. Its embedded newlines still reach the game as
			// separate lines, because WriteLine writes the string as it is.
			string full = player.Play(LOGIN, "tap " + MAIN + "/btn_gift", "wait 2", "show",
				"tap " + GIFT + "/btn_accept", "wait 2", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"tap " + GIFT + "/btn_accept_all", "wait 1", "tap dlg_select/btn_ok", "wait 2", "show");

			string[] shows = full.Split("screen pnl_gift_list").Skip(1).ToArray();
			Assert.Contains("itm_gift_list_0/lbl_name: Lesser Angel", shows[0]);
			Assert.Contains("itm_gift_list_2/lbl_qty: x2", shows[0]);
			Assert.Contains("lbl_msg: Your card box is full.", shows[1]);
			Assert.Contains("lbl_msg: Your card box is full: only some gifts were received.", shows[2]);
			Assert.Contains("grp_asset/lbl_coin: 6500", full);
			// Gifts 1 and 4 stay on the server, since accept-all could not deliver them.
			Assert.Equal(new[] { 1, 4 }, p.gifts.Select(g => g.uid).ToArray());

			// One free slot, so the held-back card gift now fits.
			p.maxcardnum = new[] { held + 1, 0, 0 };
			// A new game process, but it uses the same server and the same data_path.
			string room = player.Play(LOGIN, "tap " + MAIN + "/btn_gift", "wait 2", "tap " + GIFT + "/btn_accept", "wait 2", "show",
				"tap dlg_confirm/btn_ok", "tap pnl_gift_list/pnl_mid/btn_fp_box", "wait 1",
				"tap " + GIFT + "/btn_accept_all", "wait 1", "tap dlg_select/btn_ok", "wait 2", "show");

			Assert.Contains("lbl_msg: You received a reward.", room);
			Assert.Contains("lbl_msg: You received all the gifts.", room);
			Assert.Contains("grp_asset/lbl_fp_now: 620", room);
			Assert.Empty(p.gifts);
			// Card 102, the card gift, is the last card added to the server's list.
			Assert.Equal(102, p.cards.Last().card_id);
		}
	}

	[Fact]
	public void FriendRequestsAreAcceptedOrRefusedAndALetterLandsInTheOtherPlayersMail()
	{
		using (var player = new Player())
		{
			string output = player.Play(LOGIN, "tap " + MAIN + "/btn_phone", "wait 2", "show",
				"tap " + MAIL + "/pnl_mid/btn_mate_box", "wait 2", "show",
				"tap " + MAIL + "/pnl_bottom/grp_button_get_all/btn_ok", "wait 2", "tap dlg_confirm/btn_ok", "wait 1",
				"tap " + MAIL + "/pnl_bottom/grp_button_get_all/btn_reject", "wait 2", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"tap " + MAIL + "/pnl_mid/btn_mail_box", "wait 2", "tap " + MAIL + "/pnl_bottom/grp_button_get_1/btn_decision", "wait 1",
				"tap dlg_send_letter_eng/btn_send", "wait 1", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"type dlg_send_letter_eng/ipt_msg You fought like a damn hero!", "tap dlg_send_letter_eng/btn_send", "wait 2", "show");

			string[] shows = output.Split("screen pnl_mail_list").Skip(1).ToArray();
			Assert.Contains("itm_mail_list_0/lbl_user_name: Lilith", shows[0]);
			Assert.Contains("itm_mail_list_0/lbl_user_level: Lv.12", shows[0]);
			Assert.Contains("itm_mail_list_1/lbl_msg: Good luck in the arena.", shows[0]);
			Assert.Contains("itm_mail_list_0/lbl_msg: Let's be friends!", shows[1]);
			Assert.Contains("grp_mate/lbl_now: 0", shows[2]);
			Assert.Contains("lbl_msg: You refused the friend request.", shows[2]);
			// The first send comes before any text is typed and is refused.
			Assert.Contains("lbl_msg: The message could not be sent.", shows[3]);
			Assert.Contains("lbl_msg: Your letter was sent.", shows[4]);

			GameServer.Server server = player.server;
			Assert.Contains("21502", server.player.friends);
			Assert.DoesNotContain("21503", server.player.friends);
			Assert.Contains("10001", server.others.Single(o => o.useruid == "21502").friends);
			Assert.Empty(server.others.Single(o => o.useruid == "21503").friends);
			// The letter is stored for the other player after passing through the slang filter.
			Assert.Equal("You fought like a **** hero!", server.others.Single(o => o.useruid == "21501").mails.Single().text);
		}
	}

	[Fact]
	public void GiftRowsFillTheirBoxByMailUid()
	{
		// The overload is chosen by its parameter types: a row list and a gift box type.
		MethodInfo rgift = typeof(LemansProtocol).GetMethod("Rgift", BindingFlags.NonPublic | BindingFlags.Instance,
			null, new[] { typeof(List<object>), typeof(Def.GIFT_TYPE) }, null);
		// Rows are read by position. Cell 0 is the key, cell 2 the nickname, cell 6 the amount,
		// cell 7 the card id and cell 9 the timestamp.
		var rows = new List<object> {
			new List<object> { 7, 21501, "Lilith", 12, new List<object>(), "card", 1, 102, 0, 1734000000 },
			new List<object> { 8, 0, "", 0, new List<object>(), "coin", 500, 0, 0, 1734100000 },
		};
		// Runs on the static App.lp instance, so the result lands in the shared App.my.
		rgift.Invoke(App.lp, new object[] { rows, Def.GIFT_TYPE.FP });

		Dictionary<int, GiftData> box = App.my.com_info.giftlist[(int)Def.GIFT_TYPE.FP];
		Assert.Equal(new[] { 7, 8 }, box.Keys.ToArray());
		Assert.Equal("Lilith", box[7].wnickname);
		Assert.Equal(102, box[7].card_id);
		Assert.Equal(500, box[8].aqty);
		Assert.Equal(1734100000u, box[8].unix_timestamp);
		// Two rows give two gifts counted in the FP box.
		Assert.Equal(2, App.my.com_info.fp_cnt);
	}
}
