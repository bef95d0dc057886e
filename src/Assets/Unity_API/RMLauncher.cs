/*
 * Self-updating launcher: AfterStart either finishes a pending update by copying the extracted
 * build from temp into the install folder and relaunching it elevated, or clears leftovers and
 * starts a version check. The check downloads a zip and compares the version text inside it with
 * the saved version. A match shows the games button. A mismatch downloads the new build into temp,
 * marks New_Launcher in the save, starts the new executable and quits. The remaining public
 * methods open configured links.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class RMLauncher : MonoBehaviour
{
    [Header("Extra")]
    public GameObject Target;

    Player _player;
    public GameObject Button_Games;

    [Header("Launcher")]
    public string Download_Launch_Version;
    public Text Launcher_Version;
    string server_version;

    public string Download_new_Launcher;
    public Slider Patcher;

    UnityWebRequest New_Download;

    public Text Kb;

    [Header("Extra Link")]
    public string Web_Site;
    public string News_1;
    public string News_2;
    public string Social_1;
    public string Social_2;
    public string Social_3;
    void Awake()
    {
        Kb.text = "Corrent Version";
        Screen.SetResolution(1920, 1080, false);

        // Unity runs Awake before any Start in the scene, so _player is set before Player.Start
        // calls AfterStart.
        _player = Target.GetComponent<Player>();
    }

    public void AfterStart()
    {
        _player.LoadPlayer();
        Launcher_Version.text = _player.Version_Launcher;

        // A set flag means the previous run downloaded an update; clearing and saving it first
        // keeps the relaunched copy from repeating this branch.
        if (_player.New_Launcher == true)
        {
            _player.New_Launcher = false;
            _player.SavePlayer();

            if (Directory.Exists("C:/Program Files/VelraRix/RMLauncher") == true)
            {
                Directory.Delete("C:/Program Files/VelraRix/RMLauncher", true);
            }
            foreach (string file in Directory.GetFiles("C:/Program Files/VelraRix/temp/VelraRix-Test", "*", SearchOption.AllDirectories))
            {
                // Only the temp subpath is rewritten, so a file at Data/a.dll inside the extracted
                // folder lands at Data/a.dll inside RMLauncher.
                string target = file.Replace("temp/VelraRix-Test", "RMLauncher");
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // File.Copy without overwrite throws on an existing file; deleting the install
                // folder above leaves none.
                File.Copy(file, target);
            }
            
            Process newproc2 = new Process();
            newproc2.StartInfo.UseShellExecute = true;
            // With shell execution, the runas verb asks Windows to start the copied executable
            // elevated.
            newproc2.StartInfo.Verb = "runas";
            newproc2.StartInfo.FileName = "C:/Program Files/VelraRix/RMLauncher/RMLauncher.exe";
            newproc2.Start();

            Application.Quit();
            return;
        }

        // Without a pending update, files from an earlier download are removed so the next
        // extraction does not meet existing files.
        if (Directory.Exists("C:/Program Files/VelraRix/temp") == true)
        {
            File.Delete("C:/Program Files/VelraRix/temp/Launcher.zip");
            if (Directory.Exists("C:/Program Files/VelraRix/temp/VelraRix-Test") == true)
            {
                Directory.Delete("C:/Program Files/VelraRix/temp/VelraRix-Test", true);
            }
        }

        StartCoroutine(DownloadLauncherVersion());
    }

    IEnumerator DownloadLauncherVersion()
    {
        UnityWebRequest down = new UnityWebRequest(Download_Launch_Version, "GET");
        down.downloadHandler = new DownloadHandlerFile(Application.dataPath + "/LauncherVersion.zip");
        yield return down.SendWebRequest();

        if (down.result == UnityWebRequest.Result.Success)
        {
            // The path read next assumes the archive unpacks a top-level folder holding
            // LauncherVersion.txt.
            ZipFile.ExtractToDirectory(Application.dataPath + "/LauncherVersion.zip", Application.dataPath);
            ReadTextFile(Application.dataPath + "/VelraRix-main/LauncherVersion.txt");
        }
    }

    void ReadTextFile(string _path)
    {
        StreamReader s_reader = new StreamReader(_path);

        // Only the last line is kept; an empty file leaves server_version unchanged.
        while (!s_reader.EndOfStream)
        {
            server_version = s_reader.ReadLine();
        }

        s_reader.Close();

        StartCoroutine(DeleteCheckVersion());

        // Any difference, not only a newer server value, starts the download, and the games button
        // stays hidden.
        if (_player.Version_Launcher != server_version)
        {
            StartCoroutine(DownloadNewLauncherVersion());
        }

        if (_player.Version_Launcher == server_version)
        {
            _player.Version_Launcher = server_version;
            Launcher_Version.text = _player.Version_Launcher;
            Button_Games.SetActive(true);
        }
    }


    IEnumerator DeleteCheckVersion()
    {
        yield return new WaitForSeconds(0.1f);
        File.Delete(Application.dataPath + "/VelraRix-main/LauncherVersion.txt");
        File.Delete(Application.dataPath + "/LauncherVersion.zip");
    }

    IEnumerator DownloadNewLauncherVersion()
    {
        if (Directory.Exists("C:/Program Files/VelraRix/temp") == false)
        {
            Directory.CreateDirectory("C:/Program Files/VelraRix/temp");
        }

        UnityWebRequest down = new UnityWebRequest(Download_new_Launcher, "GET");
        // The update zip goes into the temp folder that AfterStart later copies from and clears.
        down.downloadHandler = new DownloadHandlerFile("C:/Program Files/VelraRix/temp/Launcher.zip");
        New_Download = down;
        yield return down.SendWebRequest();

        while (!New_Download.isDone)
        {
            Patcher.value = New_Download.downloadProgress;
            Kb.text = "Download Patch : " + ((int)(New_Download.downloadProgress * 100)).ToString() + " %";
        }

        if (New_Download.result == UnityWebRequest.Result.Success)
        {
            Patcher.value = 0;
            Kb.text = "Patch Extraction : ";
            // Extraction has to produce the subfolder whose executable is started below and which
            // AfterStart copies on the next run.
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/Launcher.zip", "C:/Program Files/VelraRix/temp");
            Kb.text = "Actual Version ";

            // Saving New_Launcher and the server version before quitting lets the started copy's
            // AfterStart finish the install.
            _player.New_Launcher = true;
            _player.Version_Launcher = server_version;
            _player.SavePlayer();

            Process newproc = new Process();
            newproc.StartInfo.UseShellExecute = true;
            newproc.StartInfo.Verb = "runas";
            newproc.StartInfo.FileName = "C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher.exe";
            newproc.Start();

            Application.Quit();
        }
    }

    public void WebSite()
    {
        // These link methods take no arguments, so UI buttons can call them directly.
        Application.OpenURL(Web_Site);
    }

    public void News1()
    {
        Application.OpenURL(News_1);
    }

    public void News2()
    {
        Application.OpenURL(News_2);
    }

    public void Facebook()
    {
        Application.OpenURL(Social_1);
    }

    public void Discord()
    {
        Application.OpenURL(Social_2);
    }

    public void Youtube()
    {
        Application.OpenURL(Social_3);
    }
}
