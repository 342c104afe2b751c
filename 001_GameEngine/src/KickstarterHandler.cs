/// <summary>
/// Whether the crowdfunding campaign is shown in the shop; the server turns it on at login.
/// </summary>
public static class KickstarterHandler
{
	public static bool CampaignEnabled { get; private set; }

	public static void EnableCampaign()
	{
		CampaignEnabled = true;
	}
}
