/*
 * Turns a BeanArena into one arena entry on screen and reports clicks on its two buttons through a
 * single event. SetData picks a quality tier from the arena Id and uses it to load the background
 * and drop sprites. It then sets the boss face, name and state icon, and binds both buttons to
 * OnClick with the entry's position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArenaItem : MonoBehaviour {

    public Image bg;
    public Image face;
    public Image state;
    public Text arena;
    public Image drop_1;
    public Image drop_2_bg;
    public Image drop_2_face;
    public Button btn;
    public Button sweep;

    public event EventHandler<MyArgs> onItemClick;

    public void SetData(BeanArena ba, int position){
        int quality;
        // The tier comes only from Id ranges. For example, Id 130 falls in 121–157 and gives 3;
        // any Id outside 96–174, including 0, gives 1.
        if(ba.Id >= 96 && ba.Id <= 120){
            quality = 4;
        }else if(ba.Id >= 121 && ba.Id <= 157){
            quality = 3;
        }else if(ba.Id >= 158 && ba.Id <= 174){
            quality = 2;
        }else{
            quality = 1;
        }
        bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(quality));
        drop_1.sprite = Utils.LoadSprite("homeImage/ico_money_p" + quality);
        drop_2_bg.sprite = Utils.LoadSprite(Consts.CARD2_BG(quality));

        face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(ba.BossId));
        drop_2_face.sprite = Utils.LoadSprite(Consts.CARD_SY_FACE(ba.Id));
        arena.text = ba.Name;

        // Sweep is shown only when Status is non-zero.
        if(ba.Status == 0){
            state.sprite = Utils.LoadSprite("fightImage/ico_xkq");
            sweep.gameObject.SetActive(false);
        }else{
            state.sprite = Utils.LoadSprite("fightImage/ico_ytg");
            sweep.gameObject.SetActive(true);
        }

        // Clearing first keeps a reused item from stacking handlers when SetData runs again. Each
        // lambda captures this call's position.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => {
            OnClick(position, 0);
        });

        sweep.onClick.RemoveAllListeners();
        sweep.onClick.AddListener(() => {
            OnClick(position, 1);
        });
    }

    /// <summary>
    /// arg2 is 0 for the main button and 1 for sweep. With no subscriber the click is dropped.
    /// </summary>
    private void OnClick(int id, int type){
        if(onItemClick != null){
            MyArgs args = new MyArgs();
            args.arg1 = id;
            args.arg2 = type;
            onItemClick(this, args);
        }
    }

    public bool isEventEmpty(){
        return onItemClick == null;
    }
}
