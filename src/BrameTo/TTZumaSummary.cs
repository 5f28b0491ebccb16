/*
 * Loads a Zuma level's JSON from Resources into a new ZumaSummary. The summary holds the level
 * name, a list of emoji package indexes, a nested list of emoji indexes and a list of point
 * positions. Only those four fields are copied from the parsed object.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class ZumaSummary : ScriptableObject
    {
        public ZumaLevelInfo zumaLevelInfo;

        public static ZumaSummary LoadFromJson(string levelName)
        {
            return LoadFromPath("Data/Zuma/Jsons/" + levelName);
        }

        public static ZumaSummary LoadFromPath(string path)
        {
            // A missing resource makes Load return null, and the json.text access that follows
            // then throws.
            var json = Resources.Load<TextAsset>(path);
            var srcLevel = JsonMapper.ToObject<ZumaLevelInfo>(json.text);
            var result = ScriptableObject.CreateInstance<ZumaSummary>();
            result.zumaLevelInfo = new ZumaLevelInfo();
            // The empty lists from InitInfo are replaced by the parsed ones, each copied as the
            // parser left it.
            result.zumaLevelInfo.InitInfo();

            result.zumaLevelInfo.LevelName = srcLevel.LevelName;
            result.zumaLevelInfo.EmojiPackageIndex = srcLevel.EmojiPackageIndex;
            result.zumaLevelInfo.EmojiIndex = srcLevel.EmojiIndex;
            result.zumaLevelInfo.PointPosList = srcLevel.PointPosList;
            return result;
        }
    }

    /// <summary>
    /// Not marked Serializable, unlike the other info classes, so Unity does not serialize
    /// zumaLevelInfo on the asset.
    /// </summary>
    public class ZumaLevelInfo
    {
        public string LevelName;
        public List<int> EmojiPackageIndex;
        public List<List<int>> EmojiIndex;
        public List<int> PointPosList;

        public void InitInfo()
        {
            EmojiPackageIndex = new List<int>();
            EmojiIndex = new List<List<int>>();
            PointPosList = new List<int>();
        }
    }
}
