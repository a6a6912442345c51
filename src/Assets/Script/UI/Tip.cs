/*
 * Shows a prompt with a title, a message and two buttons through a static instance set in Awake.
 * Each Show call rewires both buttons, using the caller's callbacks when given and plain hiding
 * otherwise. Hide, Close and both default handlers only disable the mask and the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Tip : MonoBehaviour
{
    private static Tip instance = null;
    public Image mask;
    public Text title;
    public Text content;
    public Button btnSure;
    public Button btnCancel;

    public GameObject tip;

    public static Tip Get()
    {
        return instance;
    }
     
    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// An explicit null title or content also falls back to the defaults. A custom callback
    /// replaces hiding, so it must call Hide or Close itself to dismiss the prompt.
    /// </summary>
    public void Show(string t = "提示", string c = "", UnityAction cancel = null, UnityAction sure = null)
    {
        mask.enabled = true;
        tip.SetActive(true);

        title.text = t == null ? "提示" : t;
        content.text = c == null ? string.Empty : c;

        // Drops the listeners from the previous Show so handlers don't pile up across calls.
        btnSure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();

        if (sure != null)
        {
            btnSure.onClick.AddListener(sure);
        }
        else
        {
            btnSure.onClick.AddListener(Sure);
        }

        if (cancel != null)
        {
            btnCancel.onClick.AddListener(cancel);
        }
        else
        {
            btnCancel.onClick.AddListener(Cancel);
        }
    }

    public void Hide()
    {
        mask.enabled = false;
        tip.SetActive(false);
    }

    void Sure()
    {
        Hide();
    }

    void Cancel()
    {
        Hide();
    }

    public void Close()
    {
        Hide();
    }
}
