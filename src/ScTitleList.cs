//=======================================================================
// INCLUDE
//=======================================================================
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScTitleList : MonoBehaviour
{
	//===========================================================
	// DECLARE
	//===========================================================
	private UILabel		lbl_title;

	private UILabel		lbl_title_sort;

	private EUIImageButton	btn_cancel;
	private EUIImageButton	btn_save;
	private EUIImageButton	btn_sort;

	//NScrollList
	private NScrollList			grid;
	private NScrollItem			selected_itm;

    //このINDEXがサーバーへ送られる。
    private int nSel_titleID;

    // 所持称号リスト
    private List<Title> titleList = new List<Title>();

    //===========================================================
    // METHOD
    //===========================================================
    private void Start()
    {
        // Order matters: the grid must be bound by InitScrollList before MakeTitleList clears it,
        // and titleList must be filled before SortOwnTitleList sorts it and builds the grid items.
        InitComponent();
        UpdateTitleInfo();

        InitScrollList();

        // 称号リスト作成
        MakeTitleList();

        // ソート状態設定
        SortOwnTitleList((Def.OWN_TITLE_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT"));
    }

	private void Update()
	{
	}

    //===========================================================

	private void InitComponent()
	{
        // EVENT
		Extensions.AddEvent(btn_cancel, this, "pnl_bottom/grp_button/btn_back", "OnbtnBack");
		// Handlers are bound by method name as strings, so renaming OnbtnBack, OnbtnSave or
		// OnBtnCardSort also needs these strings changed.
		Extensions.AddEvent(btn_save, this, "pnl_bottom/grp_button/btn_save", "OnbtnSave");
		Extensions.AddEvent(btn_sort, this, "pnl_mid/btn_title_sort", "OnBtnCardSort");

		lbl_title = this.GetComp<UILabel>("pnl_mid/lbl_title");

		lbl_title_sort = this.GetComp<UILabel>("pnl_mid/btn_title_sort/lbl_title_sort");
	}

	private void UpdateMyInfo()
	{
		UpdateTitleInfo();
	}

    /**
     * 称号情報更新
     */
	private void UpdateTitleInfo()
	{
		// Same lookup as the profile screen: the stored title resolves through the TITLE_LIST id
		// column, and an id above 0 shows the NGUI color tag and localized name; here no
		// background sprite is toggled.
		int nTitle = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.id, App.my.user_info.Get_Title());
		string strBracketColor = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, nTitle.ToString());
		string strNotHave;
		if (nTitle > 0)
		{
			strNotHave = "[" + strBracketColor + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, nTitle.ToString());
		}
		else
		{
			strNotHave = string.Empty;
		}

		lbl_title.SetText(strNotHave);
	}

    /**
     * スクロールリスト初期化
     */
	private void InitScrollList()
	{
		grid = this.FGetComp<NScrollList>("pnl_mid");
		grid.Init(App.prefab.LoadPrefab("ScrollList/itm_title_list"), 1, false);
	}

    /**
     * 称号を所持しているかのチェック
     */
	private bool IsHavingTitle(int nKey)
	{
		// Linear scan of the owned title ids; an empty owned list yields false for every key.
		var titles = App.my.title_list;
		int count = titles.Count;
		for (int i = 0; i < count; ++i)
		{
			if (nKey == titles[i])
				return true;
		}

		// 無い時
		return false;
	}

    /**
     * 称号リストを作成
     */
	private void MakeTitleList()
	{
		// Every key of TITLE_LIST becomes one Title with its owned flag and rarity; titleList is
		// only appended to here and never cleared.
		var titleIDs = App.db.GetKeys(DATA_DB.DT.TITLE_LIST);
		bool bHave = false;

		grid.Clear();

		foreach (var titleID in titleIDs)
		{
			int nID = Convert.ToInt32(titleID);
			Title Title = new Title();

			if (IsHavingTitle(nID))
				bHave = true;
			else
				bHave = false;

			int ID = nID;
			int rarity = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.rarity, ID.ToString());

			Title.Init(ID, bHave, rarity);
			titleList.Add(Title);
		}

		grid.MoveFront();
	}

    /**
     * 称号リストを追加
     */
	private void AddTitleList()
	{
		// Rebuilds the grid items from titleList in its current order, so the grid follows
		// whatever order the latest sort left.
		grid.Clear();

		// 空データ追加（取り消しアイテム）
		ItmTitleList title = grid.Add().FGetComp<ItmTitleList>();
		// The leading ID 0 entry is marked as owned, so it passes the IsHave check in OnbtnSave
		// and reaches the clear-title branch.
		title.UpdateItem(0, true);	// 先頭アイテムはID 0

		foreach (var cl in titleList)
		{
			title = grid.Add().FGetComp<ItmTitleList>();
			title.UpdateItem(cl.m_id, cl.m_own);
		}

		grid.MoveFront();
	}

	private void OnbtnBack()
	{
		App.sm.Pop(null);
	}

    /**
     * 保存ボタン処理
     * サーバーへ送るコンテキストをセットして、応答を待機し、リストにセットする
     */
	private void OnbtnSave()
	{
		// Acts on the grid's latest selected item; its owned flag and title id decide which
		// message is shown and whether a request is sent.
		ItmTitleList title = grid.GetLatestSelectedItem().FGetComp<ItmTitleList>();
		// 対象の称号を選択してか設定したか
		if (title.IsHave())
		{
            // blank（空白）だったらお知らせ文表示
            nSel_titleID = title.GetTitleID();
			if (nSel_titleID == 0)
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHANGE_TITLE), RemoveTitle, null, -40f);
			}
            // id＝（-1）だったら所持していない
			else if (nSel_titleID < 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_HAVE_TITLE), -40f);
			}
            // 変更成功
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TITLE_CHAGED), -40f);
				// The change message is shown at the same time the request is sent;
				// ConfirmSetTitle later stores nSel_titleID locally and refreshes the header.
				App.lp.ReqSetTitle(nSel_titleID);
			}
		}
		// not selected
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_HAVE_TITLE), -40f);
		}
	}

    /**
     * 称号を解除する
     */
	private void RemoveTitle()
	{
		App.mdm.Pop();
		// nSel_titleID is already 0 on this path, so a later ConfirmSetTitle stores "no title".
		App.lp.ReqSetTitle(0);
	}

    /**
     * 称号の変更
     */
	public void ConfirmSetTitle()
	{
		App.my.user_info.Set_Title(nSel_titleID);
		UpdateTitleInfo();
	}

	//===========================================================
	/**
	 * ソート状態を更新
	 */
	public void SortOwnTitleList(Def.OWN_TITLE_LIST_SORT_OPT opt)
	{
		// Preferences are written and flushed only when the option differs from the stored one, so
		// the call from Start with the stored value writes nothing.
		if ((int)opt != PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT"))
		{
			PreviewLabs.PlayerPrefs.SetInt("OWN_TITLE_LIST_SORT_OPT", (int)opt);
			PreviewLabs.PlayerPrefs.Flush();
		}
		//ソートした結果をセットしておく
		titleList = SortTitleList(opt);
		string strname = App.fn.GetSortTitleOptLocale(opt);
		if (strname != null)
		{
			lbl_title_sort.SetText(strname);
		}
		AddTitleList();
	}

	private List<Title> SortTitleList(Def.OWN_TITLE_LIST_SORT_OPT opt)
	{
		// Sorting works on a copy; the caller replaces titleList with the result.
		List<Title> list = new List<Title>(titleList);

		switch (opt)
		{
			case Def.OWN_TITLE_LIST_SORT_OPT.ID_ASCENDING:
				list.Sort((x, y) => {
					return App.fm.CmpTitleOwnSort(x, y);
				});
				break;
			case Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION:
			case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
			case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
			case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
			case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
				list.Sort((x, y) =>
				{
					// The comparer receives its arguments swapped, so the list comes out in the
					// reverse of the order CmpTitleRankSort defines.
					return App.fm.CmpTitleRankSort(y, x, opt);
				});
				break;

			// Any other option returns the unsorted copy unchanged.
			default:
				break;
		}
		return list;
	}

	private void OnBtnCardSort()
	{
		//wheeling作成
		var item = App.mdm.PushComp<DlgTitleWheelingList>("dlg_wheeling_list", null, -40f);

		//アニメーションが終わるタイミングでwheeling listの設定をする
		//目先の値は保存してあるのでその値にあわせる
		App.mdm.Peek().AddInEndEvent(() => {
			// Runs only after the dialog's opening animation ends, and moves the wheel to the
			// stored sort option.
			item.Move(PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT"));
		});
	}
}
