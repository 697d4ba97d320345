using UnityEngine;

/// <summary>
/// An action that earns a reward: when it completes, the reward is given to its target and the
/// reward dialog opens.
/// </summary>
public class RewardedAction : MonoBehaviour {

	public CommodityValue reward;
	public MessageBoxView rewardInfoView;
	public GameObject enableObjectIfReady;

	/// <summary>
	/// Shows the action's object again; subclasses hide it while the action can't be taken.
	/// </summary>
	public void OnEnable() {
		enableObjectIfReady.SetActive(true);
	}

	protected void actionComplete() {
		CommodityValue finalReward = getFinalReward();
		finalReward.addToTarget(false);
		rewardInfoView.setValueDisplay(finalReward);
		beforeRewardInfoView(finalReward, getFinalReward(true));
		rewardInfoView.open();
	}

	protected virtual void beforeRewardInfoView(CommodityValue finalReward, CommodityValue nextReward) {
	}

	/// <summary>
	/// The reward given now, or with next the one the following action would give.
	/// </summary>
	protected virtual CommodityValue getFinalReward(bool next = false) {
		return reward;
	}
}
