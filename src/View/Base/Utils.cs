/*
 * Static helpers for view code, keeping no state of their own. They cover hierarchy search, layers
 * and parenting, and quality colors read from language strings. They also build coin and color
 * strings and equipment prefab paths, play voice clips, letterbox and capture cameras, and set
 * scene lights from saved settings. The rest convert between protocol and Unity vectors, packed
 * ids and Unix times.
 */
using System;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.Base;
using Lannono.View;

namespace Lannono.View.Base
{
    public static class Utils
    {

        /// <summary>
        /// Depth-first and pre-order: the root itself is checked first, then the first match in
        /// child order wins; a null root gives null.
        /// </summary>
        public static Transform FindChildRecursively(this Transform root, string name)
        {
            if (root != null)
            {
                if (root.name == name)
                {
                    return root;
                }

                for (int i = 0; i < root.childCount; i++)
                {
                    Transform child = FindChildRecursively(root.GetChild(i), name);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        public static void SetLayer(this Transform tf, string layerName)
        {
            // Applied to the whole subtree, every node getting the same layer.
            tf.gameObject.layer = LayerMask.NameToLayer(layerName);
            for (int i = 0; i < tf.childCount; i++)
            {
                SetLayer(tf.GetChild(i), layerName);
            }
        }

        public static void SetLayer(this GameObject go, string layerName)
        {
            SetLayer(go.transform, layerName);
        }

        public static void SetParent2(this Transform parent, Transform child)
        {
            // Local position, rotation and scale are then reset, so the child sits at the parent's
            // origin whatever its previous world transform.
            child.SetParent(parent);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }

        public static void DestroyChilds(Transform node)
        {
            // GameObject.Destroy takes effect only at the end of the frame, so childCount and the
            // indexes stay valid during the loop; view objects bound in each child's tree are
            // queued for destruction first.
            for (int i = 0; i < node.childCount; i++)
            {
                Transform t = node.GetChild(i);
                ViewHotFixBaseMgr.Instance.DestroyChilds(t);
                GameObject.Destroy(t.gameObject);
            }
        }

        public static void GetQuality(int quality, Image image)
        {
            // Values 0 through ColorRed get a color; anything else hides the image. The color
            // branch does not set enabled, so an image hidden by an earlier out-of-range value
            // stays hidden.
            if (quality >= 0 && quality <= (int)ColorT.ColorRed)
            {
                image.color = GetColor(quality);
                return;
            }

            image.enabled = false;
        }

        public static Color GetColor(int color)
        {
            // Each quality color comes from a language string parsed by ToColor; any other value
            // falls back to the white entry.
            switch (color)
            {
                case (int)ColorT.ColorWrite:
                    return ToColor(Language.GetStr("ui_color_qtwhite"));
                    
                case (int)ColorT.ColorGreen:
                    return ToColor(Language.GetStr("ui_color_qtgreen"));

                case (int)ColorT.ColorBlue:
                    return ToColor(Language.GetStr("ui_color_qtblue"));

                case (int)ColorT.ColorPurple:
                    return ToColor(Language.GetStr("ui_color_qtpurple"));

                case (int)ColorT.ColorOrange:
                    return ToColor(Language.GetStr("ui_color_qtorange"));

                case (int)ColorT.ColorRed:
                    return ToColor(Language.GetStr("ui_color_qtred"));
            }

            return ToColor(Language.GetStr("ui_color_qtwhite"));
        }

        public static string GetShortCoinStr(long coin)
        {
            // From 100,000,000 upward the value is divided by 10,000 with truncation and the unit
            // string appended: 123,456,789 gives "12345" plus the unit; smaller values print in
            // full.
            if (coin >= 10000 * 10000)
            {
                return (coin / 10000).ToString() + Language.GetStr("ui_unit_wan");
            }
            else
            {
                return coin.ToString();
            }
        }

        public static string GetColorStr(Color color)
        {
            // Each channel is scaled to 0..255, truncated and written as two lowercase hex digits,
            // alpha last: Color(1, 0.5, 0, 1) gives "#ff7f00ff".
            string colorStr = "#" + Convert.ToString((int)(color.r * 255f), 16).PadLeft(2, '0') +
                Convert.ToString((int)(color.g * 255f), 16).PadLeft(2, '0') +
                Convert.ToString((int)(color.b * 255f), 16).PadLeft(2, '0') +
                Convert.ToString((int)(color.a * 255f), 16).PadLeft(2, '0');
            return colorStr;
        }

        public static Color ToColor(string color)
        {
            if (color == null || "".Equals(color) || string.IsNullOrEmpty(color))
            {
                return Color.white;
            }

            // Expects at least three '#'-separated hex fields for red, green and blue; extra
            // fields are ignored and alpha is always 1. "ff#80#00" gives (1, 0.502, 0), while a
            // "#rrggbbaa" string splits into only two fields and comes back white.
            string[] colors = color.Split('#');
            if (colors.Length < 3)
            {
                return Color.white;
            }

            float r, g;
            float b = 0.0F;

            r = Convert.ToInt32(colors[0], 16);
            g = Convert.ToInt32(colors[1], 16);
            b = Convert.ToInt32(colors[2], 16);

            return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        }

        public static GameObject GenEquipModel(EquipData dEquip, int gender)
        {
            // The instance's whole tree is put on the Role layer.
            GameObject go = ResourceMgr.Instantiate(GetEquipPath(dEquip,gender));
            SetLayer(go, global::LayerName.Role);
            return go;
        }

        public static string GetEquipPath(EquipData dEquip, int gender)
        {
            string path = "Prefabs/Character/Equip/";
            string model = dEquip.model;

            // Only the first wear part names the folder, and its enum name loses its first three
            // characters.
            string partName = ((EquipWearPos)dEquip.wear_part[0]).ToString();
            // For mount equipment (mount not 0), the model name is switched to the wearer's
            // variant, "_HF" for female and "_HM" for male; other equipment keeps its model name.
            if (dEquip.mount != 0 && gender == (int)RoleSex.RoleSexFemale)
            {
                model = model.Replace("_HM", "_HF");
            }
            else if (dEquip.mount != 0 && gender == (int)RoleSex.RoleSexMale)
            {
                model = model.Replace("_HF", "_HM");
            }

            // The Left, Right, 1 and 2 removals apply only to the folder part in parentheses; the
            // model name appended after "/" is left as is.
            return (path + partName.Substring(3)).Replace("Left", string.Empty)
                                                 .Replace("Right", string.Empty)
                                                 .Replace("1", string.Empty)
                                                 .Replace("2", string.Empty) + "/" + model;
        }

        public static void PlayVoice(string path)
        {
            // Plays only when the saved Voice setting is 1; an unset VoiceVolume reads as 0, and a
            // clip that fails to load is skipped silently.
            if (PlayerPrefs.GetInt("Voice") == 1)
            {

                AudioClip sound = ResourceMgr.Load<AudioClip>(path);
                if (sound == null)
                {
                    return;
                }
                float volume = PlayerPrefs.GetFloat("VoiceVolume");
                // The clip plays at the main role's current position.
                AudioSource.PlayClipAtPoint(sound, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position, volume);
            }

        }

        public static void SetCameraRect(Camera ca)
        {
            float rw = 1334;//目标宽高比
            float rh = 750;
            float arw = rw / rh;//目标的宽不变，求的高

            float w = UnityEngine.Screen.width;//获取当前设备的屏幕宽度
            float h = UnityEngine.Screen.height;//获取当前设备的屏幕高度
            float ar = w / h;//获取当前宽高比

            float arcurrent = rh / rw;

            Rect r = new Rect(ca.rect.x, ca.rect.y, ca.rect.width, ca.rect.height); //对应和原相机的一致化
            // Screens wider than 1334:750 get bars left and right, taller ones top and bottom, and
            // an exact match keeps the camera's rect. On 2000x750, the used width is 750 ×
            // 1334/750 = 1334 and v = 1 − 1334/2000 ≈ 0.333, so x ≈ 0.167 and width ≈ 0.667.
            if (ar > arw)//宽度比目标大 //裁减两边
            {
                float arnew = h * arw;//目标的高（高不变，求宽）
                float v = 1.0f - (arnew / w);
                r.x = v * 0.5f;
                r.width = 1.0f - v;
                r.y = 0;
                r.height = 1.0f;
            }
            else if (ar < arw)//宽度比目标小 //裁剪上下
            {
                // On 1334x1000, the used height is 1334 × 750/1334 = 750 and v = 0.25, so y =
                // 0.125 and height = 0.75.
                float arnew = w * arcurrent;//目标的宽（宽不变，求高）
                float v = 1.0f - (arnew / h);
                r.x = 0;
                r.width = 1;
                r.y = v * 0.5f;
                r.height = 1.0f - v;
            }
            ca.rect = r;
        }

        /// <summary>
        /// Renders the camera once into a temporary target the size of sourceRT, then copies the
        /// shotRT region into a new RGB24 texture at (_destX, _destY). Afterwards the camera's
        /// target texture and the active render texture are both set to null; the caller keeps the
        /// returned texture.
        /// </summary>
        public static Texture2D CaptureCamera(ref Camera _camera, Rect sourceRT, Rect shotRT,
            int _destX, int _destY, bool _isCreatePhoto = false, string _path = null)
        {

            //创建一张和sourceRT同等大小的RenderTexture
            RenderTexture renderTexture = new RenderTexture((int)sourceRT.width, (int)sourceRT.height,
                24, RenderTextureFormat.ARGB32);
            _camera.targetTexture = renderTexture;
            //令摄像机拍照，将图片渲染到_camera.targetTexture上
            _camera.Render();
            //将激活的RenderTexture设为当前的相机的targetTexture
            RenderTexture.active = _camera.targetTexture;
            //创建一张用来存储截取图片区域的
            Texture2D shotPhoto = new Texture2D((int)shotRT.width, (int)shotRT.height,
                TextureFormat.RGB24, false);
            //从RenderTexture中读取像素并将其存储到Texture2D中
            shotPhoto.ReadPixels(shotRT, _destX, _destY);
            //保存Texture2D的修改
            shotPhoto.Apply();
            //将相机的targetTexture设为空
            _camera.targetTexture = null;
            //将RenderTexture设为空
            RenderTexture.active = null;
            //删除临时创建的RenderTexture
            GameObject.Destroy(renderTexture);
            //如果_isCreatePhoto为真的话则通过截图存储为整张图片
            if (_isCreatePhoto)
            {
                if (_path == null)
                {
                    // With no path given, the PNG goes to Screenshot.png under StreamingAssets,
                    // replacing any earlier file of that name.
                    _path = Application.streamingAssetsPath + "/Screenshot.png";
                }
                byte[] bytes = shotPhoto.EncodeToPNG();
                string fileName = _path;
                System.IO.File.WriteAllBytes(fileName, bytes);
                Debug.Log(string.Format("截屏了一张照片:\u00A0{0}", fileName));
            }

            return shotPhoto;
        }

        public static void TrunOnLight(string lightName, bool on)
        {
            // The slash path matches an object named lightName whose parent is named Light; if
            // none is found, this is logged and nothing changes.
            GameObject objLight = GameObject.Find("Light/" + lightName);
            if (objLight == null)
            {
                Debug.LogError("没找到   Light/" + lightName);
                return;
            }
            // The found object must carry a Light component.
            objLight.GetComponent<Light>().enabled = on;
        }

        public static void SetLightIntensity(string lightName, float intensity)
        {
            GameObject objLight = GameObject.Find("Light/" + lightName);
            if (objLight == null)
            {
                Debug.LogError("没找到   Light/" + lightName);
                return;
            }
            objLight.GetComponent<Light>().intensity = intensity;
        }

        public static void SetLight(string lightName, Color lightColor, float intensisy)
        {
            GameObject objLight = GameObject.Find("Light/" + lightName);
            if (objLight == null)
            {
                Debug.LogError("没找到   Light/" + lightName);
                return;
            }
            Light light = objLight.GetComponent<Light>();
            light.color = lightColor;
            light.intensity = intensisy;
        }

        public static void SetSceneLight()
        {
            // Settings missing from PlayerPrefs read as Off. For the terrain light, Off disables
            // it, Low only sets intensity to 0.25 without enabling it, and High enables it; other
            // values leave it unchanged.
            int signDetial = PlayerPrefs.GetInt("SignDetial", (int)SystemSetDetialEnum.Off);
            switch (signDetial)
            {
                case (int)SystemSetDetialEnum.Off:
                    TrunOnLight("Light Terrain", false);
                    break;
                case (int)SystemSetDetialEnum.Low:
                    SetLightIntensity("Light Terrain", 0.25f);
                    break;
                case (int)SystemSetDetialEnum.High:
                    TrunOnLight("Light Terrain", true);
                    break;
            }

            int modelDetial = PlayerPrefs.GetInt("ModelDetial", (int)SystemSetDetialEnum.Off);
            // The NPC and scene lights react only to Off and High; any other value, Low included,
            // changes nothing.
            switch (modelDetial)
            {
                case (int)SystemSetDetialEnum.Off:
                    TrunOnLight("Light NPC", false);
                    break;
                case (int)SystemSetDetialEnum.High:
                    TrunOnLight("Light NPC", true);
                    break;
            }

            int particalDetial = PlayerPrefs.GetInt("ParticalDetial", (int)SystemSetDetialEnum.Off);
            switch (particalDetial)
            {
                case (int)SystemSetDetialEnum.Off:
                    TrunOnLight("Light chang jing", false);
                    break;
                case (int)SystemSetDetialEnum.High:
                    TrunOnLight("Light chang jing", true);
                    break;
            }


        }

        /// <summary>
        /// A protocol position or direction as a Unity vector.
        /// </summary>
        public static Vector3 GenVector3(Proto.Com.Vec3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        public static Proto.Com.Vec3 GenProtoVector3(Vector3 v)
        {
            Proto.Com.Vec3 pv = new Proto.Com.Vec3();
            pv.x = v.x;
            pv.y = v.y;
            pv.z = v.z;
            return pv;
        }

        /// <summary>
        /// The high 32 bits of a 64-bit id; a space id carries its scene id there.
        /// </summary>
        public static int HighInt(ulong value)
        {
            // 0x0000000500000007 gives 5; the low 32 bits are discarded.
            return (int)(value >> 32);
        }

        /// <summary>
        /// Packs two values into one key: high in the upper 16 bits, low in the lower 16.
        /// </summary>
        public static int MakeInt(int high, int low)
        {
            // MakeInt(3, 7) gives 0x30007 = 196615. Low is masked to 16 bits, so -1 becomes
            // 0xFFFF, while bits of high above bit 15 are shifted out.
            return (high << 16) | (low & 0xFFFF);
        }

        /// <summary>
        /// Seconds since 1 January 1970 UTC, as local time.
        /// </summary>
        public static DateTime UnixTimestampToDateTime(long timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }

        /// <summary>
        /// Seconds until the last particle of the effect is gone: the longest start delay plus
        /// duration plus particle lifetime over its particle systems, inactive ones included. An
        /// effect without particle systems gives 0.
        /// </summary>
        public static float GetParticleSystemLifeTime(Transform tf)
        {
            float lifeTime = 0f;
            foreach (ParticleSystem ps in tf.GetComponentsInChildren<ParticleSystem>(true))
            {
                ParticleSystem.MainModule main = ps.main;
                // A system with start delay 0.5, duration 2 and lifetime 1.5 counts 4 seconds; the
                // result is the largest such sum.
                lifeTime = Math.Max(lifeTime, main.startDelay.constantMax + main.duration + main.startLifetime.constantMax);
            }
            return lifeTime;
        }
    }
}
