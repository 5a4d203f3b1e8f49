/*
 * Scene singleton that plays card sounds as one-shots through a single AudioSource. Each public
 * method passes its own clip to onPlay, which skips playback when the source or that clip is
 * unassigned.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    #region Variables
    public AudioSource source;
    public AudioClip cardDraw;
    public AudioClip cardSet;
    public AudioClip cardDestroy;
    public AudioClip cardDamage;
    #endregion

    #region Sonidos
    public void CardDraw()
    {
        this.onPlay(this.cardDraw);
    }

    public void CardSet()
    {
        this.onPlay(this.cardSet);
    }

    public void CardDestroy()
    {
        this.onPlay(this.cardDestroy);
    }

    public void CardDamage()
    {
        this.onPlay(this.cardDamage);
    }

    void onPlay(AudioClip clip)
    {
        if (this.source == null || clip == null) return;
        this.source.PlayOneShot(clip);
    }
    #endregion
}
