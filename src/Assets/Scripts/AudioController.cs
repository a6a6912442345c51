/*
 * Plays looping background music on bgmPlayer and one-shot effects on soundPlayer, each gated by
 * its own flag. Instance is set in Awake, so Get returns null until this component has woken. Init
 * should run after BeanPlayer's Bgm and Sound strings are loaded. EnableBgm and EnableSound change
 * a flag, copy it back to BeanPlayer as "1" or "0", write it to the player's database row and then
 * disconnect.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public static AudioController Instance;

    public AudioSource bgmPlayer;
    public AudioSource soundPlayer;

    public AudioClip welcome;
    public AudioClip mainBg;
    public AudioClip fightBg;
    public AudioClip fightWin;
    public AudioClip fightLose;
    public AudioClip getCard;
    public AudioClip levelUp;

    public bool bgmEnable;
    public bool soundEnable;

    void Awake(){
        Instance = this;
    }

    public static AudioController Get(){
        return Instance;
    }

    public void Init(){
        // Null, empty or any string other than exactly "1" leaves the flag false.
        bgmEnable = !string.IsNullOrEmpty(BeanPlayer.Bgm) && BeanPlayer.Bgm.Equals("1") ? true : false;
        soundEnable = !string.IsNullOrEmpty(BeanPlayer.Sound) && BeanPlayer.Sound.Equals("1") ? true : false;        
    }

    //play welcome bgm
    public void PlayWelcome(bool play){
        // If music is disabled or play is false, the player is stopped, so passing false serves as
        // a stop call.
        if(bgmEnable && play){
            bgmPlayer.loop = true;
            bgmPlayer.clip = welcome;
            bgmPlayer.Play();
        }else{
            bgmPlayer.Stop();
        }
    }

    //play main board bgm
    public void PlayMain(bool play){
        if(bgmEnable && play){
            bgmPlayer.loop = true;
            bgmPlayer.clip = mainBg;
            bgmPlayer.Play();
        }else{
            bgmPlayer.Stop();
        }
    }

    //play fight board bgm
    public void PlayFight(bool play = true){
        if(bgmEnable && play){
            bgmPlayer.loop = true;
            bgmPlayer.clip = fightBg;
            bgmPlayer.Play();
        }else{
            bgmPlayer.Stop();
        }
    }

    //play win lose effect
    public void PlayWin(bool win){
        // PlayOneShot lets effects overlap without replacing soundPlayer's clip.
        if(soundEnable){
            if(win){
                soundPlayer.PlayOneShot(fightWin);
            }else{
                soundPlayer.PlayOneShot(fightLose);
            }
        }
    }

    public void PlayGetCard(){
        if(soundEnable){
            soundPlayer.PlayOneShot(getCard);
        }
    }

    public void PlayLevelUp(){
        if(soundEnable){
            soundPlayer.PlayOneShot(levelUp);
        }
    }
    //enable bgm
    public void EnableBgm(bool enable){
        bgmEnable = enable;
        // Turning music on always starts the main theme, whatever scene music was playing before.
        if(enable){
            bgmPlayer.clip = mainBg;
            bgmPlayer.Play();
        }else{
            bgmPlayer.Stop();
        }
        BeanPlayer.Bgm = enable ? "1" : "0";
        // The saved value keeps the stored setting in step with the flag, so Init restores it next
        // time.
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("bgm=" + BeanPlayer.Bgm, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
    }

    public void EnableSound(bool enable){
        soundEnable = enable;
        BeanPlayer.Sound = enable ? "1" : "0";
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sound=" + BeanPlayer.Sound, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
    }

    /// <summary>
    /// Only soundPlayer is affected, and only while sound is enabled; background music keeps
    /// playing. Resuming calls Play rather than UnPause.
    /// </summary>
    public void AudioPause(bool pause){
        if(soundPlayer != null && soundEnable){
            if(pause){
                soundPlayer.Pause();
            }else{
                soundPlayer.Play();
            }
        }
    }
}
