/*
 * Switches the bottom-menu panels. A newly chosen panel slides in from the right when its index is
 * higher than the current one and from the left when it is lower, and then replaces the old panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuBottomController : MonoBehaviour {
    public static MenuBottomController _instance;

    public Ease panelEase;
    public GameObject[] panels;
    private int currentIndex;
    public Transform panelLeft, panelRight;

    public static MenuBottomController GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// 显示不同的板块
    /// </summary>
    public void ShowPanel(int index)
    {
        // currentIndex starts at 0, so panel 0 is taken to be the one showing first, and choosing
        // the showing panel again does nothing.
        if(currentIndex==index){
            return;
        }
        if (index > currentIndex)
        {
            // From() starts the tween at panelRight and moves the panel back to its own position
            // over half a second.
            panels[index].transform.DOMove(panelRight.position, 0.5f).From().SetEase(panelEase);
        }
        else {
            panels[index].transform.DOMove(panelLeft.position, 0.5f).From().SetEase(panelEase);
        }
        panels[index].SetActive(true);
        panels[currentIndex].SetActive(false);
        currentIndex = index;
    }
}
