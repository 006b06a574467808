/*
 * Keeps one persistent music player with an intro source, a looping source and an SFX source.
 * Other scripts drive it through the static SwitchToMusic and PlaySFX. These calls forward to the
 * surviving instance and do nothing when there is none.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
  private static MusicManager instance;

  [Header("---------- Audio Sources ----------")]
  public AudioSource introSource;

  public AudioSource loopSource;
  public AudioSource SFXSource;

  [Header("---------- Clips ----------")]
  public AudioClip intro;

  public AudioClip lobby;
  public AudioClip game;
  private bool playingGameMusic;

  private void Awake()
  {
    // A second copy destroys itself before registering, so the first instance's playback continues
    // across scenes.
    if (instance != null && instance != this)
    {
      Destroy(gameObject);
      return;
    }
    instance = this;
    DontDestroyOnLoad(gameObject);
  }

  private void Start()
  {
    SwitchToLobbyMusic();
  }

  private void StopMusic()
  {
    introSource.Stop();
    loopSource.Stop();
  }

  private void SwitchToGameMusic()
  {
    // Guard so repeated "Game" requests, such as RoomManager's per-frame call, don't restart the
    // track.
    if (playingGameMusic)
    {
      return;
    }
    playingGameMusic = true;

    StopMusic();

    loopSource.clip = game;
    loopSource.loop = true;
    loopSource.Play();
  }

  private void SwitchToLobbyMusic()
  {
    playingGameMusic = false;

    StopMusic();

    introSource.clip = intro;
    introSource.loop = false;
    introSource.Play();

    loopSource.clip = lobby;
    loopSource.loop = true;

    // Schedules the lobby loop on the DSP clock to start exactly when the intro ends, e.g. an
    // intro 4.2 s long starts the loop at now + 4.2.
    double scheduledStartTime =
      AudioSettings.dspTime + intro.length;

    loopSource.PlayScheduled(scheduledStartTime);
  }

  private void PlaySound(AudioClip audio)
  {
    SFXSource.PlayOneShot(audio);
  }

  public static void SwitchToMusic(string musicType)
  {
    if (instance != null)
    {
      // Any other string is ignored.
      if (musicType == "Game")
      {
        instance.SwitchToGameMusic();
      }
      else if (musicType == "Lobby")
      {
        instance.SwitchToLobbyMusic();
      }
      else if (musicType == "Stop")
      {
        instance.StopMusic();
      }
    }
  }

  public static void PlaySFX(AudioClip audio)
  {
    if (instance != null)
    {
      instance.PlaySound(audio);
    }
  }
}
