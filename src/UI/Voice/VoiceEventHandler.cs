/*
 * Connects game events to sound. Each configured voice event id gets its own handler that plays a
 * one-shot clip near the camera's listener, and event 16102 switches the looping background track
 * by id. The background AudioSource and its GameObject are static, so every instance shares one
 * source parented under the CameraController, and the static SetMusic and button helpers act on
 * it. Enable flags and volumes are read from the PlayerPrefs keys Voice, VoiceVolume, Music and
 * MusicVolume on each call, so setting changes apply without re-registering.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using Lannono.View;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Voice
{
    public class VoiceEventHandler
    {
        private AudioListener _listen;

        /// <summary>
        /// Keeps each registered closure so the finalizer can remove the same delegate instance for
        /// each voice id.
        /// </summary>
        private Dictionary<int, System.Action<object>> _handlerDic = new Dictionary<int, System.Action<object>>();

        private static AudioSource _audio;

        private static GameObject _audioSource;

        public VoiceEventHandler()
        {
            CreateAudioSource();
            _listen = SingletonBehaviour<CameraController>.Instance.MainCamera.gameObject.GetComponent<AudioListener>();
            foreach (KeyValuePair<int, string> voice in AudioHash.GetVoices())
            {
                // The foreach variable is captured per iteration, so each closure plays its own
                // key's clip.
                _handlerDic[voice.Key] = delegate
                {
                    VoiceHandleEvent(voice.Key);
                };
                EvtDispatcher.Register(voice.Key, _handlerDic[voice.Key]);
            }
            EvtDispatcher.Register(16102, BGMHandleEvent);
        }

        public void Start()
        {
            // Plays the background track for the current scene's id directly, without waiting for
            // event 16102.
            BGMHandleEvent(Singleton<Logic.Fight.Scene>.Instance.Id);
        }

        private void VoiceHandleEvent(int id)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so event voices stay silent until
            // Voice is stored as non-zero, as PlayButtonVoice does on first use.
            if (PlayerPrefs.GetInt("Voice") != 0)
            {
                string voicePath = AudioHash.GetVoicePath(id);
                // An empty path means the id has no clip, and nothing plays.
                if (!(voicePath == ""))
                {
                    AudioSource.PlayClipAtPoint(ResourceMgr.Load<AudioClip>("Audio/Effect/" + voicePath), _listen.transform.position + Vector3.up, PlayerPrefs.GetFloat("VoiceVolume"));
                }
            }
        }

        private void BGMHandleEvent(object id)
        {
            if (PlayerPrefs.GetInt("Music") != 0)
            {
                PlayBackgroundMusic(AudioHash.GetBGMPath((int)id));
            }
        }

        /// <summary>
        /// Reuses the static GameObject if it still exists and adds an AudioSource only when it
        /// lacks one, so repeated construction does not create duplicate sources.
        /// </summary>
        private static void CreateAudioSource()
        {
            if (_audioSource == null)
            {
                _audioSource = new GameObject("AudioSource");
                Lannono.UI.Base.Utils.SetParent(SingletonBehaviour<CameraController>.Instance.transform, _audioSource.transform);
            }
            _audio = _audioSource.GetComponent<AudioSource>();
            if (_audio == null)
            {
                _audio = _audioSource.AddComponent<AudioSource>();
            }
        }

        /// <summary>
        /// Runs only at garbage collection and looks up each id from AudioHash.GetVoices in
        /// _handlerDic, so the voice ids must match those seen at construction.
        /// </summary>
        ~VoiceEventHandler()
        {
            foreach (KeyValuePair<int, string> voice in AudioHash.GetVoices())
            {
                EvtDispatcher.Remove(voice.Key, _handlerDic[voice.Key]);
            }
            EvtDispatcher.Remove(16102, BGMHandleEvent);
        }

        private static void PlayBackgroundMusic(string path)
        {
            _audio.clip = ResourceMgr.Load<AudioClip>("Audio/" + path);
            _audio.loop = true;
            _audio.volume = PlayerPrefs.GetFloat("MusicVolume");
            _audio.Play();
        }

        public static void SetMusic()
        {
            if (PlayerPrefs.GetInt("Music") != 0)
            {
                _audio.UnPause();
                _audio.volume = PlayerPrefs.GetFloat("MusicVolume");
            }
            else
            {
                _audio.Pause();
            }
        }

        public static void SetButtonVoice(Transform transform)
        {
            List<Button> list = new List<Button>();
            Lannono.UI.Base.Utils.GetComponentsInChildren(transform.transform, list);
            foreach (Button item in list)
            {
                item.onClick.AddListener(PlayButtonVoice);
            }
        }

        public static void PlayButtonVoice()
        {
            // Missing Voice and VoiceVolume keys are set to on and full volume before the click
            // sound plays.
            if (!PlayerPrefs.HasKey("Voice"))
            {
                PlayerPrefs.SetInt("Voice", 1);
            }
            if (PlayerPrefs.GetInt("Voice") != 0)
            {
                if (!PlayerPrefs.HasKey("VoiceVolume"))
                {
                    PlayerPrefs.SetFloat("VoiceVolume", 1f);
                }
                AudioSource.PlayClipAtPoint(ResourceMgr.Load<AudioClip>("Audio/Effect/UI/sound1001"), SingletonBehaviour<CameraController>.Instance.MainCamera.transform.position + Vector3.up, PlayerPrefs.GetFloat("VoiceVolume"));
            }
        }
    }
}
