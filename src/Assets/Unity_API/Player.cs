/*
 * Keeps the launcher's saved version string and update flag on a scene object. On Start it writes
 * a first save if none exists, then calls the launcher's AfterStart, which reads these values back
 * through SaveSystem.
 */
using UnityEngine;
using System.IO;

public class Player : MonoBehaviour
{
    RMLauncher _launcher;
    public GameObject Target;

    public string Version_Launcher;
    public bool New_Launcher;

    void Start()
    {
        _launcher = Target.GetComponent<RMLauncher>();

        if (File.Exists("C:/Program Files/VelraRix/rzz/player.rzz") == false)
        {
            Directory.CreateDirectory("C:/Program Files/VelraRix/rzz");
            SavePlayer();
        }

        _launcher.AfterStart();
    }

    public void SavePlayer()
    {
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        PlayerData data = SaveSystem.LoadPlayer();

        // A missing or unparsable save leaves the current field values unchanged.
        if (data == null)
        {
            return;
        }

        Version_Launcher = data.Version_Launcher;
        New_Launcher = data.New_Launcher;
    }
}
