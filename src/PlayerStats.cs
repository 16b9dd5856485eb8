using System.Collections.Generic;

// What a save file holds: where the player was, what they carried and the volumes they chose

[System.Serializable]
public class PlayerStats
{
    public string scene;
    public int heartCount;
    public int keyCount;
    public List<string> keyNames;
    // Names of the enemies still alive; null when the save lists none.
    public List<string> enemies;
    // Mixer volumes in decibels.
    public float masterVol;
    public float musicVol;
    public float fxVol;
}
