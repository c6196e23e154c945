using System;
using System.Collections.Generic;
using System.Linq;

///////////////////////////////////////////////////////////
// 소지 카드 데이터
//

#region CARD_CLASS
public class Card
{
    #region PROPERTY
    // 카드마다 생성한 고유번호, 서버측에서 결정
    public int carduid;
    // 카드 개체 종류
    public int id;
    // 경험치
    public int exp;
    // 옵션
    public int[] options;
    // 소지 아이템
    public CardItem own_item;
    // 셋 효과
    //  0 : 셋 효과를 충족 못함
    // others : 충족한 셋 bonus opt_id 
    public int set_item_effect;

    /** 카드 비용 = 카드 자체 비용 + 장착한 아이템 비용 */
    public int cost;

    public List<ItemAmount> itmamounts = new List<ItemAmount>();

    /// <summary>
    /// Stats go through SafeInt wrappers, so read and write them only through the properties.
    /// </summary>
    private SafeInt s_ap = new SafeInt();
    public int ap { get { return s_ap.Get(); } set { s_ap.Set(value); } }
    private SafeInt s_dp = new SafeInt();
    public int dp { get { return s_dp.Get(); } set { s_dp.Set(value); } }
    private SafeInt64 s_hp = new SafeInt64();
    public long hp { get { return s_hp.Get(); } set { s_hp.Set(value); } }

    // 레벨
    public int level;
    // 카드 개체 종류별로 고정적인 종별
    public int classfiy;
    // 카드 스킬, 최대 3개
    public int[] skills = new int[3];
    // 장착 아이템
    public CardItem[] equiped_item = new CardItem[3];
    /// <summary>
    /// Overwritten by init with the sorted result of CoupleOptionCheck.
    /// </summary>
    public int[] couple_effect     = new int[3];
    public int rank;
    public Def.RARITY rarity;
    public Def.KIND kind;
    public Def.CARD_STATE status;
    public Def.POWER power;
    public int locked;      // 잠금 여부
    public uint utime;
    #endregion


    #region CONSTRUCTOR
    public Card() {}

    // 레벨 1, 경험치 0, 장비 없음, 스킬 없음, 자유 상태
    public Card(int card_id)
    {
        // Every card_id used here must exist in CARD_BIRTH; the stats come from its max columns.
        int rank     = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);
        Def.RARITY r = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
        Def.KIND k   = (Def.KIND)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_kind, card_id);
        Def.CLASSIFY c = App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));

        int ap       = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, card_id);
        int dp       = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, card_id);
        int hp       = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, card_id);
        // exp here is still the field default 0, so a new card starts with no experience at level
        // 1.
        init(0, card_id, rank, r, k, ap, dp, hp, exp, 1, (int)c, new int[4], new int[3], Def.CARD_STATE.NORMAL, Def.POWER.S, 
            new CardItem[3] { new CardItem(0, 0), new CardItem(0, 0), new CardItem(0, 0) }, new CardItem(0, 0), 0);
    }

    // 복사 생성자
    public Card(Card c)
    {
        // The arrays and CardItem objects are shared with c, not copied, so changing one card's
        // equipment or skills changes the other.
        init(c.carduid, c.id, c.rank, c.rarity, c.kind, c.ap, c.dp, c.hp, c.exp, c.level, c.classfiy, c.options, c.skills, c.status,
            c.power, c.equiped_item, c.own_item, c.locked, c.utime);
    }

    // 레벨은 경험치로부터 계산
    public Card(int carduid, int card_id, int exp, int ap, int dp, long hp, int[] skls, int[] opts, 
        Def.CARD_STATE status, Def.POWER power,
        CardItem[] equiped_item = null, CardItem own_item = null, int locked = 0, uint utime = 0)
    {
        int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);
        Def.RARITY r = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
        Def.KIND k   = (Def.KIND)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_kind, card_id);
        Def.CLASSIFY c = App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));

        CardItem[] new_equiped_item = ( equiped_item == null ) ? new CardItem[3] { new CardItem(0, 0), new CardItem(0, 0), new CardItem(0, 0) } : equiped_item;
        CardItem   new_own_item     = ( own_item == null ) ? new CardItem(0, 0) : own_item;
        // Level is derived from rank and exp, unlike the next constructor, which takes it as
        // given.
        init(carduid, card_id, rank, r, k, ap, dp, hp, exp, App.fm.GetCardLevel(rank, exp), (int)c, opts, skls, status, power, new_equiped_item, new_own_item, locked, utime);
    }
    // 레벨을 직접 지정
    public Card(int carduid, int card_id, int level, int exp, int ap, int dp, long hp, int[] skls, int[] opts, 
        Def.CARD_STATE status, Def.POWER power, 
        CardItem[] equiped_item = null, CardItem own_item = null, int locked = 0, uint utime = 0)
    {
        int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);
        Def.RARITY r = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
        Def.KIND k = (Def.KIND)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_kind, card_id);
        Def.CLASSIFY c = App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));

        CardItem[] new_equiped_item = (equiped_item == null) ? new CardItem[3] { new CardItem(0, 0), new CardItem(0, 0), new CardItem(0, 0) } : equiped_item;
        CardItem new_own_item = (own_item == null) ? new CardItem(0, 0) : own_item;

        init(carduid, card_id, rank, r, k, ap, dp, hp, exp, level, (int)c, opts, skls, status, power, new_equiped_item, new_own_item, locked, utime);
    }
    #endregion

    public string Name {
        get {return App.fn.GetCardName(this.id);}
    }

	/// <summary>
	/// This overload drops nothing; it reuses c's arrays and items by reference like the copy
	/// constructor.
	/// </summary>
	public void init(Card c) {
        init(c.carduid, c.id, c.rank, c.rarity, c.kind, c.ap, c.dp, c.hp, c.exp, c.level, c.classfiy, c.options, c.skills, 
            c.status, c.power, c.equiped_item, c.own_item, c.locked, c.utime);
    }
	#region INIT
	public void init(int carduid, int card_id, int rank, Def.RARITY rarity, Def.KIND knd,
        int ap, int dp, long hp,
        int exp, int level, int flg, int[] opts, int[] skls,
        Def.CARD_STATE status, Def.POWER power,
        CardItem[] equiped_item, CardItem own_item, int locked, uint utime = 0) 
    {
        this.carduid   = carduid;
        this.id        = card_id;
        this.rank      = rank;
        this.rarity    = rarity;
        this.kind      = knd;

        this.ap        = ap;
        this.dp        = dp;
        this.hp        = hp;

        this.exp       = exp;
        this.level     = level;
        this.classfiy  = flg;

        this.options   = opts;
        this.skills    = skls;
        this.status    = status;
        this.power     = power;
        this.utime     = utime;

        this.locked    = locked;
        this.equiped_item = equiped_item;
        this.own_item     = own_item;

        // 장착 아이템에 셋 효과 보너스가 있는지 검사한다
        this.set_item_effect = SetOptionCheck();
        // 커플 옵션 적용 가능한 아이템을 가지고 있는지
        this.couple_effect = CoupleOptionCheck();

        // 카드 비용 = 카드 자체 비용 + 장착한 아이템 비용
        this.cost = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_cost, card_id );

        foreach(CardItem ci in equiped_item) {
            // Id 0 marks an empty slot and adds no cost.
            if ( ci.id == 0 ) continue;
            int c = App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.cost, ci.id );
            this.cost = this.cost + c;
        }
    }
	#endregion

    public struct ItemAmount 
    {
        public int opt_id;
        public List<float> amount_list;

        public ItemAmount(int _opt_id, List<float> _amount_list) {
            opt_id = _opt_id;
            amount_list = _amount_list;
        }
    }

    #region CARD_ITEM_CLASS
    /* 카드에 붙어있는 장비 */
    public class CardItem
    {
        // 아이템 테이블 id
        public int id;
        // 강화 수치
        public int upgrade;

        #region CONSTRUCTOR
        public CardItem(int _id, int _upgrade) {
            id = _id;
            upgrade = _upgrade;
        }
        #endregion
    }
    #endregion
    
    // 파티에 있다? 
    public bool hasParty() {
        return status == Def.CARD_STATE.IN_PARTY;
    }
   
    // 레벨에 따라 열린 스킬 (3칸)
    public int[] GetOpenedSkills() {
		int open_count = App.fm.GetCardSkillCnt(level);
		// Keeps the first open_count skills and pads with 0 to three slots; a count over three
		// still yields three.
		int[] opend = skills.Take(open_count).ToArray();
		Array.Resize(ref opend, 3);
		return opend;
    }

	// 경험치를 더하고, 레벨이 바뀌면 올라간 레벨 수만큼 ap, hp를 10*rank씩 올린다
	public void ApplyExp(int exp)
	{
		this.exp = this.exp + exp;
		int newLv = App.fm.GetCardLevel(this.rank, this.exp);
		if ( newLv != this.level ) {
			// lvUpCnt can be negative if the computed level falls; ap and hp then drop by the same
			// rule.
			int lvUpCnt = newLv - this.level;
			this.level = newLv;
			// Example: rank 3 gaining two levels adds 10*3*2 = 60 to ap and to hp; dp is
			// unchanged.
			this.ap = this.ap + 10*this.rank*lvUpCnt;
			this.hp = this.hp + 10*this.rank*lvUpCnt;
		}
	}

    ////////////////////////
    // 커플 옵션 검사
    // 장착 아이템의 커플 대상에 이 카드가 있으면 해당 커플 opt_id
    // returns 정렬된 커플 옵션
    //
    int[] CoupleOptionCheck()
    {
        int id = this.id;
        int[] checked_option = new int[3];

        for (int i = 0; i < 3; ++i)
        {
            if (this.equiped_item[i].id != 0)
            {
                int couple_opt      = App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.couple_opt_id, this.equiped_item[i].id);
                List<int> couple_id = App.db.Get<List<object>>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.couple_itms, this.equiped_item[i].id).ConvertAll(o => Convert.ToInt32(o));

                // The card's own id, not its carduid, is matched against the item's couple list.
                if (couple_id.Contains(id))
                    checked_option[i] = couple_opt;
            }
        }

        // Sorting puts zeros for slots without a match first, so the set options end up at the
        // high indexes.
        Array.Sort(checked_option);
        return checked_option;
    }
    private int SetOptionCheck()
    {
        // 셋 옵션 리턴값 = 셋 보너스 opt_id 
        // 0 : 셋 보너스 발동 불가

        // 장착한 아이템의 셋 목록이 모두 장착되어 있으면 그 셋 옵션을 돌려준다

        for (int i=0;i<3;++i) {
            int item_id = equiped_item[i].id;
            if (item_id != 0) {
                // 셋 합산 검사 목록 불러들이기
                List<int> set_item_p = App.db.Get<List<object>>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.set_itms, item_id).ConvertAll(o => Convert.ToInt32(o));
                if (set_item_p.Count > 0)
                {
                    int sum = 0;

                    // Each entry of the set list counts once if any slot equips it, so two of the
                    // same item fill only one entry.
                    for (int j = 0; j < set_item_p.Count; ++j)
                    {
                        int item_id2 = set_item_p[j];
                        if (Array.Exists(equiped_item, e => e.id == item_id2)) // 목록 항목과 일치하면 1 가산
                            ++sum;
                    }

                    // Only the first equipped item whose set list is fully matched decides the
                    // result; later slots are not checked.
                    if (sum == set_item_p.Count) // 셋 목록 전부와 일치하면 해당 셋 옵션 발동
                        return App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.set_opt_id, item_id);
                }
            }
        }

        return 0;
    }
}
#endregion
