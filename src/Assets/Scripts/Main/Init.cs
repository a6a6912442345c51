/*
 * Runs the startup sequence: loads game data from the databases through the managers, closes the
 * connection, then swaps the welcome screen for the home UI and starts the main music.
 */
using UnityEngine;
public class Init : MonoBehaviour {

	public GameObject welcome;

	public GameObject home_bottom;
	public GameObject home_top;
	public GameObject panel_main;

	public GameObject controller;
	// Use this for initialization
	public void init () {

		Screen.fullScreen = true;
		BeanPlayer.Name = "test_1";

        // QhsManager must load before RoleManager, whose Init changes counts on QhsAll entries.
        QhsManager.Init();
        RoleManager.Init();
        RoleManager.initOrigin();
        SyManager.Init();
        SyManager.initOrigin();        
        BeanPlayer.Init(BeanPlayer.Name);  
        AudioController.Get().Init();
        FightManager.Init();
        ArenaManager.Init();

        DBManager.Get().Disconnect(false);
        initOver();
    }

    private void initOver() {
        welcome.SetActive(false);
        home_bottom.SetActive(true);
        home_top.SetActive(true);
        panel_main.SetActive(true);
        controller.SetActive(true);

        AudioController.Get().PlayMain(true);
    }
}
