using System.Collections.Generic;

/// <summary>
/// Receives the revenue, rewarded-video and subscription marks that Analytics hands on, and keeps
/// them for the attribution report.
/// </summary>
public class Attribution : SingletonMonoBehaviour<Attribution> {

	private List<string> marks = new List<string>();

	public List<string> _marks {
		get { return marks; }
	}

	public void markRevenue(float amount, string currency) {
		marks.Add("revenue " + amount + " " + currency);
	}

	public void markRewardedVideoViewComplete(bool viewComplete) {
		marks.Add("rewardedVideoViewComplete " + viewComplete);
	}

	public void markSubscriptionStarted() {
		marks.Add("subscriptionStarted");
	}

	public void markSubscriptionRevenue(float amount, string currency) {
		marks.Add("subscriptionRevenue " + amount + " " + currency);
	}
}
