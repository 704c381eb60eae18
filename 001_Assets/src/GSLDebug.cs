/*
 * Routes game log messages to Unity's Debug console through static methods. The PascalCase entry
 * points turn the message into text with ToString and forward it to lowercase helpers that call
 * Debug.Log, LogWarning or LogError. Every entry point except LogRelease prints only while
 * cachedIsDebugBuild is true, and init sets that flag.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class GSLDebug
{
    /// <summary>
    /// Defaults to true, so Log, LogWarning and LogError print even before init runs; only
    /// init(false) silences them.
    /// </summary>
    public static bool cachedIsDebugBuild = true;
    
    [DllImport("__Internal", EntryPoint="logReleaseUnity")]
    private static extern void logReleaseUnity(string logChars);
    [DllImport("__Internal", EntryPoint="logDebugUnity")]
    private static extern void logDebugUnity(string logChars);
    [DllImport("__Internal", EntryPoint="logDebugWithContextUnity")]
    private static extern void logDebugWithContextUnity(string logChars, string contextChars);

    public static void logRelease(string log)
    {
        Debug.Log(log);
    }

    public static void logDebug(string log)
    {
        Debug.Log(log);
    }

    public static void logWarning(string log)
    {
        Debug.LogWarning(log);
    }
    
    public static void logError(string log)
    {
        Debug.LogError(log);
    }

    public static void logDebugWithContext(string log, Object context)
    {
        Debug.Log(log,context);
    }
    
    public static void init(bool isDebugBuild){
        cachedIsDebugBuild = isDebugBuild;
    }
    
    // Public logging methods

    public static void LogRelease(object message)
    {
        // Ignores cachedIsDebugBuild, so it prints in every build; a null message throws
        // NullReferenceException at ToString.
        logRelease(message.ToString());
    }
    
    public static void Log(object message)
    {
        // When the flag is false, the message's ToString is never called.
        if(cachedIsDebugBuild)
            logDebug(message.ToString());
        
    }
    
    public static void Log(object message, Object context)
    {
        if(cachedIsDebugBuild)
            logDebugWithContext(message.ToString(), context);
    }
    
    public static void LogError(object message)
    {
        if(cachedIsDebugBuild)
            logError(message.ToString());
    }
    
    public static void LogError(object message, Object context)
    {
        if(cachedIsDebugBuild)
            logError(message.ToString());
    }
    
    public static void LogWarning(object message)
    {
        if(cachedIsDebugBuild)
            logWarning(message.ToString());
    }
    
    public static void LogWarning(object message, Object context)
    {
        if(cachedIsDebugBuild)
            logWarning(message.ToString());
    }
}
