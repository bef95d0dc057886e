/*
 * Stores and reads one player snapshot as JSON in a fixed file under Program Files. LoadPlayer
 * returns null when the file is missing or its text cannot be parsed.
 */
using System;
using UnityEngine;
using System.IO;

public class SaveSystem
{
    public static void SavePlayer(Player player)
    {
        string path = "C:/Program Files/VelraRix/rzz/player.rzz";
        // FileMode.Create truncates an existing file, so each save replaces the previous JSON
        // object.
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(player);

        StreamWriter writer = new StreamWriter(stream);
        writer.Write(JsonUtility.ToJson(data));
        writer.Close();
    }

    public static PlayerData LoadPlayer()
    {
        string path = "C:/Program Files/VelraRix/rzz/player.rzz";
        if (File.Exists(path))
        {
            FileStream stream = new FileStream(path, FileMode.Open);
            StreamReader reader = new StreamReader(stream);
            string json = reader.ReadToEnd();
            reader.Close();

            PlayerData data = null;
            try
            {
                data = JsonUtility.FromJson<PlayerData>(json);
            }
            catch (ArgumentException)
            {
                data = null;
            }

            return data;
        }
        else
        {
            return null;
        }
    }
}
