// Stand-in for the platform's web pages SDK (PalmpleSDK), written for this project: no browser
// here, so the page it would open is printed.
using System;

public class PalmpleSDK
{
	public enum PalmpleFeedType { None, SNS }

	public const string PALMPLEUI_URI_PROFILE_MAIN = "palmple://profile/main";
	public const string PALMPLEUI_URI_WEB_EVENT = "palmple://web/event";
	public const string PALMPLEUI_URI_WEB_FAQ = "palmple://web/faq";

	public static void LaunchUI(string uri)
	{
		Console.WriteLine("PalmpleSDK page: " + uri);
	}
}
