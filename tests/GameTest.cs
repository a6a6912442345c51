using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test enters the game as the example does: a fresh save folder, the example's scene,
/// one frame, the welcome button, then a simulated second of frames.
/// </summary>
public abstract class GameTest
{
    protected readonly Scene scene;

    protected GameTest()
    {
        // A new temp folder per test, so each starts from a fresh save.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("cardgame").FullName;
        scene = Scene.Build();
        Host.Frame(Program.FRAME);
        scene.welcomeButton.onClick.Invoke();
        Run(1);
    }

    /// <summary>Runs frames for the given simulated time.</summary>
    protected static void Run(float seconds)
    {
        // Whole frames of Program.FRAME: Run(0) runs none, and a time that is not a multiple
        // rounds up a frame.
        for (float t = 0; t < seconds; t += Program.FRAME)
        {
            Host.Frame(Program.FRAME);
        }
    }

    /// <summary>The card menu, then the given card tab.</summary>
    protected void Open(int tab)
    {
        // The card menu has to open before one of its tabs is chosen.
        scene.Get<OnClickController>().OnMenuClick(Scene.MENU_CARD);
        scene.Get<OnClickController>().OnCardTopClick(tab);
        Run(1);
    }

    /// <summary>The first column of the first row, read back from the player's saved database.</summary>
    protected static string Saved(string db, string sql)
    {
        SqliteDataReader reader = DBManager.Get().GetDB(db).ExecuteQuery(sql);
        // Null when the query returns no row. The reader is closed before returning.
        string value = reader.Read() ? reader.GetValue(0).ToString() : null;
        reader.Close();
        return value;
    }

    protected static string Screen()
    {
        return Scene.Dump();
    }
}
