/*
 * Serializable pair of token and key strings.
 */
using System;
using UnityEngine;

[Serializable]
public class LoginWIthTokenModel
{
    public string Token;
    public string Key;
}
