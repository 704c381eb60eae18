/*
 * Plays a game's sound effects, music and ambient audio through one MonoBehaviour instance reached
 * via the static Instance. It uses three AudioSources assigned in the inspector (one-shot SFX,
 * music, ambient). In Awake it also adds three pools of AudioSources to its GameObject: looping
 * effects addressed by a returned index, one-off effects that refuse to overlap the same clip, and
 * exclusive channels addressed by a caller-chosen index. Awake restores the stored music and SFX
 * volumes from PlayerPrefs. SFX volume and master pitch changes are pushed to every pooled source.
 */
using UnityEngine;

namespace StemFramework.Sound
{
	public class SoundManager : MonoBehaviour 
	{
		/// <summary>
		/// Set to the component in Awake and cleared in OnDestroy; a second SoundManager waking
		/// later replaces the reference.
		/// </summary>
		private static SoundManager _instance;
		public static SoundManager Instance 
		{
			get{return _instance;}
			private set{_instance = value;}
		}
		
		/// <summary>
		/// Assigned in the inspector; the SFX source plays one-shots, and its current volume is the
		/// base for SetSFXChannelVolume.
		/// </summary>
		public AudioSource _SFXAudioSource = null;
		public AudioSource _musicAudioSource = null;
		public AudioSource _ambientAudioSource = null;
		/// <summary>
		/// Read only once in Awake to size the pools, so later edits do not resize them; a negative
		/// value makes the array creation throw.
		/// </summary>
		public int maxSFXLoopAudioSources;
		public int maxSFXSingleAudioSources;
		public int maxSFXChannelAudioSources;
		
		/// <summary>
		/// Filled in Awake with components added to this GameObject; a loop pool index is the
		/// handle that PlaySFXLoop returns and that SetSFXLoopPitch and StopSFXLoop take.
		/// </summary>
		private AudioSource[] _SFXLoopAudioPool = null;
		private AudioSource[] _SFXSingleAudioPool = null;
		private AudioSource[] _SFXChannelAudioPool = null;
		public AudioClip defaultButtonClickSFX;
		
		/// <summary>
		/// PlayerPrefs keys read in Awake to restore volumes.
		/// </summary>
		public const string SFX_VOLUME_KEY = "sfxVolume";
		public const string MUSIC_VOLUME_KEY = "musicVolume";
		
		private void Awake()
		{
			// Music and ambient sources must already be assigned, or these first accesses throw.
			Instance = this;
			_musicAudioSource.loop = true;
			_ambientAudioSource.loop = true;
			
			_SFXLoopAudioPool = new AudioSource[maxSFXLoopAudioSources];
			_SFXSingleAudioPool = new AudioSource[maxSFXSingleAudioSources];
			_SFXChannelAudioPool = new AudioSource[maxSFXChannelAudioSources];
			
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
			{
				// Only loop pool sources get loop set here; channel sources have loop set on each
				// PlaySFXChannel call.
				_SFXLoopAudioPool[i] = this.gameObject.AddComponent<AudioSource>();
				_SFXLoopAudioPool[i].loop = true;
			}
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
				_SFXSingleAudioPool[i] = this.gameObject.AddComponent<AudioSource>();
			for(int i = 0; i < _SFXChannelAudioPool.Length; i++)
				_SFXChannelAudioPool[i] = this.gameObject.AddComponent<AudioSource>();
			
			// A stored value is applied; when the key is missing, 1 is stored but not applied, so
			// the sources keep their inspector volume.
			if(PlayerPrefs.HasKey(MUSIC_VOLUME_KEY))
			{
				float vol = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY);
				SetMusicVolume(vol);
			}
			else
				PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, 1);
			// Applied through SetSFXVolume, so the ambient source and every pool get the stored
			// SFX volume too.
			if(PlayerPrefs.HasKey(SFX_VOLUME_KEY))
			{
				float vol = PlayerPrefs.GetFloat(SFX_VOLUME_KEY);
				SetSFXVolume(vol);
			}
			else
				PlayerPrefs.SetFloat(SFX_VOLUME_KEY, 1);
		}
		
		public void ShowDebugMessages()
		{
			// Checks the static instance, not this component.
			if(Instance != null)
			{
				Debug.LogWarning("***************SOUND DEBUG MESSAGES BEGIN***************");
				Debug.Log("_SFXAudioSource = "+_SFXAudioSource.volume);
				Debug.Log("_musicAudioSource = "+_musicAudioSource.volume);
				Debug.Log("_ambientAudioSource = "+_ambientAudioSource.volume);
				
				for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
					Debug.Log("_SFXLoopAudioPool["+i+"] = "+_SFXLoopAudioPool[i].volume);
				for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
					Debug.Log("_SFXSingleAudioPool["+i+"] = "+_SFXSingleAudioPool[i].volume);
				for(int i = 0; i < _SFXChannelAudioPool.Length; i++)
					Debug.Log("_SFXChannelAudioPool["+i+"] = "+_SFXChannelAudioPool[i].volume);
				
				if(PlayerPrefs.HasKey(MUSIC_VOLUME_KEY))
					Debug.Log("PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY) = "+PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY));
				else
					Debug.Log("MUSIC_VOLUME_KEY not found!");
				if(PlayerPrefs.HasKey(SFX_VOLUME_KEY))
					Debug.Log("PlayerPrefs.GetFloat(SFX_VOLUME_KEY) = "+PlayerPrefs.GetFloat(SFX_VOLUME_KEY));
				else
					Debug.Log("SFX_VOLUME_KEY not found!");
				
				Debug.LogWarning("***************SOUND DEBUG MESSAGES END***************");
			}
		}
		
//===================================================SFX====================================================
		public void PlaySFX(AudioClip clip, float pitch = 1)
		{
			// The pitch stays on the shared SFX source, so later one-shots, including
			// PlayDefaultClickSFX, use it as well.
			_SFXAudioSource.pitch = pitch;
			_SFXAudioSource.PlayOneShot(clip);
		}
		
		public int PlaySFXLoop(AudioClip clip, float pitch = 1)
		{
			// The first idle slot is used and its index returned as the handle; -1 means every
			// loop slot is busy and nothing plays.
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
			{
				if(!_SFXLoopAudioPool[i].isPlaying)
				{
					_SFXLoopAudioPool[i].clip = clip;
					_SFXLoopAudioPool[i].pitch = pitch;
					_SFXLoopAudioPool[i].Play();
					return i;
				}
			}
			return -1;
		}
		
		public void SetSFXLoopPitch(int audioSourceIndex, float pitch)
		{
			// The index is not checked, so passing the -1 returned by a full pool throws here.
			_SFXLoopAudioPool[audioSourceIndex].pitch = pitch;
		}
		
		public void PlaySFXSingle(AudioClip clip, float pitch = 1)
		{
			// The first pass drops the request if this clip is already sounding on any slot; the
			// second takes the first idle slot, and if every slot is busy the clip is not played.
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
			{
				if(clip == _SFXSingleAudioPool[i].clip && _SFXSingleAudioPool[i].isPlaying)
					return;
			}
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
			{
				if(!_SFXSingleAudioPool[i].isPlaying)
				{
					_SFXSingleAudioPool[i].clip = clip;
					_SFXSingleAudioPool[i].pitch = pitch;
					_SFXSingleAudioPool[i].Play();
					return;
				}
			}
		}
		
		public void StopSFXLoop(int audioSourceIndex)
		{
			// Negative handles are ignored, so a -1 from PlaySFXLoop can be passed back unchanged.
			if(audioSourceIndex >= 0)
				_SFXLoopAudioPool[audioSourceIndex].Stop();
		}
		
		public void StopAllSFXLoops()
		{
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
				_SFXLoopAudioPool[i].Stop();
		}
		
		//channels are exclusive audio sources. do not overlap sounds on the same channel
		public void PlaySFXChannel(int channelIndex, AudioClip clip, float pitch = 1, bool loop = false, float startTime = 0)
		{
			// An out-of-range index and a request for the clip already playing on that channel do
			// nothing; a different clip on a busy channel cuts off the current one.
			if(channelIndex < 0 || channelIndex >= _SFXChannelAudioPool.Length || (clip == _SFXChannelAudioPool[channelIndex].clip && _SFXChannelAudioPool[channelIndex].isPlaying))
				return;
			_SFXChannelAudioPool[channelIndex].Stop();
			_SFXChannelAudioPool[channelIndex].clip = clip;
			_SFXChannelAudioPool[channelIndex].pitch = pitch;
			_SFXChannelAudioPool[channelIndex].loop = loop;
			// Time is set before Play so playback starts at startTime; with PauseSFXChannel, a
			// pause returning 3.2 followed by PlaySFXChannel(ch, clip, startTime: 3.2) continues
			// from 3.2 seconds.
			_SFXChannelAudioPool[channelIndex].time = startTime;
			_SFXChannelAudioPool[channelIndex].Play();
		}
		
		public void StopSFXChannel(int channelIndex)
		{
			if(channelIndex < 0 || channelIndex >= _SFXChannelAudioPool.Length)
				return;
			_SFXChannelAudioPool[channelIndex].Stop();
		}
		
		public float PauseSFXChannel(int channelIndex)
		{
			// An invalid index returns 0, the clip start.
			float curTime = 0;
			if(channelIndex >= 0 && channelIndex < _SFXChannelAudioPool.Length)
			{
				curTime = _SFXChannelAudioPool[channelIndex].time;
				_SFXChannelAudioPool[channelIndex].Pause();
				return curTime;
			}
			return curTime;
		}
		//sets volume to multiple of SFX volume. volume value should be between 0 and 1.
		public void SetSFXChannelVolume(int channelIndex, float volume)
		{
			if(channelIndex >= 0 && channelIndex < _SFXChannelAudioPool.Length)
			{
				// Scales the SFX source's volume at call time, e.g. 0.8 × 0.5 = 0.4; a later
				// SetSFXVolume overwrites it with the plain SFX value.
				_SFXChannelAudioPool[channelIndex].volume = _SFXAudioSource.volume*volume;
			}
		}
		
		public float GetSFXChannelProgress(int channelIndex)
		{
			// A paused channel counts as not playing and gives -1; otherwise the result is the
			// fraction played, e.g. 1.5 s into a 6 s clip gives 0.25.
			if(channelIndex < 0 || channelIndex >= _SFXChannelAudioPool.Length || !_SFXChannelAudioPool[channelIndex].isPlaying)
				return -1;
			return _SFXChannelAudioPool[channelIndex].time/_SFXChannelAudioPool[channelIndex].clip.length;
		}
		
		//===================================================Music====================================================
		public void PlayMusic(AudioClip clip)
		{
			// A new clip stops the old one and starts itself; the same clip is restarted only if
			// stopped, so calling this each frame does not restart it.
			if(clip != _musicAudioSource.clip)
			{
				_musicAudioSource.Stop();
				_musicAudioSource.clip = clip;
				_musicAudioSource.Play();
			}
			else if(!_musicAudioSource.isPlaying)
				_musicAudioSource.Play();
		}
		
		public void PlayAmbient(AudioClip clip)
		{
			if(clip != _ambientAudioSource.clip)
			{
				_ambientAudioSource.Stop();
				_ambientAudioSource.clip = clip;
				_ambientAudioSource.Play();
			}
			else if(!_ambientAudioSource.isPlaying)
				_ambientAudioSource.Play();
		}
		
		public void StopMusic()
		{
			_musicAudioSource.Stop();
		}
		
		public void StopAmbient()
		{
			_ambientAudioSource.Stop();
		}
		
		public void StopSFX()
		{
			_SFXAudioSource.Stop();
		}
		
		//===================================================Misc====================================================
		public void PlayDefaultClickSFX()
		{
			// Does nothing without a default clip, and plays at whatever pitch the SFX source was
			// last given.
			if(defaultButtonClickSFX != null)
				_SFXAudioSource.PlayOneShot(defaultButtonClickSFX);
		}
		
		public void SetMasterVolume(float volume)
		{
			// Music and SFX get the same value; no separate master level is kept.
			SetMusicVolume(volume);
			SetSFXVolume(volume);
		}
		
		public void SetMasterPitch(float pitch)
		{
			// The ambient source is not included and keeps its pitch.
			_musicAudioSource.pitch = pitch;
			_SFXAudioSource.pitch = pitch;
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
				_SFXLoopAudioPool[i].pitch = pitch;
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
				_SFXSingleAudioPool[i].pitch = pitch;
			for(int i = 0; i < _SFXChannelAudioPool.Length; i++)
				_SFXChannelAudioPool[i].pitch = pitch;
		}
		
		public void SetMusicVolume(float volume)
		{
			_musicAudioSource.volume = volume;
		}
		
		public void SetSFXVolume(float volume)
		{
			// Ambient follows the SFX volume, not music, and every channel's volume is
			// overwritten, dropping any SetSFXChannelVolume scaling.
			_SFXAudioSource.volume = volume;
			_ambientAudioSource.volume = volume;
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
				_SFXLoopAudioPool[i].volume = volume;
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
				_SFXSingleAudioPool[i].volume = volume;
			for(int i = 0; i < _SFXChannelAudioPool.Length; i++)
				_SFXChannelAudioPool[i].volume = volume;
		}
		
		public void Mute()
		{
			SetMusicVolume(0);
			SetSFXVolume(0);
		}
		
		public void UnMute()
		{
			// Restores both levels to 1, not to the values before Mute.
			SetMusicVolume(1);
			SetSFXVolume(1);
		}
		
		private void OnDestroy()
		{
			// Destroys the inspector-assigned source components as well as the pooled ones, then
			// clears Instance.
			_musicAudioSource.Stop();
			Destroy(_musicAudioSource);
			
			_SFXAudioSource.Stop();
			Destroy(_SFXAudioSource);
			
			_ambientAudioSource.Stop();
			Destroy(_ambientAudioSource);
			
			for(int i = 0; i < _SFXLoopAudioPool.Length; i++)
			{
				_SFXLoopAudioPool[i].Stop();
				Destroy(_SFXLoopAudioPool[i]);
			}
			for(int i = 0; i < _SFXSingleAudioPool.Length; i++)
			{
				_SFXSingleAudioPool[i].Stop();
				Destroy(_SFXSingleAudioPool[i]);
			}
			for(int i = 0; i < _SFXChannelAudioPool.Length; i++)
			{
				_SFXChannelAudioPool[i].Stop();
				Destroy(_SFXChannelAudioPool[i]);
			}
			Instance = null;
		}
	}
}
