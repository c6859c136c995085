namespace Lannono.Proto.FM
{
    /// <summary>
    /// A UI effect (key).
    /// </summary>
    public class UiEffectData
    {
        public string key = "";
        public string fx_path = "";
        public float fx_scale_x;
        public float fx_scale_y;
        public float fx_scale_z;
    }

    /// <summary>
    /// An effect played on a UI event (id).
    /// </summary>
    public class UiFxData
    {
        public int id;
        public string fx_path = "";
        public float fx_scale;
        public float fx_time;
    }

    /// <summary>
    /// A sound: type 1 is the voice of an event (id), type 2 the music of a scene (id).
    /// </summary>
    public class AudioData
    {
        public int id;
        public int type;
        public string path = "";
    }
}
