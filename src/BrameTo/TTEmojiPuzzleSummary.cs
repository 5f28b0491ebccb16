/*
 * Loads one emoji puzzle level from a JSON text asset under Resources into a new, unsaved
 * TTEmojiPuzzleSummary. Only the level name and the nested emoji lists are copied across from the
 * parsed data.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class TTEmojiPuzzleSummary : ScriptableObject
    {
        public EmojiPuzzleInfo emojiPuzzleInfo;

        public static TTEmojiPuzzleSummary LoadFromJson(string levelName)
        {
            // The level name is a file path without extension under Data/EmojiPuzzleLevels/Jsons,
            // as Resources.Load expects.
            return LoadFromPath("Data/EmojiPuzzleLevels/Jsons/" + levelName);
        }

        public static TTEmojiPuzzleSummary LoadFromPath(string path)
        {
            // Resources.Load returns null for a missing path, and the json.text access that
            // follows then throws.
            var json = Resources.Load<TextAsset>(path);
            var srcLevel = JsonMapper.ToObject<EmojiPuzzleInfo>(json.text);
            var result = ScriptableObject.CreateInstance<TTEmojiPuzzleSummary>();
            result.emojiPuzzleInfo = new EmojiPuzzleInfo();
            // The empty list created by Init is replaced by the parsed one two lines below.
            result.emojiPuzzleInfo.Init();

            result.emojiPuzzleInfo.LevelName = srcLevel.LevelName;
            result.emojiPuzzleInfo.Package_Emoji = srcLevel.Package_Emoji;
            return result;
        }
    }

    [Serializable]
    public class EmojiPuzzleInfo
    {
        public string LevelName;
        public List<List<string>> Package_Emoji;

        public void Init()
        {
            Package_Emoji = new List<List<string>>();
        }
    }

}
