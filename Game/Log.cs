/*
 * Sends text to Unity's console as a plain log or an error.
 */
using UnityEngine;

public class Log
{
    public static void Text(string text)
    {
        Debug.Log(text);
    }

    public static void Error(string text)
    {
        Debug.LogError(text);
    }
}
