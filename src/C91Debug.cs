/*
 * Wraps Unity's Debug logging so that messages and errors reach the console only while
 * DebugGlobalState is ON, which is not the default.
 */
using UnityEngine;

public static class C91Debug
{
    public enum Switch { OFF, ON }

    public static Switch DebugGlobalState = Switch.OFF;

    public static void Log(string message)
    {
        if (DebugGlobalState == Switch.ON)
            Debug.Log(message);
    }

    public static void LogError(string message)
    {
        if (DebugGlobalState == Switch.ON)
            Debug.LogError(message);
    }
}
