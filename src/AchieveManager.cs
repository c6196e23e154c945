/*
 * Keeps achievement progress in three lists that AddAchieve fills by the type column of the
 * ACHIEVEMENT_LIST table: DAILY rows go to d_achieve_lst, NORMAL to n_achieve_lst and MAIN to
 * m_achieve_lst. Achieve objects build their targets and counters from the same table.
 * CheckAchieve raises the counters of every stored achievement whose clear type matches an event,
 * and recomputes its clear flag. SortAchieve merges the three lists into one order. Both Achieve
 * constructors ask App.acm, not the manager they are later added to, whether they are cleared, so
 * the App static instance must already exist.
 */
using System;
using System.Collections.Generic;
using DATA_DB;

public class AchieveManager
{
	/// <summary>
	/// Ids are kept ascending by CompleteAchieveAdd; the field has no initializer, so it must be
	/// given a list before that method runs.
	/// </summary>
	public List<int> complete_achieve_lst;

	public List<AchieveManager.Achieve> m_achieve_lst = new List<AchieveManager.Achieve>();

	public List<AchieveManager.Achieve> n_achieve_lst = new List<AchieveManager.Achieve>();

	public List<AchieveManager.Achieve> d_achieve_lst = new List<AchieveManager.Achieve>();

	public AchieveManager()
	{
	}

	/// <summary>
	/// Builds a new list and leaves the three source lists as they are. Cleared achievements are
	/// moved behind the uncleared ones, keeping their relative order, and the whole list is then
	/// reversed, so cleared ones come first. Example: n=[A cleared, B], d=[C], m=[D cleared] gives
	/// [A,B,C,D], then [B,C,A,D], then [D,A,C,B].
	/// </summary>
	public List<AchieveManager.Achieve> SortAchieve()
	{
		DebugEmptyLogger.Log("SortAchieve");
		List<AchieveManager.Achieve> list = new List<AchieveManager.Achieve>();
		list.AddRange(this.n_achieve_lst);
		list.AddRange(this.d_achieve_lst);
		list.AddRange(this.m_achieve_lst);
		List<AchieveManager.Achieve> list2 = new List<AchieveManager.Achieve>();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].clear)
			{
				AchieveManager.Achieve item = list[i];
				list2.Add(item);
			}
		}
		foreach (AchieveManager.Achieve item2 in list2)
		{
			list.Remove(item2);
		}
		list.AddRange(list2);
		list.Reverse();
		return list;
	}

	/// <summary>
	/// Collects matching achievements from the n, d and m lists in that order and updates each slot
	/// of each one, so one call can advance several achievements. clear_value defaults to -1 and is
	/// compared only for the types IsNeedValueType accepts.
	/// </summary>
	public void CheckAchieve(Def.ACHIEVE_CLEAR_TYPE type, int clear_value = -1, int count = 1, bool max_value = false)
	{
		DebugEmptyLogger.Log(string.Concat(new object[]
		{
			"CheckAchieve!! type: ",
			type,
			", clear_value : ",
			clear_value,
			", count : ",
			count
		}));
		List<AchieveManager.Achieve> list = this.n_achieve_lst.FindAll((AchieveManager.Achieve a) => a.clear_type == type);
		list.AddRange(this.d_achieve_lst.FindAll((AchieveManager.Achieve a) => a.clear_type == type));
		list.AddRange(this.m_achieve_lst.FindAll((AchieveManager.Achieve a) => a.clear_type == type));
		foreach (AchieveManager.Achieve achieve in list)
		{
			for (int i = 0; i < achieve.clear_count_lst.Count; i++)
			{
				// Value-bound types advance only the slot whose value_lst entry equals
				// clear_value; every other type advances all slots.
				if ((this.IsNeedValueType(type) && achieve.value_lst[i] == clear_value) || !this.IsNeedValueType(type))
				{
					if (!max_value)
					{
						achieve.count_lst[i] += count;
					}
					else
					{
						// Capped add: count 3, target 5, adding 4 gives min(7, 5) = 5, where the
						// uncapped branch would store 7.
						achieve.count_lst[i] = Math.Min(achieve.count_lst[i] + count, achieve.clear_count_lst[i]);
					}
					// Recomputed after each slot, so the flag matches the counters as they stand
					// when the loop ends.
					achieve.clear = this.IsClearAchieve(achieve);
					DebugEmptyLogger.Log("check!!");
				}
			}
		}
	}

	/// <summary>
	/// START_CLEAR counts as cleared at once. Any other type is cleared when every counter has
	/// reached its target, which also holds when there are no targets. count_lst must be at least
	/// as long as clear_count_lst, or the indexing throws.
	/// </summary>
	private bool IsClearAchieve(AchieveManager.Achieve a)
	{
		if (a.clear_type == Def.ACHIEVE_CLEAR_TYPE.START_CLEAR)
		{
			return true;
		}
		for (int i = 0; i < a.clear_count_lst.Count; i++)
		{
			if (a.count_lst[i] < a.clear_count_lst[i])
			{
				return false;
			}
		}
		return true;
	}

	private bool IsNeedValueType(Def.ACHIEVE_CLEAR_TYPE type)
	{
		return type == Def.ACHIEVE_CLEAR_TYPE.DUNGEON_CLEAR || type == Def.ACHIEVE_CLEAR_TYPE.CARD_GET || type == Def.ACHIEVE_CLEAR_TYPE.DUGEON_ENTER;
	}

	/// <summary>
	/// The type column picks the list, and unknown types are dropped without error. Each list is
	/// re-sorted by ascending id after every insert, and an object added twice appears twice.
	/// </summary>
	public void AddAchieve(AchieveManager.Achieve a)
	{
		Def.ACHIEVE_TYPE achieve_TYPE = (Def.ACHIEVE_TYPE)App.db.Get<int>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, a.id);
		switch (achieve_TYPE)
		{
		case Def.ACHIEVE_TYPE.DAILY:
			this.d_achieve_lst.Add(a);
			this.d_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => x.id - y.id);
			return;
		case Def.ACHIEVE_TYPE.NORMAL:
			this.n_achieve_lst.Add(a);
			this.n_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => x.id - y.id);
			return;
		case Def.ACHIEVE_TYPE.MAIN:
			this.m_achieve_lst.Add(a);
			this.m_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => x.id - y.id);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Appends and then re-sorts ascending; duplicates are kept.
	/// </summary>
	public void CompleteAchieveAdd(int i)
	{
		this.complete_achieve_lst.Add(i);
		this.complete_achieve_lst.Sort((int x, int y) => x - y);
	}

	public class Achieve
	{
		public int id;

		public Def.ACHIEVE_CLEAR_TYPE clear_type;

		public List<int> value_lst;

		public List<int> count_lst;

		public List<int> clear_count_lst;

		public bool clear;

		/// <summary>
		/// The passed list is stored by reference, not copied, so the caller's list becomes the
		/// live counter list.
		/// </summary>
		public Achieve(int id, List<int> count_lst)
		{
			this.id = id;
			this.count_lst = count_lst;
			this.clear_type = (Def.ACHIEVE_CLEAR_TYPE)App.db.Get<int>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.clear_type, id);
			if (this.clear_type == Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV)
			{
				// For ACHIEVE_LV the caller's list is emptied and gets one entry holding the
				// current user level.
				this.count_lst.Clear();
				this.count_lst.Add(App.my.user_info.Get_lvl());
			}
			// Each table entry is unboxed straight to int, so the stored values must be boxed ints
			// or the cast throws InvalidCastException.
			this.value_lst = App.db.Get<List<object>>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.value, id).ConvertAll<int>((object o) => (int)o);
			this.clear_count_lst = App.db.Get<List<object>>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.value_count, id).ConvertAll<int>((object o) => (int)o);
			this.clear = App.acm.IsClearAchieve(this);
		}

		public Achieve(int id, bool complete)
		{
			this.id = id;
			this.clear_type = (Def.ACHIEVE_CLEAR_TYPE)App.db.Get<int>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.clear_type, id);
			this.value_lst = App.db.Get<List<object>>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.value, id).ConvertAll<int>((object o) => (int)o);
			this.clear_count_lst = App.db.Get<List<object>>(DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.value_count, id).ConvertAll<int>((object o) => (int)o);
			if (complete)
			{
				// The counter list is the same object as the target list, so every target reads as
				// met and clear becomes true.
				this.count_lst = this.clear_count_lst;
			}
			else
			{
				// When not complete, ACHIEVE_LV starts with one counter holding the user level,
				// and every other type starts with one zero per target.
				this.count_lst = new List<int>();
				if (this.clear_type == Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV)
				{
					this.count_lst.Add(App.my.user_info.Get_lvl());
				}
				else
				{
					for (int i = 0; i < this.clear_count_lst.Count; i++)
					{
						this.count_lst.Add(0);
					}
				}
			}
			this.clear = App.acm.IsClearAchieve(this);
		}
	}
}
