/*
 * Plays a role's skill cut-in. PlayAnim loads the background, the body and up to three skill-name
 * images. Anim then pops the name images in one after another with DOTween before it activates the
 * Animator and plays the role's skill clip. Setting play from outside replays the clip named by id
 * from its start on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillController : MonoBehaviour {
    public Animator skillAnimator;

    public Image bg;
    public Image body;
    public BeanRole role;

    public Image word1;
    public Image word2;
    public Image word3;
    public Image wordBorder;

    int speed;

    public bool play;

    public string id;

    string[] names = new string[3];
	
	// Update is called once per frame
	void Update () {
        if (play) {
            play = false;
            skillAnimator.Play(id, 0, 0f);
        }
	}

    public void PlayAnim(FightRecord record, int speed = 1) {
        skillAnimator.gameObject.SetActive(false);
        role = record.Role;
        bg.sprite = Utils.LoadSprite(Consts.SKILL_BG(role.Type));
        body.sprite = Utils.LoadSprite(Consts.CARD_ROLE_BODY(role.Id));
        word1.gameObject.SetActive(false);
        word2.gameObject.SetActive(false);
        word3.gameObject.SetActive(false);
        wordBorder.gameObject.SetActive(false);
        try
        {
            // SkillName is split on '-' into at most three parts. Extra parts are dropped and
            // absent ones stay null, so a two-part name leaves names[2] null and word3 unused. Any
            // failure while loading the images is swallowed.
            string[] arrays = role.SkillName.Split('-');
            names = new string[3];
            for (int i = 0; i < arrays.Length; i++)
            {
                if (i < names.Length)
                {
                    names[i] = arrays[i];
                }
            }
            word1.sprite = Utils.LoadSprite(Consts.SKILL_NAME("1", names[0]));
            word2.sprite = Utils.LoadSprite(Consts.SKILL_NAME("2", names[1]));
            if (!string.IsNullOrEmpty(names[2]))
            {
                word3.sprite = Utils.LoadSprite(Consts.SKILL_NAME("3", names[2]));
            }
            wordBorder.sprite = Utils.LoadSprite(Consts.SKILL_NAME("4", "1"));
        }catch
        {

        }
        this.speed = speed;
        StartCoroutine(Anim());

    }

    IEnumerator Anim()
    {
        word1.gameObject.SetActive(true);
        // Each image scales up from zero over 0.4 / speed seconds, and the next one starts when
        // the previous finishes; with speed 2, each step takes 0.2 s.
        word1.transform.DOScale(0, 0.4f / speed).From().OnComplete(() =>
        {
            word2.gameObject.SetActive(true);
            word2.transform.DOScale(0, 0.4f / speed).From().OnComplete(() =>
            {
                if (string.IsNullOrEmpty(names[2]))
                {
                    wordBorder.gameObject.SetActive(true);
                    wordBorder.transform.DOScale(0, 0.4f / speed).From();
                }
                else
                {

                    word3.gameObject.SetActive(true);
                    word3.transform.DOScale(0, 0.4f / speed).From().OnComplete(() =>
                    {
                        wordBorder.gameObject.SetActive(true);
                        wordBorder.transform.DOScale(0, 0.4f / speed).From();
                    });
                }
            });
        });
        // 1.6 / speed covers four 0.4 steps, which is the full chain when a third word exists,
        // before the skill clip starts; the final one-second wait does not scale with speed.
        yield return new WaitForSeconds(1.6f / speed);
        skillAnimator.gameObject.SetActive(true);
        skillAnimator.Play(role.Skill_id, 0, 0f);
        yield return new WaitForSeconds(1f);
    }
}
