/*
 * Forwards button indices from the UI to ShowPanel on the bottom menu or card top singletons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class OnClickController : MonoBehaviour
{
    private const string TAG = "OnClickController";

    public void OnMenuClick(int index)
    {
        MenuBottomController.GetInstance().ShowPanel(index);
    }

    public void OnCardTopClick(int index)
    {
        CardTopController.GetInstance().ShowPanel(index);
    }
}
