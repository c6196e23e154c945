// Stand-in for the platform SDK's feed kinds (NortatorSDK), written for this project.
namespace NortatorSDK
{
	public static class NortatorFeedType
	{
		public const PalmpleSDK.PalmpleFeedType RANK_INFO = PalmpleSDK.PalmpleFeedType.SNS;
	}
}
