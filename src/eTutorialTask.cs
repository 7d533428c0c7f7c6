/*
 * Tutorial steps numbered from zero in declaration order, from TapToJump to GoHome.
 */
using UnityEngine;

public enum eTutorialTask {
	TapToJump = 0,
	HoldToJumpLonger,
	CollectWater,
	ChangeDirection,
	FollowTheArrows,
	RunDepletesStamina,
	CollectAllJars,
	GoHome
}
