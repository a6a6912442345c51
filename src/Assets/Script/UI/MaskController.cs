/*
 * Keeps a static handle to the last instance to wake and exposes four bool properties that show or
 * hide menu mask images by toggling each Image's enabled flag. Other screens use Menu3 and Menu4
 * to cover the menu while a detail or upgrade panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskController : MonoBehaviour {
    private static MaskController instance;
    public static MaskController Get()
    {
        return instance;
    }

    void Awake()
    {
        // Each Awake overwrites the static field, so with several instances Get returns the last
        // one to wake.
        instance = this;
    }

    public Image menu2Mask;
    public Image menu3Mask;
    public Image menu4Mask;
    public Image menu5Mask;

    public bool Menu2
    {
        get
        {
            return menu2Mask.enabled;
        }

        set
        {
            menu2Mask.enabled = value;
        }
    }

    public bool Menu3
    {
        get
        {
            return menu3Mask.enabled;
        }

        set
        {
            menu3Mask.enabled = value;
        }
    }

    public bool Menu4
    {
        get
        {
            return menu4Mask.enabled;
        }

        set
        {
            menu4Mask.enabled = value;
        }
    }
   
	public bool Menu5
    {
        get
        {
            return menu5Mask.enabled;
        }

        set
        {
            menu5Mask.enabled = value;
        }
    }
}
