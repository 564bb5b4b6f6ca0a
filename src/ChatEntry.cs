/*
 * Serializable chat message with sender, text and two flags.
 */
using System;
using UnityEngine;


[Serializable]
public class ChatEntry {
    public string sender;
    public string text;
    public bool mine;
    public bool mineA;
    /// <summary>
    /// Strings start empty, not null; mine starts true, mineA false.
    /// </summary>
    public ChatEntry() {
        sender = string.Empty;
        text = string.Empty;
        mine = true;
    }
}
