/*
 * Fixed event names and ordered lookup tables for the fishing game's reward buttons, upgrades and
 * levels; all are constants or readonly arrays, so nothing here is changed at run time.
 */
using UnityEngine;

public static class FishingEventConstants {
  public const string EventFishingSession = "Fishing_Session";
  public const string EventBonusFish = "Fish_Bonus_Reached_";
  public const string EventCaughtFishSameType = "Caught_Fish_Same_Type_";
  public const string EventGalleryOpened = "Gallery_Opened";

  /// <summary>
  /// Index 0 is the plain claim button, 1 the double and 2 the triple, the same order as
  /// OfflineClaimed and the Event claim tables below.
  /// </summary>
  public static readonly string[] SessionEndsClaimed = new string[] {
		"Claim_Button_SessionEnd",
		"RV_Double_Button_SessionEnds", 
		"RV_Triple_Button_SessionEnds"
	};

  public static readonly string[] OfflineClaimed = new string[] {
		"Claim_Button_Offline",
		"RV_Double_Button_Offline", 
		"RV_Triple_Button_Offline"
	};

  /// <summary>
  /// RVMultiplier[i] is the reward factor for button i of the claim tables: 1 plain, 2 double, 3
  /// triple.
  /// </summary>
  public static readonly int[] RVMultiplier = new int[] {
		1,
		2, 
		3, 
	};

  public static readonly string[] GamePlayReward = new string[] {
		"RV_FreeUpgrade_Depth",
		"RV_FreeUpgrade_Net",
		"RV_FreeUpgrade_Offline",
	};

  /// <summary>
  /// EventUpgradeGameplay, EventRVFreeUpgradeGameplay and EventGameplayLevel share the order Net,
  /// Depth, Offline; GamePlayReward lists Depth first.
  /// </summary>
  public static readonly string[] EventUpgradeGameplay = new string[] {
		"Upgrade_Net",
		"Upgrade_Depth", 
		"Upgrade_Offline",
	};


  public static readonly string[] EventRVFreeUpgradeGameplay = new string[] {
		"RV_FreeUpgrade_Net",
		"RV_FreeUpgrade_Depth", 
		"RV_FreeUpgrade_Offline",
	};

  public static readonly string[] EventClaimOffline = new string[] {
		"Claimed_Button_Offline",
		"RV_Double_Button_Offline", 
		"RV_Triple_Button_Offline"
	};

  public static readonly string[] EventClaimSessionEnd = new string[] {
		"Claimed_Button_SessionEnds",
		"RV_Double_Button_SessionEnds", 
		"RV_Triple_Button_SessionEnds"
	};

  public static readonly string[] EventGameplayLevel = new string[] {
		"Net_Level",
		"Depth_Level",
		"Offline_Level"
	};
}
