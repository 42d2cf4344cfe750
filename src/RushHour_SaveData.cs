/*
 * Serializable save record; JsonUtility stores its one field, the current level, which starts at
 * 1.
 */
using System;

[Serializable]
public class RushHour_SaveData
{
    public int  currentLevel = 1;
}
