using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Party decks (App.my.deck_info): the deck slots, each the card uids of the six party positions
/// (0 = empty, position 0 = leader), which slot is selected, and the party in use (members).
/// </summary>
public class DeckInfo
{
	public int sel_slot;
	public List<int[]> slots = new List<int[]>();
	public int[] members = new int[Def.MAX_PARTY_MEMBER];

	/// <summary>
	/// Card uids in any deck or in the party, each once; 0 stands for the empty positions.
	/// </summary>
	public int[] in_my_deck {
		get {
			return slots.SelectMany(s => s).Concat(members).Distinct().ToArray();
		}
	}

	/// <summary>
	/// Deck state of the login reply: the selected slot, every slot's member list and the party in
	/// use, which is also what the selected slot holds.
	/// </summary>
	public void Init(int sel_slot, List<object> slot_list, List<object> member_list)
	{
		this.members = ToUids(member_list);

		this.slots = new List<int[]>();
		if (slot_list != null) {
			foreach (object slot in slot_list) {
				this.slots.Add(ToUids(slot as List<object>));
			}
		}

		this.sel_slot = Mathf.Max(sel_slot, 0);
		while (this.slots.Count <= this.sel_slot) {
			this.slots.Add(new int[Def.MAX_PARTY_MEMBER]);
		}
		this.slots[this.sel_slot] = (int[])this.members.Clone();
	}

	/// <summary>
	/// Puts a card into a position of the party in use (and of its deck slot).
	/// </summary>
	public void SetMember(int pos, int carduid)
	{
		if (pos < 0 || pos >= members.Length) return;
		members[pos] = carduid;
		if (sel_slot < slots.Count) {
			slots[sel_slot][pos] = carduid;
		}
	}

	public int[] GetSelectedSlot()
	{
		return (sel_slot < slots.Count) ? slots[sel_slot] : members;
	}

	static int[] ToUids(List<object> list)
	{
		int[] uids = new int[Def.MAX_PARTY_MEMBER];
		if (list == null) return uids;
		for (int i = 0; i < list.Count && i < uids.Length; i++) {
			uids[i] = (list[i] == null) ? 0 : System.Convert.ToInt32(list[i]);
		}
		return uids;
	}
}
