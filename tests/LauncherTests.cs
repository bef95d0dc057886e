/*
 * Tests that run the launcher scene end to end, each against a fresh setup from the constructor.
 * The constructor wipes the install under /Program Files/VelraRix and the data folder, and serves
 * a LauncherVersion.zip from a temp folder by file URI. It then builds the scene and sends the
 * console into screen. Each test changes files or fields, calls Start.Run, and asserts on the
 * lines the stubs print, on files left behind, or on Application.quitting. The expected strings
 * use "\n", the console's newline on the Unix systems that ln needs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;
using Xunit;

// Runs the scene as Start builds it, where C: links to /. One class: xunit runs its tests one at a time.
public class LauncherTests
{
    const string PlayerFile = "C:/Program Files/VelraRix/rzz/player.rzz";
    /// <summary>
    /// The player file that the saved-version test writes and that the update test expects after
    /// the reinstall.
    /// </summary>
    const string Current = "{\"Version_Launcher\":\"2.0\",\"New_Launcher\":false}";
    /// <summary>
    /// Plays the download server: zips built here are reached through file URIs.
    /// </summary>
    readonly string served = Path.GetTempPath() + "RMLauncherTests/";
    readonly StringWriter screen = new StringWriter();
    readonly RMLauncher launcher;

    public LauncherTests()
    {
        Directory.CreateDirectory(served + "VelraRix-main");
        Environment.CurrentDirectory = served;
        // -f replaces an existing C: and -n keeps ln from creating the link inside the old one's
        // target on later runs.
        Process.Start("ln", "-sfn / C:").WaitForExit();
        if (Directory.Exists("C:/Program Files/VelraRix"))
        {
            Directory.Delete("C:/Program Files/VelraRix", true);
        }
        // The dataPath getter creates the folder first, so this delete has something to remove
        // even on the first run.
        Directory.Delete(Application.dataPath, true);
        Directory.CreateDirectory("C:/Program Files/VelraRix/rzz");
        File.WriteAllText(served + "VelraRix-main/LauncherVersion.txt", "VelraRix\n2.0");
        Zip("VelraRix-main", "LauncherVersion.zip");
        launcher = Start.Scene();
        launcher.Download_Launch_Version = new Uri(served + "LauncherVersion.zip").AbsoluteUri;
        Console.SetOut(screen);
    }

    void Zip(string folder, string name)
    {
        // CreateFromDirectory throws when the zip already exists, so the old one goes first; true
        // keeps the folder name inside the archive.
        File.Delete(served + name);
        ZipFile.CreateFromDirectory(served + folder, served + name, CompressionLevel.Fastest, true);
    }

    [Fact]
    public void FirstStartSavesThePlayerFileAndAFailedCheckHidesGames()
    {
        // Without the rzz folder there is no player file, as on a first start.
        Directory.Delete("C:/Program Files/VelraRix/rzz");
        // The URI now names no file, so the version download fails.
        launcher.Download_Launch_Version += ".missing";
        Start.Run(launcher);
        Assert.Equal("{\"Version_Launcher\":null,\"New_Launcher\":false}", File.ReadAllText(PlayerFile));
        Assert.DoesNotContain("Button_Games", screen.ToString());
        Assert.False(Application.quitting);
    }

    [Fact]
    public void SavedCurrentVersionIsShownWithGamesAndTempIsCleared()
    {
        File.WriteAllText(PlayerFile, Current);
        Directory.CreateDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test");
        File.WriteAllText("C:/Program Files/VelraRix/temp/Launcher.zip", "");
        Start.Run(launcher);
        // A version of 2.0 matches the served LauncherVersion.txt, so the games button is shown
        // right after the version text.
        Assert.Contains("Launcher_Version: 2.0\nButton_Games active: True", screen.ToString());
        Assert.Empty(Directory.GetFileSystemEntries("C:/Program Files/VelraRix/temp"));
    }

    [Fact]
    public void CorruptPlayerFileLeavesThePlayersFields()
    {
        File.WriteAllText(PlayerFile, "{corrupt");
        // The corrupt file makes FromJson throw, so this preset version must survive for the games
        // button to appear.
        launcher.Target.GetComponent<Player>().Version_Launcher = "2.0";
        Start.Run(launcher);
        Assert.Contains("Button_Games active: True", screen.ToString());
    }

    [Fact]
    public void UpdateRestartsIntoTheNewLauncherWhichInstallsAndStartsItself()
    {
        // The update zip holds a copy of this launcher and its JSON library, with a config whose
        // appSettings point the copy at the same version zip, since Scene copies appSettings to
        // fields.
        Directory.CreateDirectory(served + "VelraRix-Test");
        foreach (string file in new[] { "RMLauncher.exe", "Newtonsoft.Json.dll" })
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), served + "VelraRix-Test/" + file, true);
        }
        File.WriteAllText(served + "VelraRix-Test/RMLauncher.exe.config", "<configuration><appSettings><add key=\"Download_Launch_Version\" value=\""
            + launcher.Download_Launch_Version + "\" /></appSettings></configuration>");
        Zip("VelraRix-Test", "Launcher.zip");
        launcher.Download_new_Launcher = new Uri(served + "Launcher.zip").AbsoluteUri;
        Start.Run(launcher);
        // The running launcher quits to hand over to the installed copy.
        Assert.True(Application.quitting);

        // The installed copy has checked its version once its LauncherVersion.zip is gone again.
        string data = "C:/Program Files/VelraRix/RMLauncher/RMLauncher_Data/";
        // Polls up to 300 × 100 ms, that is 30 seconds, for the copy to unpack VelraRix-main and
        // delete its zip.
        for (int wait = 0; wait < 300 && !(Directory.Exists(data + "VelraRix-main") && !File.Exists(data + "LauncherVersion.zip")); wait++)
        {
            Thread.Sleep(100);
        }
        Assert.True(Directory.Exists(data + "VelraRix-main"));
        // The installed copy cleared the update's temp folder and saved the player file as
        // Current.
        Assert.False(Directory.Exists("C:/Program Files/VelraRix/temp/VelraRix-Test"));
        Assert.Equal(Current, File.ReadAllText(PlayerFile));
    }

    [Fact]
    public void LinkButtonsOpenTheirOwnURLs()
    {
        // Each link field holds its own name, so the output shows which field each button read.
        string[] fields = { "Web_Site", "News_1", "News_2", "Social_1", "Social_2", "Social_3" };
        foreach (string field in fields)
        {
            typeof(RMLauncher).GetField(field).SetValue(launcher, field);
        }
        Start.Run(launcher, "WebSite", "News1", "News2", "Facebook", "Discord", "Youtube");
        // Six OpenURL lines in button order: WebSite gives Web_Site, News1 News_1, on to Youtube
        // giving Social_3.
        Assert.EndsWith("OpenURL " + string.Join("\nOpenURL ", fields) + "\n", screen.ToString());
    }
}
