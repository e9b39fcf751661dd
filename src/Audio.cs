/*
 * Keeps one sound object alive across scenes to play background music with a fade-in and three
 * effect sounds. Muting sets source volumes to zero instead of stopping playback, and the audible
 * volumes are kept in an array so that switching a group back on restores them. Start captures
 * those volumes before applying the saved settings, because the on-paths read them back.
 */
using UnityEngine;
using System.Collections;

public class Audio : MonoBehaviour
{
    public AudioSource Loop01;  // Background music
    public AudioSource BtnClick; // Button click sound
    public AudioSource Delete; // Delete sound
    public AudioSource CameraClick; // Camera click sound

    private static Audio Instance; // Singleton instance
    
    private bool bMusicOn = true; // Flag determining if the music is on
    /// <summary>
    /// Slot 0 holds the music volume, and slots 1 to 3 hold the button, delete and camera volumes.
    /// </summary>
    private float[] jacinaZvuka = new float[4]; // To store audio volume levels

    public bool MusicEnabled
    {
        get { return bMusicOn; }
        set
        {
            if (value) 
                MusicOn();
            else
                MusicOff();
        }
    }

    void Awake()
    {
        // The first instance becomes the kept one, and any later copy destroys its own game
        // object.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject); // Make sure the game object stays across scenes
    }

    void Start()
    {
        // Save the volume of each sound source
        jacinaZvuka[0] = Loop01.volume;
        jacinaZvuka[1] = BtnClick.volume;
        jacinaZvuka[2] = Delete.volume;
        jacinaZvuka[3] = CameraClick.volume;

        // Check if music and sound FX should be enabled; MusicOn starts the music, so whether it
        // was already playing is read before
        bool bWasPlaying = Loop01.isPlaying;
        MusicEnabled = PlayerPrefs.GetInt("Music", 1) == 1;
        FXEnabled = PlayerPrefs.GetInt("Sounds", 1) == 1;

        // Start the background music with a fade-in effect
        if (!bWasPlaying)
        {
            StartCoroutine(FadeIn(Loop01, 0.5f));
        }
    }

    private IEnumerator FadeIn(AudioSource sound, float time)
    {
        if (bMusicOn)
        {
            float originalVolume = sound.volume;
            sound.volume = 0.1f;
            sound.Play();

            // Each frame raises the volume by time * Time.fixedDeltaTime: with 0.5 and a fixed
            // step of 0.02 that is 0.01, so going from 0.1 to 1.0 takes 90 frames. If the original
            // volume is 0.1 or lower, the loop is skipped.
            while (sound.volume < originalVolume)
            {
                sound.volume = Mathf.MoveTowards(sound.volume, originalVolume, time * Time.fixedDeltaTime);
                yield return null;
            }
            sound.volume = originalVolume;
        }
        yield return null;
    }

    public void PlayDelete()
    {
        Delete.Play();
    }

    public void PlayCameraClick()
    {
        CameraClick.Play();
    }

    public void PlayBtnClick()
    {
        // Stopping first makes a rapid second click restart the sound from the beginning.
        if (BtnClick.isPlaying)
        {
            BtnClick.Stop();
        }
        BtnClick.Play();
    }

    public void MusicOn()
    {
        if (!bMusicOn)
        {
            PlayerPrefs.SetInt("Music", 1);
        }
        bMusicOn = true;

        Loop01.volume = jacinaZvuka[0];
        if (!Loop01.isPlaying)
        {
            Loop01.Play();
        }
    }

    public void MusicOff()
    {
        if (bMusicOn)
        {
            PlayerPrefs.SetInt("Music", 0);
            // The current volume is saved before it is zeroed so MusicOn can restore it.
            jacinaZvuka[0] = Loop01.volume;
        }
        bMusicOn = false;

        Loop01.volume = 0;
    }

    public bool FXEnabled
    {
        get { return bFXOn; }
        set
        {
            if (value)
                FXOn();
            else
                FXOff();
        }
    }
    private bool bFXOn = true;

    public void FXOn()
    {
        if (!bFXOn)
        {
            PlayerPrefs.SetInt("Sounds", 1);
        }
        bFXOn = true;

        BtnClick.volume = jacinaZvuka[1];
        Delete.volume = jacinaZvuka[2];
        CameraClick.volume = jacinaZvuka[3];
    }

    public void FXOff()
    {
        if (bFXOn)
        {
            PlayerPrefs.SetInt("Sounds", 0);
            jacinaZvuka[1] = BtnClick.volume;
            jacinaZvuka[2] = Delete.volume;
            jacinaZvuka[3] = CameraClick.volume;
        }
        bFXOn = false;

        BtnClick.volume = 0;
        Delete.volume = 0;
        CameraClick.volume = 0;
    }
}
