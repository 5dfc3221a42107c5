/*
 * Player profile record that CreateFromJSON fills from JSON with JsonUtility, matching keys to
 * public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInfo
{
    public string name;
    public string email;
    public int lives;
    public float health;
    
    public static PlayerInfo CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PlayerInfo>(jsonString);
    }

}
