/*
 * Shows one stack of Qhs stones. SetData derives a star tier from the id, loads matching sprites,
 * and prints the count and the stone name. A combine button appears only when enough stones are
 * held below the top tier, and it raises OnCombineClick with the id in arg1. instance points at
 * whichever column woke last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BeanComCol : MonoBehaviour
{
    public static BeanComCol instance;

    public Image bg;
    public Image face;
    public Image count_bg;
    public Text count;
    public Text qhs_name;
    public Button combine;

    public event EventHandler<MyArgs> OnCombineClick;

    public static BeanComCol GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SetData(int id, int num)
    {
        int star = 1;

        // For example, id 20 gives 2. Ids from 46 up, and also 0 or below, give 4.
        if (id > 0 && id < 16)//普通品质
        {
            star = 1;
        }
        else if (id >= 16 && id < 31)//精良品质
        {
            star = 2;
        }
        else if (id >= 31 && id < 46)//史诗品质
        {
            star = 3;
        }
        else { //传说品质
            star = 4;
        }
        bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(star));
        face.sprite = Utils.LoadSprite(Consts.CARD_QHS(id));
        count_bg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(star));
        count.text = num + "";
        // The name cycles every five ids: id 7 gives index (7 - 1) % 5 = 1.
        qhs_name.text = Consts.type_qhs[((id - 1) % 5)] + "石";

        // Three or more of a tier 1–3 id shows the button; five of id 50 shows none.
        if (num >= 3 && id < 46)
        {
            combine.gameObject.SetActive(true);
            combine.onClick.RemoveAllListeners();
            combine.onClick.AddListener(delegate()
            {
                if (OnCombineClick != null)
                {
                    MyArgs args = new MyArgs();
                    args.arg1 = id;
                    OnCombineClick(this, args);
                }
            });

        }
        else {
            combine.gameObject.SetActive(false);
            // Listeners are cleared in both branches, so a reused column never keeps an earlier
            // id's handler.
            combine.onClick.RemoveAllListeners();
        }

    }

    public bool isEventEmpty()
    {
        return OnCombineClick == null;
    }

}
