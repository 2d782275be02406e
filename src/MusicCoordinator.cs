using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Persistent singleton that plays one playlist at a time through its AudioSource and queues the
/// next song when the current one ends. RequireComponent guarantees the AudioSource that Awake
/// fetches.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicCoordinator: MonoBehaviour
{
	/// <summary>
	/// Values which will control what plyalist gets played straight away
	/// </summary>
	public enum MC_StartType { NONE, RANDOM, SPECIFIC };

	/// <summary>
	/// A single playlist
	/// </summary>
	[Serializable]
	private class Playlist
	{

		/// <summary>
		/// List of songs
		/// </summary>
		[SerializeField]
		private List<Song> songs = new List<Song>();

		/// <summary>
		/// String representing the key for this playlist
		/// </summary>
		[SerializeField]
		private string key = string.Empty;

		/// <summary>
		/// Key-exclusive playlists are never chosen by SetupRandomPlaylist, and canPlayMore never
		/// lets them run out.
		/// </summary>
		[SerializeField]
		private bool keyExclusive;

		/// <summary>
		/// Whether or not the playlist should loop back to the beginning.
		/// </summary>
		[SerializeField]
		private bool loop;

		/// <summary>
		/// True if playing the playlist in order
		/// </summary>
		[SerializeField]
		private bool playInOrder = true;

		/// <summary>
		/// Returns the key for this playlist.
		/// </summary>
		public string Key
		{
			get { return key; }
		}

		public bool isKeyExclisive
		{
			get { return keyExclusive; }
		}

		/// <summary>
		/// Returns the value of the 'playInOrder' field.
		/// </summary>
		public bool PlayInOrder
		{
			get { return playInOrder; }
		}

		/// <summary>
		/// Gets whether or not this playlist can be played more
		/// </summary>
		/// <remarks>
		/// Nes when 'loop' is false and the songs have all been played
		/// </remarks>
		public bool canPlayMore
		{
			// A non-looping playlist stops offering songs once songsPlayed reaches the song count.
			// With 3 songs, CurrentSong and then two NextSong calls exhaust it, and getNext moves
			// to a random playlist. CurrentSong starts it again when it is chosen once more.
			get { return (loop || keyExclusive || songsPlayed < songs.Count); }
		}

		/// <summary>
		/// Holds the index value of the currently playing song
		/// </summary>
		private int currentSong = -1;

		/// <summary>
		/// Holds the index value of the number of songs that have already been played
		/// </summary>
		private int songsPlayed = 0;

		/// <summary>
		/// Gets the song which is currently being played.
		/// </summary>
		public Song CurrentSong()
		{
			// Return early if there are no songs
			if (songs == null || songs.Count == 0)
				return null;

			// If no songs have been played, or all of them have, use the first song
			if (songsPlayed == 0 || !canPlayMore)
			{
				// The first call counts song 0 as played and shuffles when not in order; later
				// calls return the same song without advancing.
				songsPlayed = 1;

				if (!playInOrder)
				{
					randomizeList();
				}

				currentSong = 0;
			}

			return songs[currentSong];
		}

		/// <summary>
		/// Gets the next song to play in the playlist
		/// </summary>
		public Song NextSong()
		{
			// Return early if there are no songs
			if (songs == null || songs.Count == 0)
				return null;

			songsPlayed++;

			// Randomize the order of this new playlist if it isn't set to play in order
			if (!playInOrder && songsPlayed == 1)
			{
				randomizeList();
			}

			// Wraps to the start; if this is the first call, currentSong moves from -1 to 0.
			currentSong = (currentSong + 1) % songs.Count;

			return songs[currentSong];
		}

		/// <summary>
		/// Randomize the list songs
		/// </summary>
		public void randomizeList()
		{
			System.Random rng = new System.Random();

			int n = songs.Count;
			// Fisher-Yates shuffle. currentSong keeps its index, so shuffling a playlist that has
			// started changes which song CurrentSong returns.
			while (n > 1)
			{
				n--;

				int k = rng.Next(n + 1);
				Song song = songs[k];
				songs[k] = songs[n];
				songs[n] = song;
			}
		}
	}

	/// <summary>
	/// A song which can be played
	/// </summary>
	[Serializable]
	private class Song
	{

		/// <summary>
		/// The clip to play
		/// </summary>
		[SerializeField]
		private AudioClip clip;

		[SerializeField]
		private bool fadeIn;
		[SerializeField]
		private bool fadeOut;

		/// <summary>
		/// The volume on scale of 0 - 1 to set on the audio source
		/// </summary>
		[SerializeField]
		private float volume = 1f;
		/// <summary>
		/// Fade levels are on the 0-1 song scale; fadeVolume multiplies them by masterVolume.
		/// </summary>
		[SerializeField]
		private float fadeInFrom;
		[SerializeField]
		private float fadeOutTo;

		/// <summary>
		/// The time, in seconds, that it will fade in
		/// </summary>
		[SerializeField]
		private float fadeInDuration = 1f;

		/// <summary>
		/// The time, in seconds, that it will fade out
		/// </summary>
		[SerializeField]
		private float fadeOutDuration = 1f;

		/// <summary>
		/// Gets the audio clip for this song
		/// </summary>
		public AudioClip Clip
		{
			get { return clip; }
		}

		/// <summary>
		/// Gets the volume on a scale of 0 - 1
		/// to set on this song.
		/// </summary>
		public float Volume
		{
			get { return volume; }
		}

		public bool FadeIn
		{
			get { return fadeIn; }
		}
		public bool FadeOut
		{
			get { return fadeOut; }
		}

		public float FadeInFrom
		{
			get { return fadeInFrom; }
		}

		/// <summary>
		/// Gets  the amount of time, in seconds, that it takes
		/// for this song to fade in.
		/// </summary>
		public float FadeInDuration
		{
			get { return fadeInDuration; }
		}

		public float FadeOutTo
		{
			get { return fadeOutTo; }
		}

		/// <summary>
		/// Gets the amount of time, in seconds, that it takes
		/// for this song to fade out.
		/// </summary>
		public float FadeOutDuration
		{
			get { return fadeOutDuration; }
		}
	}

	/// <summary>
	/// Singleton instance of this object
	/// </summary>
	public static MusicCoordinator instance;

	/// <summary>
	/// The audio source
	/// </summary>
	private AudioSource source;

	/// <summary>
	/// Holds a list of playlists for this component to play
	/// </summary>
	[SerializeField]
	private List<Playlist> playlists = new List<Playlist>();

	/// <summary>
	/// Denotes whether to play any playlists or not on start
	/// </summary>
	[SerializeField]
	private bool playOnStart = true;

	/// <summary>
	/// Type of playlist to play on start
	/// </summary>
	[SerializeField]
	private MC_StartType startupType = MC_StartType.RANDOM;

	/// <summary>
	/// Specific key to use to play a certain playlist
	/// on this components start event.
	/// </summary>
	[SerializeField]
	private string specificStartupKey = string.Empty;

	/// <summary>
	/// The master volume for this component
	/// </summary>
	[SerializeField]
	private float masterVolume = 1f;

	/// <summary>
	/// The default fade in duration (when no song fade is specified)
	/// </summary>
	[SerializeField]
	private float defaultFadeInDuration = 1f;

	/// <summary>
	/// The default fade out duration (when no song fade is specified)
	/// </summary>
	[SerializeField]
	private float defaultFadeOutDuration = 1f;

	/// <summary>
	/// The index value denoting the currently playing playlist
	/// </summary>
	private int plIndex = 0;

	/// <summary>
	/// The Song Switcher Coroutine
	/// </summary>
	private IEnumerator songSwitcher = null;

	/// <summary>
	/// The Volume Fade Coroutine
	/// </summary>
	private IEnumerator volumeFader = null;

	/// <summary>
	/// Bool representing whether or not the audio source is playing
	/// </summary>
	private bool isPlaying = false;

	/// <summary>
	/// Bool representing whether or not the status of the specific playlist
	/// </summary>
	private bool playingSpecificPlaylist = false;

	/// <summary>
	/// Checks the instance of the singleton object, will instantiate if needed
	/// </summary>
	/// <returns></returns>
	private static bool CheckInstance()
	{
		if (instance == null)
		{
			// Clones the "Prefabs/MusicBox" resource when no instance exists and returns false
			// only in that case. The clone's Start runs later, so its startup playlist is not set
			// up yet when this returns.
			instance = (Instantiate(Resources.Load("Prefabs/MusicBox")) as GameObject).GetComponent<MusicCoordinator>();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs as soon as this object is created
	/// </summary>
	void Awake()
	{
		// A second copy, such as one placed in a later scene, destroys itself so only the first
		// survives scene loads.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);

			// With this starting state, the first button press after startup plays playlist 1, not
			// 0.
			instance.currentButtonState = 1;

			source = this.gameObject.GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Runs when this object is instantiated
	/// </summary>
	void Start()
	{
		switch (startupType)
		{
			case MC_StartType.RANDOM:
				SetupRandomPlaylist(playOnStart);
				break;
			case MC_StartType.SPECIFIC:
				SetupSpecificPlaylist(specificStartupKey, playOnStart);
				break;
			default:
				break;
		}

        // Requires an object named "MusicButtonImage" with an Image in the scene; Find returns
        // null otherwise and this line throws.
        musicButtonImage = GameObject.Find("MusicButtonImage").GetComponent<Image>();

        // A saved mute is restored by replaying the button press that mutes.
        if (PlayerPrefs.GetInt("MusicMuted") == 1)
        {
            currentButtonState = playlists.Count;
            MusicButton_OnClick();
        }
    }

	/// <summary>
	/// Sets up the scene once changed
	/// </summary>
	public static void SetupOnNewScene()
    {
		// The coordinator outlives scenes but the button image does not, so this must be called
		// after each scene load to rebind it.
		CheckInstance();
        instance.musicButtonImage = GameObject.Find("MusicButtonImage").GetComponent<Image>();

        if (PlayerPrefs.GetInt("MusicMuted") == 1)
        {
            instance.currentButtonState = instance.playlists.Count;
            instance.MusicButton_OnClick();
        }
    }

    //UI elements
	public int currentButtonState;
	public Text nowPlayingLabel;
    public Image musicButtonImage;
    public Sprite musicOnIcon;
    public Sprite musicOffIcon;

    public void MusicButton_OnClick()
    {
		CheckInstance();

		// Each press plays the next playlist until the index reaches the count, then mutes and
		// wraps to 0. With 3 playlists and state 1, presses give playlist 1, playlist 2, mute,
		// then playlist 0.
		if (instance.currentButtonState < instance.playlists.Count)
		{
			if (IsMuted())
				Unmute();

            instance.playlists[instance.currentButtonState].randomizeList();
            SetupSpecificPlaylist(instance.playlists[instance.currentButtonState].Key, true);
            instance.currentButtonState++;

            musicButtonImage.sprite = musicOffIcon;
            PlayerPrefs.SetInt("MusicMuted", 0);
        }
        else
        {
            // Muting only silences the source; the switch timer keeps advancing songs underneath.
            Mute();
            instance.currentButtonState = 0;
            musicButtonImage.sprite = musicOnIcon;
            PlayerPrefs.SetInt("MusicMuted", 1);
        }
    }

    /// <summary>
    /// Plays the audio source
    /// </summary>
    public static void Play()
	{
		CheckInstance();
		instance.source.Play();
		instance.isPlaying = true;
	}

	/// <summary>
	/// Pauses the audio source
	/// </summary>
	public static void Pause()
	{
		CheckInstance();
		// The switch timer waits while the music is paused or stopped.
		instance.source.Pause();
		instance.isPlaying = false;
	}

	/// <summary>
	/// Stops the audio source
	/// </summary>
	public static void Stop()
	{
		CheckInstance();
		instance.source.Stop();
		instance.isPlaying = false;
	}

	/// <summary>
	/// Randomly sets up the audio source
	/// </summary>
	public static void SetupRandomPlaylist()
	{
		SetupRandomPlaylist(false);
	}

	/// <summary>
	/// Randomly sets up the audio source
	/// </summary>
	/// <param name="play">Whether or not to play immediately after setting up</param>
	public static void SetupRandomPlaylist(bool play)
	{
		CheckInstance();

		// Return if there aren't playlists to choose from
		if (instance.playlists == null || instance.playlists.Count == 0)
			return;

		// Get list of playlists that are not keyxclusive
		List<Playlist> pls = instance.playlists.Where(pl => !pl.isKeyExclisive).ToList();
		// Get out early if there are no playlists to play
		if (pls.Count == 0)
			return;

		// Select a random playlist to play
		int rand = UnityEngine.Random.Range(0, pls.Count);
		// The random pick indexes the filtered list, so it is mapped back to its position in
		// playlists.
		instance.plIndex = instance.playlists.IndexOf(pls[rand]);

		// Setup the song
		setup(instance.playlists[instance.plIndex].CurrentSong(), play);

		instance.playingSpecificPlaylist = false;
	}



	/// <summary>
	/// Sets up the audio source to play playlist for a specific key
	/// </summary>
	/// <param name="key">The key which will play the playlist</param>
	public static void SetupSpecificPlaylist(string key)
	{
		SetupSpecificPlaylist(key, false);
	}

	/// <summary>
	/// Sets up the audio source to play playlist for a specific key
	/// </summary>
	/// <param name="key">The key which will play the playlist</param>
	/// <param name="play">Whether or not to play immediately after setting up</param>
	public static void SetupSpecificPlaylist(string key, bool play)
	{
		CheckInstance();

		// Return if there aren't playlists to choose from
		if (instance.playlists == null || instance.playlists.Count == 0)
			return;

		// Get the index based on the key
		int idx = instance.playlists.FindIndex(
			delegate (Playlist pl)
			{
				// Keys compare ordinally and the first match wins; an unknown key leaves current
				// playback untouched.
				return pl.Key == key;
			}
		);

		// Return if no playlist was found
		if (idx == -1)
			return;

		instance.plIndex = idx;

		// Setup the song
		setup(instance.playlists[instance.plIndex].CurrentSong(), play);

		instance.playingSpecificPlaylist = true;
	}

	/// <summary>
	/// Gets whether the audio source is playing or not.
	/// </summary>
	public static bool IsPlaying
	{
		get
		{
			CheckInstance();
			return instance.isPlaying;
		}
	}

	/// <summary>
	/// Gets whether or not the instance is playing a specific playlist
	/// </summary>
	public static bool IsPlayingSpecificPlaylist
	{
		get
		{
			CheckInstance();
			return instance.playingSpecificPlaylist;
		}
	}

	/// <summary>
	/// Gets the next song and continues to play
	/// </summary>
	private static void getNext()
	{
		CheckInstance();

		Playlist pl = instance.playlists[instance.plIndex];
		if (pl.canPlayMore)
		{
			setup(pl.NextSong(), true);
		}
		else
		{
			SetupRandomPlaylist(true);
		}
	}

	/// <summary>
	/// Sets up the audio source for the given song and starts to play it
	/// </summary>
	/// <param name="s">The song being setup</param>
	/// <param name="play">Whether or not to play immediately after setting up</param>
	private static void setup(Song s, bool play)
	{
		CheckInstance();

		// s must not be null; CurrentSong and NextSong return null for an empty playlist.
		instance.source.clip = s.Clip;

		if (s.FadeIn)
		{
			FadeVolume(s.FadeInFrom, s.Volume, s.FadeInDuration);
		}
		else
		{
			instance.GetComponent<AudioSource>().volume = s.Volume * instance.masterVolume;
		}

		// Only one switch timer may run, or two timers would each call getNext.
		if (instance.songSwitcher != null)
			instance.StopCoroutine(instance.songSwitcher);

		instance.songSwitcher = songSwitch(s);
		instance.StartCoroutine(instance.songSwitcher);

		if (play)
			Play();
	}

	/// <summary>
	/// Fades the volume of the sound in
	/// </summary>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	public static void FadeIn(float to)
	{
		CheckInstance();
		// Dividing by masterVolume turns the source volume back into the 0-1 song scale, because
		// fadeVolume multiplies by it again; volume 0.4 at master 0.5 starts the fade from 0.8.
		if (instance.masterVolume == 0f)
		{
			instance.GetComponent<AudioSource>().volume = 0f;
		}
		else
		{
			FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeInDuration);
		}
	}


	/// <summary>
	/// Fades the volume of the sound in
	/// </summary>
	/// <param name="from">The value, on a scale of 0 - 1, to fade from</param>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	public static void FadeIn(float from, float to)
	{
		CheckInstance();
		// With masterVolume 0 the volume is set straight to 0 instead of fading.
		if (instance.masterVolume == 0f)
		{
			instance.GetComponent<AudioSource>().volume = 0f;
		}
		else
		{
			FadeVolume(from, to, instance.defaultFadeInDuration);
		}
	}


	/// <summary>
	/// Fades the volume of the sound out
	/// </summary>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	public static void FadeOut(float to)
	{
		CheckInstance();

		if (instance.masterVolume == 0f)
		{
			instance.GetComponent<AudioSource>().volume = 0f;
		}
		else
		{
			FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeOutDuration);
		}
	}


	/// <summary>
	/// Fades the volume of the sound out
	/// </summary>
	/// <param name="from">The value, on a scale of 0 - 1, to fade from</param>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	public static void FadeOut(float from, float to)
	{
		CheckInstance();
		FadeVolume(from, to, instance.defaultFadeOutDuration);
	}

	/// <summary>
	/// Fade the volume of the sound from and to a specfic time
	/// </summary>
	/// <param name="from">The value, on a scale of 0 - 1, to fade from</param>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	/// <param name="duration">The duration it should take to fade the volume</param>
	public static void FadeVolume(float from, float to, float duration)
	{
		CheckInstance();

		// Stopping the previous fade keeps two fades from writing the volume at once.
		if (instance.volumeFader != null)
			instance.StopCoroutine(instance.volumeFader);

		instance.volumeFader = fadeVolume(from, to, duration);
		instance.StartCoroutine(instance.volumeFader);
	}

	/// <summary>
	/// Performs the fading of the sound source volume
	/// </summary>
	/// <param name="from">The value, on a scale of 0 - 1, to fade from</param>
	/// <param name="to">The value, on a scale of 0 - 1, to set the volume to</param>
	/// <param name="duration">The duration it should take to fade the volume</param>
	private static IEnumerator fadeVolume(float from, float to, float duration)
	{
		// Inputs are on the 0-1 scale; fading from 0 to 1 at master 0.5 ends at 0.5 and passes
		// 0.25 halfway.
		from = from * instance.masterVolume;
		to = to * instance.masterVolume;

		float timeElapsed = 0f;

		while (timeElapsed < duration)
		{
			timeElapsed += RealTime.deltaTime;
			instance.GetComponent<AudioSource>().volume = Mathf.SmoothStep(from, to, timeElapsed / duration);

			yield return null;
		}

		// elapsed time can overshoot duration, so the final value is set exactly; a duration of 0
		// or less skips the loop and jumps here.
		instance.GetComponent<AudioSource>().volume = to;
	}

	/// <summary>
	/// Mutes the sound
	/// </summary>
	public static void Mute()
	{
		CheckInstance();

		instance.GetComponent<AudioSource>().mute = true;
	}

	/// <summary>
	/// Unmutes the sound
	/// </summary>
	public static void Unmute()
	{
		CheckInstance();

		instance.GetComponent<AudioSource>().mute = false;
	}

	/// <summary>
	/// Gets whether or not the audio source is muted
	/// </summary>
	public static bool IsMuted()
	{
		CheckInstance();

		return instance.GetComponent<AudioSource>().mute;
	}

	/// <summary>
	/// Changes the pitch of the sound
	/// </summary>
	/// <param name="newPitch"></param>
	public static void ChangePitch(float newPitch)
	{
		CheckInstance();

		instance.GetComponent<AudioSource>().pitch = newPitch;
	}

	/// <summary>
	/// Sets up the next song to play after the current one is finished playing
	/// </summary>
	/// <param name="s">The song being setup</param>
	private static IEnumerator songSwitch(Song s)
	{
		float timeElapsed = 0f;

		// If the current song has fade out enabled
		// start the fade out at the correct time then get the next song
		if (s.FadeOut)
		{
			// The fade starts FadeOutDuration plus half a second before the clip ends, so a 180 s
			// clip with a 2 s fade waits 177.5 s of playback, and ends half a second before the clip.
			float timeToWait = s.Clip.length - s.FadeOutDuration - 0.5f;

			while (timeElapsed < timeToWait)
			{
				if (instance.isPlaying)
					timeElapsed += Time.unscaledDeltaTime * instance.source.pitch;
				yield return null;
			}

			FadeVolume(s.Volume, s.FadeOutTo, s.FadeOutDuration);
		}
		// Then wait until the current song is finished playing,
		// then get the next song
		while (timeElapsed < s.Clip.length)
		{
			// Unscaled time multiplied by pitch tracks the playback position, so a pitch of 2
			// ends a clip in half its length. Paused or stopped music holds the timer.
			if (instance.isPlaying)
				timeElapsed += Time.unscaledDeltaTime * instance.source.pitch;
			yield return null;
		}

		getNext();
	}
}
