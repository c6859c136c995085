using System.Collections.Generic;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The sounds: the voice played on an event and the music of a scene.
    /// </summary>
    public static class AudioHash
    {
        private const int VoiceType = 1;
        private const int BGMType = 2;

        private static Dictionary<int, string> _voices = new Dictionary<int, string>();
        private static Dictionary<int, string> _bgms = new Dictionary<int, string>();

        internal static void Load()
        {
            _voices = new Dictionary<int, string>();
            _bgms = new Dictionary<int, string>();
            foreach (var unit in WrapperMgr.Read<AudioData>("AudioHash"))
            {
                if (unit.type == VoiceType)
                {
                    _voices[unit.id] = unit.path;
                }
                else if (unit.type == BGMType)
                {
                    _bgms[unit.id] = unit.path;
                }
            }
        }

        /// <summary>
        /// Each event id that plays a voice, with the voice's path.
        /// </summary>
        public static Dictionary<int, string> GetVoices()
        {
            return _voices;
        }

        /// <summary>
        /// The voice of the event, or "" when it has none.
        /// </summary>
        public static string GetVoicePath(int id)
        {
            string path;
            return _voices.TryGetValue(id, out path) ? path : "";
        }

        /// <summary>
        /// The music of the scene, or "" when it has none.
        /// </summary>
        public static string GetBGMPath(int sceneId)
        {
            string path;
            return _bgms.TryGetValue(sceneId, out path) ? path : "";
        }
    }
}
