/*
 * Switches between tab panels, sliding the newly chosen one in from the right when its index is
 * higher than the current one and from the left otherwise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardTopController : MonoBehaviour
{
    public static CardTopController _instance;
    /// <summary>
    /// Starts at 0, so panel 0 is treated as the one shown first.
    /// </summary>
    private int currentIndex;
    public Ease panelEase;
    public GameObject[] panels;
    public Transform panelLeft, panelRight;
    public static CardTopController GetInstance()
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

    public void ShowPanel(int index)
    {
        if (currentIndex == index)
        {
            return;
        }

        panels[index].SetActive(true);
        if (index > currentIndex)
        {
            // From() moves the panel from the side position to where it already sits over 0.5
            // seconds; the old panel is hidden at once.
            panels[index].transform.DOMove(panelRight.position, 0.5f).From().SetEase(panelEase);
        }
        else
        {
            panels[index].transform.DOMove(panelLeft.position, 0.5f).From().SetEase(panelEase);
        }
        panels[currentIndex].SetActive(false);
        currentIndex = index;
    }
}
