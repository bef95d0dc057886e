// The host's part, in Unity's stead: builds the scene, sends Awake and Start, runs frames, clicks the buttons named.
using System.Configuration;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Start
{
    /// <summary>
    /// Resets the static quit flag and coroutine list so each scene starts afresh, makes launcher
    /// and player each other's Target, then copies each appSettings key to the public RMLauncher
    /// field of that name; a key with no such field throws.
    /// </summary>
    public static RMLauncher Scene()
    {
        Application.quitting = false;
        MonoBehaviour.routines.Clear();
        RMLauncher launcher = new GameObject("RMLauncher").AddComponent<RMLauncher>();
        Player player = new GameObject("Player").AddComponent<Player>();
        launcher.Target = player.gameObject;
        player.Target = launcher.gameObject;
        launcher.Button_Games = new GameObject("Button_Games");
        launcher.Launcher_Version = new GameObject("Launcher_Version").AddComponent<Text>();
        launcher.Kb = new GameObject("Kb").AddComponent<Text>();
        launcher.Patcher = new GameObject("Patcher").AddComponent<Slider>();
        foreach (string field in ConfigurationManager.AppSettings)
        {
            typeof(RMLauncher).GetField(field).SetValue(launcher, ConfigurationManager.AppSettings[field]);
        }
        return launcher;
    }

    /// <summary>
    /// Awake goes to the launcher, then Start to the player and then the launcher; frames run every
    /// 10 ms until Quit or until no coroutine waits, and only then is each button's method invoked
    /// in turn.
    /// </summary>
    public static void Run(RMLauncher launcher, params string[] buttons)
    {
        Send(launcher, "Awake");
        Send(launcher.Target.GetComponent<Player>(), "Start");
        Send(launcher, "Start");
        while (!Application.quitting && MonoBehaviour.Frame())
        {
            Thread.Sleep(10);
        }
        foreach (string button in buttons)
        {
            Send(launcher, button);
        }
    }

    static void Send(object target, string message)
    {
        try
        {
            // Finds the parameterless method by name, public or not; a missing one is skipped, and
            // an exception inside it is unwrapped and logged so the run goes on.
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static void Main(string[] buttons)
    {
        Run(Scene(), buttons);
    }
}
