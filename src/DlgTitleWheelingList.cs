using UnityEngine;
using System;

/// <summary>
/// The sort wheel of the title list: the same wheel as DlgWheelingList with the title sort options.
/// </summary>
public class DlgTitleWheelingList : DlgWheelingList {
	protected override int GetOptionCount() {
		return Enum.GetValues (typeof(Def.OWN_TITLE_LIST_SORT_OPT)).Length;
	}

	protected override string GetOptionName(int option) {
		return App.fn.GetSortTitleOptLocale ((Def.OWN_TITLE_LIST_SORT_OPT)option);
	}

	protected override void ApplyOption(int option) {
		ScTitleList sc = App.sm.PeekComp<ScTitleList> ();
		if (sc != null) {
			sc.SortOwnTitleList ((Def.OWN_TITLE_LIST_SORT_OPT)option);
		}
	}
}
