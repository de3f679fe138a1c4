/*
 * Plays one-shot sound effects from a pool of 30 AudioSource objects and runs one looping music
 * track through a low-pass filter. InitAudio must run first: it loads each effect clip from
 * Resources by its lowercased enum name, scales the volumes, builds the pool and adds the music
 * source. UpdateAudio, called per frame, counts effect cooldowns down and caches the first idle
 * source in a_open, which PlaySound uses and refreshes. Music volume is set per track, and
 * GetSpectrumData turns the playing music into eight weighted frequency bands.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Audio;
using Ralvelia;

/// <summary>
/// Pool of MAX_SOURCES reusable AudioSources. Effect tables are indexed by SoundEffect, with num
/// as the count.
/// </summary>
public class UnityAudioLayer : MonoBehaviour
{

    // ------------------------------
    // Public variables


    public bool debug_sounds;
    public Vector3 camera_pos;


    // ------------------------------
    // Private variables


    const int MAX_SOURCES = 30;
    private int a_open;

    public RGame game;
    public AudioMixerGroup amg;

    // ------------------------------
    // Volume variables


    public static float SOUND_VOLUME_MODIFIER = 0.8f;
    public static float MUSIC_VOLUME_MODIFIER = 0.7f;

    // ------------------------------
    // Sound FX


    private AudioClip[] sound_effects = new AudioClip[(int)SoundEffect.num];
    private string[] sound_effect_names = new string[(int)SoundEffect.num];
    private float[] sound_effects_volume = new float[(int)SoundEffect.num];
    private float[] sound_effects_pitch_amt = new float[(int)SoundEffect.num];
    private float[] sound_effects_cooldown = new float[(int)SoundEffect.num];
    private int[] sound_effects_variants = new int[(int)SoundEffect.num];

    AudioSource[] a_source = new AudioSource[MAX_SOURCES];
    GameObject[] a_object = new GameObject[MAX_SOURCES];
    public float volume_fx = 1;

    public void InitSoundFX()
    {

        // INIT Effect values here. This is called after default is set
    }

    public AudioClip GetClip(int idx)
    {
        return sound_effects[idx];
    }

    public void InitAudio()
    {
        InitVolumeLevels();
        for (int i = 0; i < MAX_SOURCES; i++)
        {
            a_object[i] = new GameObject("ZZ_AUDIO" + i);
            a_source[i] = a_object[i].AddComponent<AudioSource>();
            a_source[i].outputAudioMixerGroup = amg;

        }
        InitMusic();
        UpdateCamera(Vector2.zero);
    }

    public void UpdateCamera(Vector2 v)
    {
        if (float.IsNaN(camera_pos.x) || float.IsNaN(camera_pos.y)) return;
        camera_pos.x = v.x;
        camera_pos.y = -v.y;
    }

    public void InitVolumeLevels()
    {
        for (int i = 0; i < (int)SoundEffect.num; i++)
        {
            sound_effect_names[i] = ((SoundEffect)i).ToString().ToLower();
            sound_effects[i] = (AudioClip)Resources.Load("SoundFX/" + sound_effect_names[i]);
            sound_effects_volume[i] = 1.0f;
            sound_effects_pitch_amt[i] = 0f;
            sound_effects_cooldown[i] = 0f;
            sound_effects_variants[i] = 0;
        }
        // Overrides come after the defaults and before the modifier, so an override of 0.9 ends at
        // 0.9 * 0.8 = 0.72.
        InitSoundFX();
        for (int j = 0; j < (int)SoundEffect.num; j++)
        {
            sound_effects_volume[j] *= SOUND_VOLUME_MODIFIER;
        }

    }

    /// <summary>
    /// If it is called from InitSoundFX, vol is later multiplied by SOUND_VOLUME_MODIFIER; if it is
    /// called after InitVolumeLevels, vol is stored without that 0.8 factor.
    /// </summary>
    public void InitSFX(int idx, float vol = 1f, float pitch = 0f)
    {
        sound_effects_volume[idx] = vol;
        sound_effects_pitch_amt[idx] = pitch;
        sound_effects_variants[idx] = 0;
    }

    public void UpdateAudio()
    {
        for (int j = 0; j < (int)SoundEffect.num; j++)
        {
            if (sound_effects_cooldown[j] > 0)
            {
                // Values can go below zero, because CanPlaySoundWithCooldown only tests <= 0.
                // Example: if each call subtracts 0.0167, a cooldown of 0.1 ends after six calls.
                sound_effects_cooldown[j] -= RGame.FRAMETIME_ACTUAL;
            }
        }
        FindNextOpenAudioSlot();
    }

    public void FindNextOpenAudioSlot()
    {
        a_open = -1;
        for (int i = 0; i < MAX_SOURCES; i++)
        {
            if (!a_source[i].isPlaying)
            {
                a_open = i;
                return;
            }
        }
    }

    /// <summary>
    /// Arms the cooldown only when it succeeds, so repeated calls inside the window return false
    /// without extending it.
    /// </summary>
    public bool CanPlaySoundWithCooldown(int effect, float cooldown)
    {
        if (sound_effects_cooldown[effect] <= 0)
        {
            sound_effects_cooldown[effect] = cooldown;
            return true;
        }
        return false;
    }

    public void KillAllSounds()
    {
        for (int i = 0; i < MAX_SOURCES; i++)
        {
            if (a_source[i].isPlaying == true)
            {
                a_source[i].Stop();
            }
        }
    }

    /// <summary>
    /// idx is a value returned by PlayCue or PlayCuePos; the -1 they return when no source was free
    /// is ignored here.
    /// </summary>
    public void StopSound(int idx)
    {
        if (idx > -1 && a_source[idx].isPlaying == true)
        {
            a_source[idx].Stop();
        }
    }

    /// <summary>
    /// Returns the pool index used, or -1 when all 30 sources are playing; the rescan here covers
    /// sources that finished since the last UpdateAudio.
    /// </summary>
    int PlaySound(int effect, float pan, float vol, float pitch)
    {
        if (a_open < 0)
        {
            FindNextOpenAudioSlot();
            if (a_open < 0)
            {
                return -1;
            }
        }
        int ret = a_open;
		a_object[ret].transform.position = camera_pos;
        a_source[ret].clip = sound_effects[effect];
        a_source[ret].volume = vol;
        a_source[ret].loop = false;
        // pitch is an offset: 0 plays at normal speed and 0.2 plays at 1.2.
        a_source[ret].pitch = 1 + pitch;
        a_source[ret].panStereo = pan;
        a_source[ret].Play();
        FindNextOpenAudioSlot();
        return ret;
    }

    public int PlayCuePos(int effect, Vector2 pos, float vol = 1f, float pitch = 0f)
    {
		// Pan grows with horizontal distance from camera_pos: a sound 125 units to its right gets
		// 0.5, and one 125 units to its left gets -0.5.
		float pan = (pos.x-camera_pos.x)*0.004f;
		pitch += sound_effects_pitch_amt[effect];
		// Volume combines the per-effect level, which already includes the 0.8 modifier, with the
		// caller's vol and volume_fx. A default level, vol 0.5 and volume_fx 1 give 0.8 * 0.5 * 1
		// = 0.4.
		return PlaySound (effect, pan, sound_effects_volume [effect] * vol * volume_fx, pitch);
	}

    public int PlayCue(int effect, float vol = 1f, float pitch = 0f)
    {
        pitch += sound_effects_pitch_amt[effect];
        return PlaySound(effect, 0, sound_effects_volume[effect]*vol*volume_fx, pitch);
    }

    // VOLUME LEVEL = 0-1
    public int PlayCuePitchedVolume(int effect, float pitch, float volume)
    {
        return PlayCue(effect, volume, pitch);
    }

    // ------------------------------ MUSIC

    // Default Music

    public bool music_enabled = true;

    public AudioClip[] music_clips = new AudioClip[(int)Music._NULL];
    public AudioSource music_source;
    public AudioLowPassFilter music_filter;

    public int prev_track;
    public int current_track;

    private float[] music_clips_volume = new float[(int)Music._NULL];

    public float current_filter;

    public float[] vol_bands = new float[8];
    public float[] spect_samples = new float[512];
    public int[] vol_samples = new int[] { 2, 4, 8, 16, 32, 64, 128, 256 };
    public float[] band_multiplier = new float[] { 1.3f, 0.9f, 1.0f, 1.1f, 1.2f, 1.1f, 1.0f, 1.0f };

    public float low_vol_avg;
    public float high_vol_avg;

    public void InitMusic()
    {
        music_source = gameObject.AddComponent<AudioSource>();
        music_filter = gameObject.AddComponent<AudioLowPassFilter>();
        music_source.priority = 0;
        InitMusicVolume();
        current_track = -1;
    }
    
    public void InitMusicVolume()
    {
         // Tracks not set here keep 0 and stay silent; after the loop the menu track plays at 0.45
         // * 0.7 = 0.315.
         music_clips_volume[(int)Music.menu] = 0.45f;
         music_clips_volume[(int)Music.action] = 0.4f;
         music_clips_volume[(int)Music.puzzle] = 0.4f;
         music_clips_volume[(int)Music.combat] = 0.42f;
         music_clips_volume[(int)Music.result_fail] = 0.38f;
         music_clips_volume[(int)Music.result_success] = 0.42f;

        for (int i = 0; i < (int)Music._NULL; i++)
        {
            music_clips_volume[i] *= MUSIC_VOLUME_MODIFIER;
        }
    }

    public void PlayCurrentTrack()
    {
        if (music_enabled)
        {
            if (music_source.isPlaying)
            {
                music_source.Stop();
            }
            music_source.clip = music_clips[current_track];
            // Stored on the game as the sample index 22050 samples before the clip's end.
            game.last_sample_pos = music_clips[current_track].samples - 22050;
            music_source.volume=music_clips_volume[current_track];
            music_source.timeSamples = 0;
            music_source.loop = true;
            music_source.priority = 0;
            music_source.Play();
            AdjustMusicFilter(current_filter);
        }
        else
        {
            if (music_source.isPlaying)
            {
                music_source.Stop();
            }
        }
    }

    public void StopMusic()
    {
        if (music_source.isPlaying)
        {
            music_source.Stop();
        }

    }

    public void AdjustMusicVolume(float volume)
    {        
        if (current_track > -1 && music_source != null)
        {
            // volume scales the track's own base level rather than replacing it; 0.5 on the menu
            // track gives 0.315 * 0.5 = 0.1575.
            music_source.volume = music_clips_volume[current_track] * volume;
        }
    }

    public void GetSpectrumData()
    {
        // Fills 512 bins from channel 0; the bands below consume them in order, 2 + 4 + ... + 256
        // = 510, so the last two bins are never read.
        music_source.GetSpectrumData(spect_samples, 0, FFTWindow.Hamming);

        int count;
        int idx = 0;
        float mult = 1f;

		low_vol_avg = 0f;
		high_vol_avg = 0f;

        for (int i = 0; i < 8; i++)
        {
            vol_bands[i] = 0f;
            count = vol_samples[i];

            for (int j = 0; j < count; j++)
            {
                vol_bands[i] += spect_samples[idx] * mult;
                idx++;
            }
            vol_bands[i] *= band_multiplier[i];
            // Each band weights its bins 1.7 times more than the previous band, giving 1, 1.7,
            // 2.89 and so on, before band_multiplier is applied.
            mult *= 1.7f;


			// low_vol_avg and high_vol_avg hold the sums of bands 0-3 and 4-7, not their means.
			if(i<4)
				low_vol_avg+=vol_bands[i];
			else
				high_vol_avg+=vol_bands[i];

        }
    }

    public void AdjustMusicFilter(float filter)
    {
        if (music_source == null) return;
        // current_filter eases toward filter on each call: down by 0.05 and up by 0.1, each scaled
        // by RGame.FRAMETIME_RATIO and never past the target. Example: going from 0 toward 1 with
        // a ratio of 1 takes ten calls.
        if (filter < current_filter)
        {
            current_filter = Mathf.Max(current_filter - 0.05f * RGame.FRAMETIME_RATIO, filter);
            current_filter = Mathf.Max(0, current_filter);
        }
        else
        {
            current_filter = Mathf.Min(current_filter + 0.1f * RGame.FRAMETIME_RATIO, filter);
        }
        // Cutoff runs from 21000 Hz when Sinerp gives 0 down to 1500 Hz when it gives 1; resonance
        // and pitch move linearly, so a filter value of 1 sets pitch to 0.6.
        music_filter.cutoffFrequency = 21000f - Mathfx.Sinerp(0, 1, Mathf.Clamp01(current_filter)) * 19500f;
        music_filter.lowpassResonanceQ = 1f + current_filter * 0.5f;
        music_source.pitch = 1 - current_filter * 0.4f;
    }

    public void PauseMusic()
    {
        if (music_source != null)
        {
            music_source.Pause();
        }
    }

    public void UnPauseMusic()
    {
        if (music_source != null)
        {
            if (!music_source.isPlaying)
            {
                music_source.Play();
            }
        }
    }

    public void PlayMusic(int track, bool force = false)
    {
		// Repeat requests for the playing track are ignored unless force is set, so callers can
		// request music every frame without restarting it.
		if (track != current_track || force) {
			prev_track = current_track;
			current_track = track;
			PlayCurrentTrack ();
		}
    }

}
