/*
 * Event name keys for board, level and ball events. The three arrays line up by index, so entry 0
 * pairs its reward event with 3 balls and its received event.
 */
using UnityEngine;

public static class BuildAndDestroy_EventConstants
{
    public const string boardCleared = "Board_Cleared";
    public const string levelCleared = "Level_Cleared";
    public const string levelComplete = "Level_Complete";
    public const string outOfBalls = "Out_Of_Balls";
    public static readonly string[] MoreBallsEvent = { "RV_Three_Balls", "RV_Five_Balls" };
    public static readonly int[] MoreBallsAmount = { 3, 5 };
    public static readonly string[] EventMoreBallsReceived = { "Three_Balls_Added", "Five_Balls_Added" };
}
