/*
 * Serializable shapes for a settings response: a list of Global entries, each a keyed numeric
 * value grouped by section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Global
{
    public string _id;
    public string key;
    public string section;
    public double value;
    public DateTime created_at;
    public DateTime updated_at;
    public string game;
}

[Serializable]
public class SettingsModel
{
    public List<Global> global;
}
