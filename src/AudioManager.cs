/*
 * Plays one-shot sound effects through two AudioSources added to one object that survives scene
 * loads, one at a fixed pitch and one whose pitch is randomized per play. The first instance
 * becomes the static instance that other scripts call by name. ToggleMute flips the mute state,
 * swaps the SFX button sprite and stores the state in PlayerPrefs so Awake can restore it on the
 * next launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    static public AudioManager instance = null;

    AudioSource sfxAudio;
    /// <summary>
    /// Kept separate so random pitch changes never alter sounds played through sfxAudio.
    /// </summary>
    AudioSource sfxAudioPitchable;
    public bool muteSFX;

    public float sfxVolume;

    public float fadeSpeed;
    public bool fadeOut;
    public bool fadeIn;

    // Button sounds
    public AudioClip buttonClickClip;

    // temp identifiers based around buttons
    public Image sfxButtonImage;
    public Sprite sfxOnIcon;
    public Sprite sfxOffIcon;

    // game sounds
    public AudioClip rotateSound;
    public AudioClip mirrorSound;
    public AudioClip buildSound;
    public AudioClip demolishSound;
    public AudioClip selectSound;
    public AudioClip deselectSound;

    void Awake()
    {
        // singleton the sucker
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }

        // set up 2d sfx 
        if (sfxAudio == null)
            sfxAudio = gameObject.AddComponent<AudioSource>();
        if (sfxAudioPitchable == null)
            sfxAudioPitchable = gameObject.AddComponent<AudioSource>();

        sfxAudio.playOnAwake = false;
        sfxAudioPitchable.playOnAwake = false;

        DontDestroyOnLoad(gameObject); // keep object always

        // Found before the mute check because ToggleMute writes this Image's sprite; requires a
        // scene object named SFXButtonImage with an Image.
        sfxButtonImage = GameObject.Find("SFXButtonImage").GetComponent<Image>();

        // A stored 1 means muted; muteSFX starts false unless set in the inspector, so one toggle
        // turns it on and writes the 1 back.
        if (PlayerPrefs.GetInt("SoundMuted") == 1) {
            ToggleMute();
        }
    }

    public void SetupButtonClickSounds() {
        var allButtons = FindObjectsOfType<Button>();
        for (int i = 0; i < allButtons.Length; i++) {
            // Buttons that already carry PlayButtonSound are skipped, so calling this again in the
            // same scene adds no duplicates.
            if (allButtons[i].gameObject.GetComponent<PlayButtonSound>() == null) {
                // hack. flip button already plays this sound. alternatively, pop button could play the flip sound
                if (allButtons[i].name == "FlipButton")
                    continue;

                allButtons[i].gameObject.AddComponent<PlayButtonSound>();
                allButtons[i].gameObject.GetComponent<PlayButtonSound>().Setup();
            }
        }
        // Looked up again because this object outlives scene loads while the button image belongs
        // to the current scene.
        sfxButtonImage = GameObject.Find("SFXButtonImage").GetComponent<Image>();
    }

    public void PlayButtonClick()
    {
        PlaySFXClip(buttonClickClip);
    }

    public void PlaySFXClip(AudioClip clip, bool randomPitch = false)
    {
        if (randomPitch) {
            // Each play gets a pitch between 0.9 and 1.1; volume is reapplied because Update
            // zeroes it while muted.
            sfxAudioPitchable.pitch = Random.Range(0.9f, 1.1f);
            sfxAudioPitchable.volume = sfxVolume;
            sfxAudioPitchable.PlayOneShot(clip);
        }
        else {
            sfxAudio.volume = sfxVolume;
            sfxAudio.PlayOneShot(clip);
        }
    }

    public void PlaySFXClip(AudioClip clip, float _pitch) {
        // Uses the unpitched source. Its pitch is put back to 1 once the clip's length has passed.
        sfxAudio.pitch = _pitch;
        PlaySFXClip(clip);
        Task.DeferredCall(clip.length, delegate {
            sfxAudio.pitch = 1f;
        });
    }    

    public void ToggleMute()
    {
        muteSFX = !muteSFX;

        sfxAudio.mute = muteSFX;
        sfxAudioPitchable.mute = muteSFX;
        sfxButtonImage.sprite = muteSFX ? sfxOnIcon : sfxOffIcon;

        PlayerPrefs.SetInt("SoundMuted", muteSFX ? 1 : 0);
    }

    /// <summary>
    /// Only silences the sources; muteSFX, the button sprite and the stored preference stay as they
    /// are.
    /// </summary>
    public void Mute(bool mute) {
        sfxAudio.mute = mute;
        sfxAudioPitchable.mute = mute;
    }

    /// <summary>
    /// Forces both volumes to zero every frame while muted, on top of the sources' mute flags.
    /// </summary>
    private void Update()
    {
        if (muteSFX)
        {
            sfxAudio.volume = 0;
            sfxAudioPitchable.volume = 0;
        }
    }

    public void PlayRotateSound() {
        PlaySFXClip(rotateSound);
    }

    public void PlayMirrorSound() {
        PlaySFXClip(mirrorSound);
    }

    public void PlayBuildSound() {
        PlaySFXClip(buildSound);
    }

    public void PlayDemolishSound() {
        // Demolish is the only sound here played through the pitch-randomized source.
        PlaySFXClip(demolishSound, randomPitch: true);
    }

    public void PlaySelectSound() {
        PlaySFXClip(selectSound);
    }

    public void PlayDeselectSound() {
        PlaySFXClip(deselectSound);
    }
}
