// Stand-in for the Unity engine: only the members the scripts call and Start.cs needs. The screen is the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UnityEngine;

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class GameObject
{
    public string name;
    List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return (T)(object)components.Find(component => component is T);
    }

    /// <summary>
    /// Only prints the change; unlike Unity, it keeps no active state.
    /// </summary>
    public void SetActive(bool value)
    {
        Console.WriteLine(name + " active: " + value);
    }
}

public class Component
{
    public GameObject gameObject;

    protected void Show(object value)
    {
        Console.WriteLine(gameObject.name + ": " + value);
    }
}

public class YieldInstruction
{
    internal Func<bool> done;
}

public class WaitForSeconds : YieldInstruction
{
    public WaitForSeconds(float seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        done = () => DateTime.Now >= end;
    }
}

public class MonoBehaviour : Component
{
    internal static List<IEnumerator> routines = new List<IEnumerator>();

    // Runs the routine up to its first yield at once; Frame resumes it when its wait is over.
    public void StartCoroutine(IEnumerator routine)
    {
        Resume(routine);
    }

    static void Resume(IEnumerator routine)
    {
        try
        {
            if (routine.MoveNext())
            {
                routines.Add(routine);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    internal static bool Frame()
    {
        foreach (IEnumerator routine in routines.ToArray())
        {
            YieldInstruction wait = routine.Current as YieldInstruction;
            if (wait == null || wait.done())
            {
                routines.Remove(routine);
                Resume(routine);
            }
        }
        return routines.Count > 0;
    }
}

public static class Screen
{
    /// <summary>
    /// Empty here; Unity changes the screen resolution.
    /// </summary>
    public static void SetResolution(int width, int height, bool fullscreen) { }
}

public static class Application
{
    public static bool quitting;

    /// <summary>
    /// Creates the folder on each read, which Unity's dataPath does not.
    /// </summary>
    public static string dataPath
    {
        get { return Directory.CreateDirectory(Path.ChangeExtension(typeof(Application).Assembly.Location, null) + "_Data").FullName; }
    }

    /// <summary>
    /// Only sets the flag that Start.Run checks; Unity closes the running player.
    /// </summary>
    public static void Quit()
    {
        quitting = true;
    }

    public static void OpenURL(string url)
    {
        Console.WriteLine("OpenURL " + url);
    }
}

public static class Debug
{
    public static void LogException(Exception exception)
    {
        Console.WriteLine(exception);
    }
}

public static class JsonUtility
{
    public static string ToJson(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static T FromJson<T>(string json)
    {
        try
        {
            object obj = FormatterServices.GetUninitializedObject(typeof(T));
            JsonConvert.PopulateObject(json, obj);
            return (T)obj;
        }
        catch (JsonException e)
        {
            throw new ArgumentException(e.Message, e);
        }
    }
}
