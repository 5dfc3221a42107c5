/*
 * Serializable pair of first and last name strings, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class Name
{
    public string first;
    public string last;
}
