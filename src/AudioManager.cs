/*
 * Singleton MonoBehaviour that turns game events into sound: OnEnable subscribes handlers to
 * static EventManager events and OnDisable removes the same set. Sound effects all share
 * soundSource through the PlaySound overloads, which do nothing when the saved sounds setting is
 * off. Music runs as three sources started together once stats load, with layers switched by
 * muting rather than stopping. Trap-beat changes requested by events are only applied by
 * TrackBars, which reschedules itself every half single-bar length. Win-state pops climb a major
 * scale counted by _winStateCount, reset when gameplay starts.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains all functionality to play various sound clips.  Decoupled from game code because it has everything and is an audio manager
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Static instance set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static AudioManager AM;

    public AudioSource soundSource;
    public AudioSource sourceMainBeat;
    public AudioSource sourceTrapBeat;
    public AudioSource sourceSingleBar;

    //BEATS
    public AudioClip SongMainBeat;
    public AudioClip SongTrapBeat;
    public AudioClip songSingleBar;

    public AudioClip buttonClick;
    public AudioClip fluteShort1;
    public AudioClip kidsCheering;
    public AudioClip thudSound;
    public AudioClip swipeSound;
    public AudioClip harpCleanD;

    public AudioClip click_oneNote;
    public AudioClip clicker_twoNotes;
    public AudioClip clicker_twoNotesFast;
    public AudioClip flute_scaleDown;
    public AudioClip flute_longNotes;
    public AudioClip piano_oneNote;
    public AudioClip piano_3chordhit;
    public AudioClip piano_scaleDown;
    public AudioClip piano_twoNoteUp;

    public AudioClip blopSound;

    public AudioClip corkPopSound;


    public AudioClip test_clip;
    int sequenceCounter = 0;
    /// <summary>
    /// Pending requests that TrackBars reads and clears, so trap-beat changes wait for the next
    /// half-bar tick instead of happening at once.
    /// </summary>
    bool TrapBeatOn = false;
    bool TrapBeatOff = false;
    int _winStateCount = 0;

    private float _defaultSoundVolume = .8f;
    private float _defaultSoundPitch = 1f;
    /// <summary>
    /// Semitone shift added to every computed note before converting to pitch; -4 lowers notes by
    /// four semitones.
    /// </summary>
    float transpose = -4;

    public void OnEnable()
    {
        // Each += here has a matching -= in OnDisable; a handler left on these static events would
        // keep this component referenced after it is gone.
        EventManager.OnBackButtonClicked += TrapMusicOff;
        EventManager.OnStatsLoaded += SetupAudio;
        EventManager.OnButtonDown += ButtonClick;
        EventManager.OnCanSwitchTo3D += ButtonClick;

        EventManager.OnTriangleEnteredWinState += TriEnteredWinState;
        EventManager.OnTriangleStuckTogether += Blop;

        EventManager.OnWinAnimationState2 += Piano3chordhit;
        EventManager.OnGameplayStarted += ResetWinAnimationPitch;

        EventManager.OnMusicOff += MuteAllMusic;
        EventManager.OnMusicOn += TurnOnAllMusic;

        EventManager.OnSwitchTo3DStart += TrapMusicOn;
        EventManager.OnSwitchTo2DStart += TrapMusicOff;

        EventManager.OnWorldCompleteThud += Thud;
        EventManager.OnSwipeToNextWorld += Swipe;

        EventManager.OnWorldNewlyWon += KidsCheering;
        EventManager.OnWorldSelectionStart += SetUpWorldSelection;

    }

    public void OnDisable()
    {
        EventManager.OnBackButtonClicked -= TrapMusicOff;
        EventManager.OnStatsLoaded -= SetupAudio;
        EventManager.OnButtonDown -= ButtonClick;
        EventManager.OnCanSwitchTo3D -= ButtonClick;

        EventManager.OnTriangleEnteredWinState -= TriEnteredWinState;
        EventManager.OnTriangleStuckTogether -= Blop;

        EventManager.OnWinAnimationState2 -= Piano3chordhit;
        EventManager.OnGameplayStarted -= ResetWinAnimationPitch;

        EventManager.OnMusicOff -= MuteAllMusic;
        EventManager.OnMusicOn -= TurnOnAllMusic;


        EventManager.OnSwitchTo3DStart -= TrapMusicOn;
        EventManager.OnSwitchTo2DStart -= TrapMusicOff;


        EventManager.OnWorldCompleteThud -= Thud;
        EventManager.OnSwipeToNextWorld -= Swipe;

        EventManager.OnWorldNewlyWon -= KidsCheering;
        EventManager.OnWorldSelectionStart -= SetUpWorldSelection;

    }
    void Start()
    {       
    }

   
    void Awake()
    {
        // A second AudioManager, for example one arriving with a new scene, destroys its own
        // GameObject so only the first instance and its playing sources remain.
        if (AM != null)
            GameObject.Destroy(gameObject);
        else
        {
            AM = this;
            // Keeps the object across scene loads so music continues without restarting.
            DontDestroyOnLoad(this);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Keyboard checks that play each clip at a set volume; they only run if this method is called,
    /// and Update is empty.
    /// </summary>
    void TestSoundVolume()
    {
        if (Input.GetKeyDown("a"))
        {
            PlaySound(click_oneNote, .5f);
        }

        if (Input.GetKeyDown("s"))
        {
             
           
            PlaySound(clicker_twoNotes, .5f);
        }

        if (Input.GetKeyDown("d"))
        {
            PlaySound(clicker_twoNotesFast, .5f);
        }

        if (Input.GetKeyDown("f"))
        {
            PlaySound(flute_scaleDown, .1f);
        }
        if (Input.GetKeyDown("g"))
        {
            PlaySound(flute_longNotes, .1f);
        }
        if (Input.GetKeyDown("h"))
        {
            PlaySound(piano_3chordhit, .3f);
        }
        if (Input.GetKeyDown("j"))
        {
            PlaySound(piano_scaleDown, .5f);
        }
        if (Input.GetKeyDown("k"))
        {
            PlaySound(piano_twoNoteUp, .5f);
        }
        if (Input.GetKeyDown("l"))
        {
            PlaySound(piano_oneNote, .5f);
        }
    }

    void TestNotePitch()
    {
        if (Input.GetKeyDown("a"))
        {
            
        }
        if (Input.GetKeyDown("x"))
        {
            soundSource.clip = buttonClick;
        }
        float noteValue = -1;

        if (Input.GetKeyDown("a"))
        {
            noteValue = 0;
        }
        if (Input.GetKeyDown("s"))
        {
            noteValue = 2;
        }
        if (Input.GetKeyDown("d"))
        {
            noteValue = 4;
        }
        if (Input.GetKeyDown("f"))
        {
            noteValue = 5;
        }
        if (Input.GetKeyDown("g"))
        {
            noteValue = 7;
        }
        if (Input.GetKeyDown("h"))
        {
            noteValue = 9;
        }
        if (Input.GetKeyDown("j"))
        {
            noteValue = 11;
        }
        if (Input.GetKeyDown("k"))
        {
            noteValue = 12;
        }
        if (Input.GetKeyDown("l"))
        {
            noteValue = 14;
        }

        if (noteValue >= 0)
        {
            // Equal temperament: pitch doubles every 12 semitones. Key g gives note 7, plus
            // transpose -4 = 3 semitones, pitch 2^(3/12) ≈ 1.19.
            soundSource.pitch = Mathf.Pow(2, (noteValue + transpose) / 12);
            PlaySound(piano_oneNote,0.5f);
        }
    }

    private void SetUpWorldSelection()
    {
        // Only assigns the clip; nothing is played here.
        soundSource.clip = thudSound;
    }

    private void SetupAudio()
    {
        sourceMainBeat.clip = SongMainBeat;
        sourceTrapBeat.clip = SongTrapBeat;
        sourceSingleBar.clip = songSingleBar;


        // All three sources start in the same call so they stay aligned in time; unwanted layers
        // are muted rather than left unplayed, which keeps them in step for later unmuting.
        sourceMainBeat.Play();
        sourceTrapBeat.Play();
        sourceSingleBar.Play();

        MusicOff(sourceTrapBeat);
        MusicOff(sourceSingleBar);

        // Starts the TrackBars loop; Invoke finds the method by its name string, so renaming
        // TrackBars means changing this string too.
        Invoke("TrackBars", songSingleBar.length / 2);

        // Reads the saved music flag, so this must run only after StatsManager has loaded stats,
        // which is why it is the OnStatsLoaded handler.
        if (StatsManager.StatMan.allSavedStats.music)
            MusicOn(sourceMainBeat);
        else
            MusicOff(sourceMainBeat);


   
    }

    private void TrackBars()
    {
        // Turning on fades the trap beat in and turning off mutes it at once; either takes effect
        // only on this tick.
        if (TrapBeatOn)
        {
            StartCoroutine(FadeMusic(true, sourceTrapBeat));
            TrapBeatOn = false;
        }

        if (TrapBeatOff)
        {
            MusicOff(sourceTrapBeat);
            TrapBeatOff = false;
        }

        // Re-arms itself on every call, so the tick runs for the object's lifetime at half the
        // single-bar clip length, e.g. every 1 s for a 2 s clip.
        Invoke("TrackBars", songSingleBar.length / 2);
    }

    private void SyncAllAudio()
    {
    }

    void TrapMusicOn()
    {
        // Requests are ignored while music is disabled, whereas TrapMusicOff always sets its flag.
        if (StatsManager.StatMan.allSavedStats.music)
            TrapBeatOn = true;
    }

    void TrapMusicOff()
    {
        TrapBeatOff = true;
    }

    /// <summary>
    /// Unmutes the trap beat, then raises its volume from 0 in 0.1 steps every 0.2 s, about two
    /// seconds in all; the float steps can end a little above 1, so the volume is set to exactly 1
    /// afterwards.
    /// </summary>
    IEnumerator FadeMusic(bool fadeIn, AudioSource source)
    {
        MusicOn(sourceTrapBeat);
        float volume = 0;
        float interval = .1f;
        while (volume <= 1)
        {
            sourceTrapBeat.volume = volume;
            yield return new WaitForSeconds(0.2f);
            volume = volume + interval;
        }
        if(volume > 1)
            sourceTrapBeat.volume = 1;
    }

    void TriEnteredWinState()
    {
        int[] PianoArray = { 0, 2, 4, 5, 7, 9, 11, 12 };
        // Walks a major scale one degree per call, wrapping every 8: count 0 gives 0+4, minus 4
        // transpose = 0 semitones, pitch 1; count 3 gives 5+4-4 = 5, pitch 2^(5/12) ≈ 1.33; count
        // 8 starts over.
        int noteToBePlayed = PianoArray[_winStateCount % 8] + 4;
        // transpose is a float, so this is not integer division by 12.
        float pitch = Mathf.Pow(2, (noteToBePlayed + transpose) / 12);
        PlaySound(corkPopSound,.4f,pitch);
        _winStateCount++;
    }

    void ResetWinAnimationPitch()
    {
        _winStateCount = 0;
    }

    void TestClip()
    {
        PlaySound(test_clip,.3f);
    }

    void ButtonClick()
    {
        PlaySound(buttonClick, .3f);
    }

    void KidsCheering()
    {
        PlaySound(kidsCheering, .5f);
    }

    void TrailerPark()
    {

    }

    void Tesselate()
    {

    }

    void Treasure()
    {

    }

    void FluteShort1()
    {
        PlaySound(fluteShort1);        
    }

    void Thud()
    {
        PlaySound(thudSound);
    }

    void Swipe()
    {
        PlaySound(swipeSound);
    }

 

    void PianoTwoNotes()
    {
        PlaySound(piano_twoNoteUp,.3f);
    }

    void Blop()
    {
        PlaySound(blopSound,.4f);
    }

    void Piano3chordhit()
    {
       

        PlaySound(piano_3chordhit,.3f);
    }

    void PianoScaleDown()
    {
        PlaySound(piano_scaleDown, .1f);
    }

    void PianoOneNote()
    {
        PlaySound(piano_oneNote,.3f);
    }

    void PlaySound(AudioClip clip)
    {
        PlaySound(clip, _defaultSoundVolume,_defaultSoundPitch);
    }

    void PlaySound(AudioClip clip, float volume)
    {
        PlaySound(clip, volume, _defaultSoundPitch);
    }

    /// <summary>
    /// Clip, volume and pitch are all reset on every call because soundSource is shared; a new
    /// sound replaces whatever it was playing.
    /// </summary>
    void PlaySound(AudioClip clip, float volume, float pitch)
    {
        // Checked on each call, so toggling the sound setting applies immediately.
        if (StatsManager.StatMan.allSavedStats.sounds)
        {
            soundSource.clip = clip;
            soundSource.volume = volume;
            soundSource.pitch = pitch;
            soundSource.Play();
        }
    }

    void MuteSound(AudioSource audio)
    {
        audio.mute = true;
    }

    void TurnOnAllMusic()
    {
        MusicOn(sourceMainBeat);
        // The trap layer is only unmuted outside the 2D camera view, matching when the
        // switch-to-3D event requests it.
        if (!CameraUtils.CameraIs2D)
            MusicOn(sourceTrapBeat);
    }

    void MuteAllMusic()
    {
        // sourceSingleBar is left alone; SetupAudio muted it and nothing in this class unmutes it.
        MusicOff(sourceMainBeat);
        MusicOff(sourceTrapBeat);
    }

    void MusicOn(AudioSource audio)
    {
        audio.mute = false;
    }

    void MusicOff(AudioSource audio)
    {
        audio.mute = true;
    }
}
