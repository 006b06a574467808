/*
 * Restores saved audio and control settings into the options UI, or writes defaults when none
 * exist yet. Volume sliders feed the "Music" and "SFX" mixer parameters and are stored in
 * PlayerPrefs. The toggles are stored as 0/1 ints under "PreciseTurning" and "MouseDisabled". The
 * public Set/Change methods are also the UI callbacks, and Load methods push stored values back
 * into the widgets.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingSaver : MonoBehaviour
{
  [SerializeField]
  private AudioMixer audioMixer;

  [SerializeField]
  private Slider musicSlider;

  [SerializeField]
  private Slider SFXSlider;

  [SerializeField]
  private Toggle turningToggle;

  [SerializeField]
  private Toggle mouseToggle;

  private void Start()
  {
    if (PlayerPrefs.HasKey("MusicVolume"))
    {
      LoadMusicVolume();
    }
    else
    {
      // No saved value yet: the slider's current value is applied and saved as the first stored
      // value.
      SetMusicVolume();
    }

    if (PlayerPrefs.HasKey("SFXVolume"))
    {
      LoadSFXVolume();
    }
    else
    {
      SetSFXVolume();
    }

    if (PlayerPrefs.HasKey("PreciseTurning"))
    {
      LoadTurningToggle();
    }
    else
    {
      // Defaults the key to off without touching the toggle's current state.
      PlayerPrefs.SetInt("PreciseTurning", 0);
    }

    if (PlayerPrefs.HasKey("MouseDisabled"))
    {
      LoadMouseToggle();
    }
    else
    {
      PlayerPrefs.SetInt("MouseDisabled", 0);
    }
  }

  public void SetMusicVolume()
  {
    float volume = musicSlider.value;

    // Slider values below -50 snap to -80 so the bottom of the range mutes, e.g. -55 becomes -80
    // while -50 stays -50.
    if (volume < -50)
    {
      volume = -80;
    }

    audioMixer.SetFloat("Music", volume);
    PlayerPrefs.SetFloat("MusicVolume", volume);
  }

  public void SetSFXVolume()
  {
    float volume = SFXSlider.value;

    if (volume < -50)
    {
      volume = -80;
    }

    audioMixer.SetFloat("SFX", volume);
    PlayerPrefs.SetFloat("SFXVolume", volume);
  }

  private void LoadMusicVolume()
  {
    // The stored value goes to the slider first because SetMusicVolume reads the slider, not
    // PlayerPrefs.
    musicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
    SetMusicVolume();
  }

  private void LoadSFXVolume()
  {
    SFXSlider.value = PlayerPrefs.GetFloat("SFXVolume");
    SetSFXVolume();
  }

  public void ChangeTurningToggle()
  {
    PlayerPrefs.SetInt("PreciseTurning", turningToggle.isOn ? 1 : 0);
  }

  private void LoadTurningToggle()
  {
    // Any stored value other than 1 reads as off.
    turningToggle.isOn =
      PlayerPrefs.GetInt("PreciseTurning") == 1 ? true : false;
  }

  public void ChangeMouseToggle()
  {
    PlayerPrefs.SetInt("MouseDisabled", mouseToggle.isOn ? 1 : 0);
  }

  private void LoadMouseToggle()
  {
    mouseToggle.isOn =
      PlayerPrefs.GetInt("MouseDisabled") == 1 ? true : false;
  }
}
