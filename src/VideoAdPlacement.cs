/*
 * Runs one rewarded-video placement. It requests an ad from VideoAdManager, hides
 * enableObjectIfReady when no ad can be shown or the use cap is reached, and plays the ad on
 * request. A finished view calls actionComplete and adds to a use count kept in useTimes and gated
 * by maxUseTimesLimit. The reward dialog may offer another view, and choosing viewAgainButton
 * calls viewAdAgain, raising againViews and with it the reward from getFinalReward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class VideoAdPlacement : RewardedAction 
{
	public string placementId;
	public PrefsValueInt maxUseTimes;
	public GameplayStatLimitter maxUseTimesLimit;
	public PrefsId useTimes;
	public CommoditySinksMissingValueText missingValueText;

	public bool showOnlyIfReady = true;
	public bool requestOnEnable = true;
	public bool askToViewAgain = true;
	public int maxAgainViews = 3;
	public float againViewRewardMultiply = 1f;
	public MessageBox.Result viewAgainButton = MessageBox.Result.CUSTOM2;
	public float showMissingIfItsUnderTimes = 4f;
	public string notAgainRewardInfoContent;
	
	/// <summary>
	/// Captured in Awake because beforeRewardInfoView overwrites the dialog's type, content and
	/// sound each time. These saved values restore the offer-again version of the dialog.
	/// </summary>
	private MessageBox.Type originalRewardInfoType;
	private string originalRewardInfoContent;
	private string originalRewardInfoSound;
	private int againViews;

	public void Awake()
	{
		originalRewardInfoType = rewardInfoView.type;
		originalRewardInfoContent = rewardInfoView.getContent();
		originalRewardInfoSound = rewardInfoView.openSoundFx;
	}

	public void OnEnable()
	{
		base.OnEnable();

		if(hasConsumedMaxAmountOfVideos())
		{
			enableObjectIfReady.SetActive(false);
			return;
		}

		if(requestOnEnable)
			requestAd();

		// The placement is hidden only when the ad is neither ready nor still loading. A pending
		// request keeps it visible until requestResult reports NOT_AVAILABLE.
		if(showOnlyIfReady && !SingletonMonoBehaviour<VideoAdManager>.i.isAdReadyForView(placementId, false) && !SingletonMonoBehaviour<VideoAdManager>.i.isRequesting(placementId))
			enableObjectIfReady.SetActive(false);
	}

	public void requestAd()
	{
		SingletonMonoBehaviour<VideoAdManager>.i.requestVideo(
			placementId, requestResult, false, true
		);
	}

	private void requestResult(VideoAdManager.RequestResult result)
	{
		if(showOnlyIfReady && result == VideoAdManager.RequestResult.NOT_AVAILABLE)
			enableObjectIfReady.SetActive(false);
	}

	public void viewAd()
	{
		// Resetting to 0 before viewAdAgain makes the first view count as againViews 1, which
		// getFinalReward pays at the base amount.
		againViews = 0;
		viewAdAgain();
	}

	public void viewAdAgain()
	{
		againViews++;

		SingletonMonoBehaviour<VideoAdManager>.i.viewVideoAd(
			placementId,
			viewComplete,
			false
		);
	}

	private void viewComplete(VideoAdManager.ViewResult result)
	{
		// Requests the next ad at once, so beforeRewardInfoView can find it ready or loading when
		// deciding whether to offer another view.
		if(askToViewAgain)
			requestAd();

		// Any result other than FINISHED grants nothing and is not counted.
		if (result == VideoAdManager.ViewResult.FINISHED)
		{
			actionComplete();
			countView();
		}
	}

	protected override void beforeRewardInfoView(CommodityValue finalReward, CommodityValue nextReward)
	{
		rewardInfoView.clearValueDisplay2();

		if(!askToViewAgain)
		{
			rewardInfoView.type = MessageBox.Type.OK;
		}
		else
		{
			rewardInfoView.type = originalRewardInfoType;
			rewardInfoView.openSoundFx = originalRewardInfoSound;

			if(!SingletonMonoBehaviour<VideoAdManager>.i.isAdReadyForView(placementId, false))
			{
				if(!SingletonMonoBehaviour<VideoAdManager>.i.isRequesting(placementId))
				{
					rewardInfoView.type = MessageBox.Type.OK;
				}
			}

			// With maxAgainViews set to 3, againViews reaches 3 after the third view, and the
			// dialog then offers only OK.
			if(againViews >= maxAgainViews)
				rewardInfoView.type = MessageBox.Type.OK;
			
			if(rewardInfoView.type != MessageBox.Type.OK)
				rewardInfoView.setValueDisplay2(nextReward);
		}

		if(rewardInfoView.type == MessageBox.Type.OK)
		{
			rewardInfoView.setContent(notAgainRewardInfoContent);
			rewardInfoView.openSoundFx = string.Empty;
		}
		else
		{
			rewardInfoView.setContent(originalRewardInfoContent);
		}

		var missingText = string.Empty;
		if(missingValueText != null)
		{
			var showMissing = false;

			CommoditySink missingSink;
			if(!missingValueText.isEnough(out missingSink))
			{
				var missingValue = missingValueText.getMissingValue(out missingSink);
				if(missingValue != null)
				{
					if(showMissingIfItsUnderTimes <= 0f)
					{
						showMissing = true;
					}
					else
					{
						// For example, with showMissingIfItsUnderTimes at 4, a missing 300 against
						// a reward amount of 100 gives 3, so the text is shown, while a missing
						// 500 gives 5 and the text stays empty. The ratio uses reward._amount, not
						// finalReward.
						var relative = missingValue._amount / reward._amount;
						if(relative < showMissingIfItsUnderTimes)
							showMissing = true;
					}
				}
			}

			if(showMissing)
			{
				missingText = missingValueText.getText();
			}
		}

		rewardInfoView.fillTemplates(
			"missing", missingText,
			"reward", finalReward.getAmountString(true),
			"nextReward", nextReward.getAmountString(true)
		);
	}

	protected override CommodityValue getFinalReward(bool next = false)
	{
		var baseReward = base.getFinalReward();

		var multiply = 1f;
		// t is againViews for the current reward, plus one when the reward for the next view is
		// wanted.
		var t = againViews;

		if(next)
			t++;

		// The first view pays the base reward, the second pays it multiplied once and each later
		// view once more. For example, a base of 50 with a multiplier of 1.5 gives 75, then 113.
		if(t > 1)
		{
			if(t == 2)
				multiply = againViewRewardMultiply;
			else
				multiply = Mathf.Pow(againViewRewardMultiply, t - 1);
		}

		return new CommodityValue(
			baseReward._commodity,
			Mathf.Ceil(baseReward._amount * multiply)
		);
	}

	public void rewardDialogResult(MessageBox.Result result)
	{
		if(result == viewAgainButton)
			viewAdAgain();
	}
	
	public void countView()
	{
		// When the limiter reports no active limit, the count restarts at 1 and markUsed is
		// called. Otherwise the stored count grows by one and setAsChanged flags it.
		if(!maxUseTimesLimit.isLimited(false))
		{
			useTimes.setInt(1);
			maxUseTimesLimit.markUsed();
		}
		else
		{
			useTimes.setInt(useTimes.getInt() + 1);
			useTimes.setAsChanged();
		}
	}
	
	public bool hasConsumedMaxAmountOfVideos()
	{
		var maxTimes = maxUseTimes._value;

		// A cap of 0 or less never blocks views.
		if (maxTimes <= 0)
			return false;

		// While the limiter reports no active limit, the stored count is ignored.
		if(!maxUseTimesLimit.isLimited(false))
			return false;
		
		var usedTimes = useTimes.getInt();
		
		return usedTimes >= maxTimes;
	}
}
