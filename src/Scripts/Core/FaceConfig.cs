/*
 * Lazily loads the face and interaction frame-animation settings from faceconfig.json in the Data
 * folder under the application base directory. LitJson maps the JSON keys onto the arr and eff
 * dictionaries by field name. If the read or parse throws, the instance stays null, so the next
 * access tries again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace telrelia
{
    /// <summary>
    /// 表情和互动特效的帧动画配置，读自Data/faceconfig.json
    /// </summary>
    public class FaceConfig
    {
        static FaceConfig self = null;
        public static FaceConfig Self
        {
            get
            {
                if (self == null)
                {
                    self = JsonMapper.ToObject<FaceConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "faceconfig.json")));
                }
                return self;
            }
        }

        /// <summary>
        /// 表情，按id
        /// </summary>
        public Dictionary<string, faceAniItem> arr = new Dictionary<string, faceAniItem>();
        /// <summary>
        /// 互动特效，按id
        /// </summary>
        public Dictionary<string, faceAniItem> eff = new Dictionary<string, faceAniItem>();
    }
}
