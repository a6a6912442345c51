/*
 * Shows and hides a spinning loading indicator through a static instance set in Awake. The
 * rotation tween is built once, then resumed by Show and paused by Hide instead of being rebuilt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    private static Loading instance = null;
    public Image self;

    public Image loading;
    public Ease rotateEase;
    public RotateMode rotateMode;
    public float duration;

    private Tweener tweener;

    public static Loading Get()
    {
        return instance;
    }

    void Awake()
    {
        Debug.Log("loading awaked");

        instance = this;

        // Turns a full circle the negative way around the z axis; a loop count of -1 repeats it
        // without end, restarting from the start angle each time.
        tweener = loading.transform.DORotate(Vector3.forward * -360, duration, rotateMode)
            .SetLoops(-1, LoopType.Restart).SetEase(rotateEase);

    }

    public void Show()
    {
        self.enabled = true;
        loading.gameObject.SetActive(true);
        if (tweener != null)
        {
            tweener.PlayForward();
        }

    }

    public void Hide()
    {
        self.enabled = false;
        loading.gameObject.SetActive(false);
        if (tweener != null)
        {
            tweener.Pause();
        }
    }
}
