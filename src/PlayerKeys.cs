using System.Collections.Generic;
using UnityEngine;

// Holds the keys the player carries in from a loaded save

public class PlayerKeys : MonoBehaviour
{
    public int loadedKeys;
    public List<string> keyNames;
}
