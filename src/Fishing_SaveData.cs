/*
 * Serializable save record for the fishing game: player money, three level counters, per-fish-type
 * catch counts and event-sent flags, and login timestamps, all starting from default values on
 * first use.
 */
using UnityEngine;
using System;


[System.Serializable]
public class Fishing_SaveData {
  public int saveVersion;
  public ExponentNumber userMoney = new ExponentNumber();
  public int[] gameLevel = new int[3];

  /// <summary>
  /// Room for 1024 fish types, matching collectedFishTypeEventSent.
  /// </summary>
  public int[] collectedFishCount = new int[1024];
  public int totalCollectedFish;
  public bool firstLoad = true;
  public string rateUsVersion = "";
  public bool showNotification;
  public DateTime dateTime;

  //events variables
  public bool[] collectedFishTypeEventSent = new bool[1024];
  public bool[] bonusReachedEventSent = new bool[20];
  public DateTime firstLogin = DateTime.MinValue;
  public DateTime lastLogin = DateTime.MinValue;
  public DateTime lastLoginEventSent = DateTime.MinValue;
}
