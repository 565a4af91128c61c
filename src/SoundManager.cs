/*
 * Acts as a singleton audio front end. Awake registers the instance, and Init reads the saved
 * sound and music flags from PlayerPrefs, treating a missing key as on. The named Play methods all
 * go through PlayEffectAudio, which does nothing while effects are muted. Coin and roll sounds
 * rotate through arrays of sources so that quick repeats can overlap. GetInstance returns null
 * until Awake has run, and the mute flags follow the saved prefs only after Init is called.
 */
using UnityEngine;

/// <summary>
/// 音效管理器
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// 背景音音效组件
    /// </summary>
    public AudioSource bgm_audio;
    /// <summary>
    /// 游戏开始音效
    /// </summary>
    public AudioSource start_audio;
    /// <summary>
    /// 吃球音效
    /// </summary>
    public AudioSource eat_audio;
    /// <summary>
    /// 破碎音效
    /// </summary>
    public AudioSource broken_audio;
    /// <summary>
    /// 获得狂暴道具音效
    /// </summary>
    public AudioSource getFury_audio;
    /// <summary>
    /// 火焰点燃过渡音效
    /// </summary>
    public AudioSource furyStart_audio;
    /// <summary>
    /// 火球发射音效
    /// </summary>
    public AudioSource fireBall_audio;
    /// <summary>
    /// 迷宫碰撞音效
    /// </summary>
    public AudioSource[] hit_audio;
    /// <summary>
    /// 死亡音效
    /// </summary>
    public AudioSource death_audio;
    /// <summary>
    /// 获得金币音效
    /// </summary>
    public AudioSource[] coin_audio;
    /// <summary>
    /// Played for CHALLENGE_COMPLETE.
    /// </summary>
    public AudioSource challenge_audio;
    public AudioSource get_skin_audio;
    /// <summary>
    /// Sources used in turn for ROLL, indexed by rollIndex.
    /// </summary>
    public AudioSource[] roll_audio;
    /// <summary>
    /// 是否关闭背景音效
    /// </summary>
    public bool isBgmMute;
    /// <summary>
    /// 是否关闭游戏音效
    /// </summary>
    public bool isEffectMute;
    /// <summary>
    /// 当前提示音效组件index
    /// </summary>
    int coinIndex;
    /// <summary>
    /// Index of the next roll source, wrapped the same way as coinIndex.
    /// </summary>
    int rollIndex;
    static SoundManager instance = null;
    /// <summary>
    /// A second instance logs an error but still replaces the first as the one GetInstance returns.
    /// </summary>
    void Awake()
    {
        if (instance)
            Debug.LogError("Constructor twice!!!");
        instance = this;
    }

    public void Init()
    {
        int sound = PlayerPrefs.GetInt("SoundOn", 1);
        int music = PlayerPrefs.GetInt("MusicOn", 1);
        // Any stored value other than 1 counts as muted.
        isEffectMute = sound == 1 ? false : true;
        isBgmMute = music == 1 ? false : true;
    }

    /// <summary>
    /// 获取单例
    /// </summary>
    /// <returns></returns>
    public static SoundManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// 设置开音效
    /// </summary>
    public void SetEffectOn(bool isOn)
    {
        isEffectMute = !isOn;
    }

    /// <summary>
    /// Applies the change at once, stopping or starting the background music.
    /// </summary>
    public void SetBgmOn(bool isOn)
    {
        isBgmMute = !isOn;
        if (isBgmMute)
        {
            StopBgmAudio();
        }
        else
        {
            PlayBgmAudio();
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="type">音效类型</param>
    /// <param name="hitTime">迷宫碰撞第几次</param>
    public void PlayEffectAudio(EFFECTTYPE type, int hitTime)
    {
        // Returning before the switch also keeps coinIndex and rollIndex from advancing while
        // effects are muted.
        if (isEffectMute)
        {
            return;
        }
        switch (type)
        {
            case EFFECTTYPE.HIT:
                // hitTime is used directly as the array index, so it must be between 0 and
                // hit_audio.Length minus 1.
                hit_audio[hitTime].Play();
                break;
            case EFFECTTYPE.BROKEN:
                broken_audio.Play();
                break;
            case EFFECTTYPE.DEATH:
                death_audio.Play();
                break;
            case EFFECTTYPE.EAT:
                eat_audio.Play();
                break;
            case EFFECTTYPE.GETFURY:
                getFury_audio.Play();
                break;
            case EFFECTTYPE.STARTFURY:
                furyStart_audio.Play();
                // STARTFURY plays two sources at the same time.
                fireBall_audio.Play();
                break;
            case EFFECTTYPE.GAMESTART:
                start_audio.Play();
                break;
            case EFFECTTYPE.COIN:
                coin_audio[coinIndex].Play();
                // With three coin sources the indices run 0, 1, 2, 0, so a new coin sound does not
                // cut off the one still playing.
                coinIndex = (coinIndex + 1) % coin_audio.Length;
                break;
            case EFFECTTYPE.CHALLENGE_COMPLETE:
                challenge_audio.Play();
                break;
            case EFFECTTYPE.GET_SKIN:
                get_skin_audio.Play();
                break;
            case EFFECTTYPE.ROLL:
                roll_audio[rollIndex].Play();
                rollIndex = (rollIndex + 1) % roll_audio.Length;
                break;
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBgmAudio()
    {
        if (!isBgmMute)
            bgm_audio.Play();
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBgmAudio()
    {
        // Ignores isBgmMute, so it can stop music regardless of the setting.
        if (bgm_audio.isPlaying)
            bgm_audio.Stop();
    }

    /// <summary>
    /// These wrappers pass 0 as hitTime, which only the HIT case reads.
    /// </summary>
    public void PlayCoinAudio()
    {
        PlayEffectAudio(EFFECTTYPE.COIN, 0);
    }

    public void PlayStartAudio()
    {
        PlayEffectAudio(EFFECTTYPE.GAMESTART, 0);
    }

    public void PlayEatAudio()
    {
        PlayEffectAudio(EFFECTTYPE.EAT, 0);
    }

    public void PlayhitAudio(int hitTime)
    {
        PlayEffectAudio(EFFECTTYPE.HIT, hitTime);
    }

    public void PlayBrokenAudio()
    {
        PlayEffectAudio(EFFECTTYPE.BROKEN, 0);
    }

    public void PlayFuryStartAudio()
    {
        PlayEffectAudio(EFFECTTYPE.STARTFURY, 0);
    }

    public void PlayGetFuryAudio()
    {
        PlayEffectAudio(EFFECTTYPE.GETFURY, 0);
    }

    public void PlayDeathAudio()
    {
        PlayEffectAudio(EFFECTTYPE.DEATH, 0);
    }

    public void PlayGetSkin()
    {
        PlayEffectAudio(EFFECTTYPE.GET_SKIN, 0);
    }

    public void PlayRoll()
    {
        PlayEffectAudio(EFFECTTYPE.ROLL, 0);
    }

    public void PlayChallengeSuccess()
    {
        PlayEffectAudio(EFFECTTYPE.CHALLENGE_COMPLETE, 0);

    }

}
