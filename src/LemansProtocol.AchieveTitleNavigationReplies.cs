/*
 * Handles server replies for achievement rewards, setting a title, and the navigator. Each handler
 * first runs CheckError and returns on any nonzero result. It then reads reply fields with Get and
 * passes them to the active achievement scene, the title list panel or the navigator dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class LemansProtocol : HttpCaller {

    /// <summary>
    /// Takes one reply dictionary, the same shape as the handlers below; inside this class it takes
    /// precedence over System.Action.
    /// </summary>
    private delegate void Action(Dictionary<string, object> dic);

	private void Rachievereward(Dictionary<string, object> dic)
	{
        
		if(CheckError(dic) != 0)
			return;
		
        Dictionary<string, object> param = new Dictionary<string, object>();
		Def.ACHIEVEMENT_REWARD_TYPE type = Def.ACHIEVEMENT_REWARD_TYPE.NONE;
        
        // Each element of "new" is unboxed to int one by one, so every entry must be a boxed int.
        List<int> receiptAchieveList = dic.Get<List<object>>("new").ConvertAll(delegate (object i) { return (int)i; });
        List<object> rwCardReward = dic.Get<List<object>>("card_reward");
        Dictionary<string, object> rwRwReward = dic.Get<Dictionary<string, object>>("reward");
		Dictionary<string, object> rwT = dic.Get<Dictionary<string, object>>("title_reward");
        int achieveEcho = dic.Get<int>("echo");
        
		// Item or card rewards take precedence over a title reward. If all three are empty, param
		// stays an empty dictionary and type stays NONE, and both are still passed to
		// ReceiptConfirmMsg.
		if(rwRwReward.Count != 0 || rwCardReward.Count != 0)
        {
            param = rwRwReward;
            type = Def.ACHIEVEMENT_REWARD_TYPE.NORMAL;
        }
        else if(rwT.Count != 0)
        {
            param = rwT;
			type = Def.ACHIEVEMENT_REWARD_TYPE.TITLE;
		    // The title is added to the player's titles before the confirmation message is shown.
		    int getTitleID = rwT.Get<int>("title");
		    App.my.TitleAdd(getTitleID);
        }
		
        // The achievement list is reordered from the echo value before the confirmation is shown.
        App.sm.PeekComp<ScAchievement>().ReorderAchieveList(achieveEcho, receiptAchieveList);
        
        App.sm.PeekComp<ScAchievement>().ReceiptConfirmMsg(param, type);        
	}

    public void RsetTitle(Dictionary<string, object> dic)
    {
        if(CheckError(dic) != 0)
        {
            return;
        }

        // Finds the panel by its instantiated clone name, so the title list panel must currently
        // exist in the scene.
        GameObject titleObj = GameObject.Find("pnl_title_list(Clone)");
        titleObj.FGetComp<ScTitleList>().ConfirmSetTitle();
    }

	private void Rnavigation(Dictionary<string,object> dic)
	{
        if(CheckError(dic) != 0)
            return;

        int resulttime = dic.Get<int>("resulttime");
        int wday = dic.Get<int>("wday");
        int newbie_package = dic.Get<int>("newbie_package");
        int time_dungeon_flag = dic.Get<int>("time_dungeon_flag");
 
        List<object> mail_counts = dic.Get<List<object>>("mailcount");
        // Only indexes 2 and 3 of "mailcount" are used, as the mail count and the mail inventory
        // count.
        int mails = mail_counts.Get<int>(2);
        int mail_inventories = mail_counts.Get<int>(3);
        
        App.mdm.PeekComp<DlgNavigator>().InitNavigatorInfo
        (
            resulttime, wday, newbie_package, time_dungeon_flag, mails, mail_inventories
        );
    }
}
