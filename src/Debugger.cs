/*
 * Sends messages to the Unity console only while debugging is set.
 */
using UnityEngine;

public static class Debugger
{
    public static bool debugging;

    public static void Log(string msg)
    {
        if(debugging)
            Debug.Log(msg);
    }
}
