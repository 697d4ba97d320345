/*
 * Maps each trick category to its ID prefix string; any value outside the three named categories
 * gets the standing frontflip prefix.
 */
using UnityEngine;

public class TrickType {
	public enum Category {
		StandingFrontflip = 0,
		StandingBackflip = 1,
		RunningFrontflip = 2,		
	}

	public static string getIDPrefix(Category forCategory) {
		if (forCategory == Category.StandingFrontflip) {
			return "trick_standing_frontflip";
		} else if (forCategory == Category.StandingBackflip) {
			return "trick_standing_backflip";
		} else if (forCategory == Category.RunningFrontflip) {
			return "trick_running_frontflip";
		} else {
			return getIDPrefix(Category.StandingFrontflip);
		}
	} 
}
