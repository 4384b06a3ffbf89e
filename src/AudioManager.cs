/*
 * Plays game sounds through AudioSources assigned in the Inspector. One-off effects share
 * audioPlayer and music runs on bgmPlayer, while each collision kind has its own source, so those
 * sounds can overlap instead of cutting each other off. Clips are chosen either by a dedicated
 * method or by field name through reflection. Mute and UnMute switch every source at once.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioListener listener;
    public AudioSource audioPlayer;
    public AudioSource treeCollideSource;
    public AudioSource wallCollideSource;
    public AudioSource tuoluoCollideSource;
    public AudioSource DiamondCollideSource;
    public AudioSource HouseBrokenSource;
    public AudioSource bgmPlayer;

    public AudioClip indexBgm;
    public AudioClip battleBgm;

    public AudioClip oneKill;
    public AudioClip doubleKill;
    public AudioClip tripleKill;
    public AudioClip dominating;
    public AudioClip godLike;
    public AudioClip levelUp;
    public AudioClip getGold;
    public AudioClip getItem;
    public AudioClip buttonSound;
    public AudioClip openGameType;
    public AudioClip backSound;
    public AudioClip getStar;

    public AudioClip collideWall;
    public AudioClip collideTree;
    public AudioClip collideTouluo;
    public AudioClip houseBroken;






    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Mute()
    {
        treeCollideSource.mute = true;
        wallCollideSource.mute = true;
        tuoluoCollideSource.mute = true;
        DiamondCollideSource.mute = true;
        HouseBrokenSource.mute = true;

        audioPlayer.mute = true;
        bgmPlayer.mute = true;
    }

    public void UnMute()
    {
        treeCollideSource.mute = false;
        wallCollideSource.mute = false;
        tuoluoCollideSource.mute = false;
        DiamondCollideSource.mute = false;
        HouseBrokenSource.mute = false;

        audioPlayer.mute = false;
        bgmPlayer.mute = false;
        // Unmuting also restarts the current music clip from its beginning.
        bgmPlayer.Play();
    }

    public void PlayAudio(string fieldName) {
        // GetField with only a name finds public fields, so fieldName must match a public
        // AudioClip field exactly, such as "getGold". An unknown name makes info null, and a
        // non-clip field such as "bgmPlayer" fails the cast on the next line.
        System.Reflection.FieldInfo info = typeof(AudioManager).GetField(fieldName);
        this.audioPlayer.clip = (AudioClip)info.GetValue(this);
        this.audioPlayer.Play();
    }

    public void PlayBgm(string fieldName)
    {
        // Uses the same name lookup as PlayAudio, for example "battleBgm". The new clip replaces
        // whatever music was playing.
        System.Reflection.FieldInfo info = typeof(AudioManager).GetField(fieldName);
        this.bgmPlayer.clip = (AudioClip)info.GetValue(this);
        this.bgmPlayer.Play();
    }

    public void PlayCollideTuoluo()
    {
        
        this.tuoluoCollideSource.clip = this.collideTouluo;
        this.tuoluoCollideSource.Play();

    }

    public void PlayCollideWall()
    {
       this.wallCollideSource.clip = this.collideWall;
        this.wallCollideSource.Play();
    }

    public void PlayCollideTree()
    {
        this.treeCollideSource.clip = this.collideTree;
        this.treeCollideSource.Play();
    }

    public void EatDiamond()
    {
        // A diamond pickup plays the getStar clip.
        this.DiamondCollideSource.clip = this.getStar;
        this.DiamondCollideSource.Play();
    }

    public void PlayHouseBroken()
    {
        this.HouseBrokenSource.clip = this.houseBroken;
        this.HouseBrokenSource.Play();
    }

    public void PlayEndGameBgm()
    {
        // The clip is loaded from a Resources path each time instead of from an Inspector field.
        // Load returns null if no clip exists at that path.
        this.bgmPlayer.clip = Resources.Load<AudioClip>($"audios/endgame");
        this.bgmPlayer.Play();
    }

    public void PlayLevelUp()
    {
        // Shares audioPlayer with PlayAudio, so this sound cuts off any effect already playing
        // there.
        this.audioPlayer.clip = this.levelUp;
        this.audioPlayer.Play();
    }


}
