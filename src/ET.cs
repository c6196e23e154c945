using UnityEngine;

/// <summary>
/// Atlas paths (under Resources) of the login event dialog's art.
/// </summary>
public static class ET
{
	public static class GmEvent
	{
		public const string MainAtlasPath = "Gstar/event/gm_event_main";
		public const string SubAtlasPath = "Gstar/event/gm_event_sub";
	}

	public static class GmBanner
	{
		public const string BgAtlasPath = "Gstar/event/gm_banner_bg";
	}

	public static class GmItem
	{
		public const string AtlasPath = "Gstar/event/gm_item";
	}
}
