/*
 * Runs the game without a player: it points persistent data at a save folder under the data path
 * and wraps standard error in a counting writer. It then builds the scene and steps Host.Frame
 * once before and thirty times after the welcome button's click. Finally it prints the scene,
 * closes the database and picks the exit code from the wrapper's count.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 宿主：设置存档目录，搭建场景，像欢迎页的按钮那样调用 Init.init()，
/// 运行一秒钟的帧，然后打印屏幕上的内容。游戏记下了异常时返回 1。
/// </summary>
public class Program
{
    public const float FRAME = 1f / 30;

    public static int Main(string[] args)
    {
        // 玩家的存档：在输出目录之内，多次运行之间保留
        string save = Path.Combine(Application.dataPath, "save");
        Directory.CreateDirectory(save);
        // Set before Scene.Build and the click, so any code that reads persistentDataPath from
        // then on finds the save folder.
        Application.persistentDataPath = save;
        ErrorWatch watch = new ErrorWatch(Console.Error);
        Console.SetError(watch);

        Scene scene = Scene.Build();
        Host.Frame(FRAME);
        scene.welcomeButton.onClick.Invoke();
        // Thirty frames of FRAME after the click, so about one second of game time passes before
        // the dump.
        for (int i = 0; i < 30; i++)
        {
            Host.Frame(FRAME);
        }
        Console.Write(Scene.Dump());
        DBManager.Get().Disconnect(true);

        if (watch.exceptions > 0)
        {
            Console.Error.WriteLine(watch.exceptions + " exception(s) logged");
            return 1;
        }
        return 0;
    }

    /// <summary>转写标准错误，数一数 Debug.LogException 记下的异常</summary>
    private class ErrorWatch : TextWriter
    {
        private readonly TextWriter inner;
        public int exceptions;

        public ErrorWatch(TextWriter inner)
        {
            this.inner = inner;
        }

        public override Encoding Encoding => inner.Encoding;

        public override void Write(char value)
        {
            inner.Write(value);
        }

        public override void WriteLine(string value)
        {
            // Only whole lines passed to WriteLine(string) are counted; Write(string) reaches
            // inner through Write(char) one character at a time and is never counted.
            if (value != null && value.StartsWith("Exception")) exceptions++;
            inner.WriteLine(value);
        }
    }
}
