/*
 * On Escape, hides loading, freezes time with timeScale 0 and asks for confirmation. Cancel
 * restores timeScale and closes the tip, and confirm disconnects the database and quits. Quitting
 * also disconnects, and destruction releases DBManager.
 */
using UnityEngine;
using UnityEngine.Events;

public class QuitController : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Loading.Get().Hide();
            Time.timeScale = 0;
            Tip.Get().Show(null, "确定退出游戏吗？", () => {
                Time.timeScale = 1;
                Tip.Get().Close();
            }, () =>
            {
                DBManager.Get().Disconnect(true);
                Application.Quit();
            });
        }
    }

    private void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        DBManager.Get().Disconnect(true);
    }

    private void OnDestroy()
    {
		Debug.Log("OnDestroy");
        DBManager.Get().Release();
    }
}
