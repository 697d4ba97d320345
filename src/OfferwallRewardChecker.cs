/*
 * Asks OfferWallManager to check rewards on enable, when checkOnEnable is set and a manager
 * exists.
 */
using UnityEngine;

public class OfferwallRewardChecker : MonoBehaviour 
{
	public bool checkOnEnable = true;

	void OnEnable ()
	{
		if (checkOnEnable && SingletonMonoBehaviour<OfferWallManager>.hasInstance())
		{
			SingletonMonoBehaviour<OfferWallManager>.i.checkRewards();
		}
	}
}
