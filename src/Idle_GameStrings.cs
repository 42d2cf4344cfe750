/*
 * Editor-created asset of the texts the UI labels are built from, such as the money sign and rate
 * suffix.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Idle/Game Strings", order = 1)]
public class Idle_GameStrings : ScriptableObject
{
    public string levelUp = "Level up";
    public string noFishes = "No fishes";
    public string moneySign = "$";
    public string buyFish = "Buy fish";
    public string level = "level";
    public string perSec = "/sec";
}
