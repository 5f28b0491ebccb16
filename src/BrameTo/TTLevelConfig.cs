/*
 * Turns a level's JSON text asset into a TTLevelConfig made of tile layers, tile amounts and
 * star-based coin bonuses. JsonMapper fills the plain Level, Layer, Amount and BonusCoin shapes,
 * whose property names match the JSON keys. LoadFromPath then copies them into the serializable
 * lowercase classes and works out grid coordinates for each tile. Levels load by name from
 * Data/Levels/RawJsons, or from the two fixed guide-level paths.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class TTLevelConfig : ScriptableObject
    {
        public string levelName;
        public List<LevelLayer> layers;
        public List<TileAmount> amounts;
        public List<LevelBonusCoins> bonus;

        /// <summary>
        /// 加载关卡配置表,path为Resources路径
        /// </summary>
        public static TTLevelConfig LoadFromJson(string levelName)
        {
            return LoadFromPath("Data/Levels/RawJsons/" + levelName);
        }

        public static TTLevelConfig LoadGuideLevelOne()
        {
            return LoadFromPath("Data/Levels/Guide_Level");
        }

        public static TTLevelConfig LoadGuideLevelTwo()
        {
            return LoadFromPath("Data/Levels/Guide_Level2");
        }

        private static TTLevelConfig LoadFromPath(string path)
        {
            var json = Resources.Load<TextAsset>(path);
            // Round-trips the text through UTF-8 bytes before parsing; the string passed on has
            // the same characters as json.text.
            var utf8Bytes = System.Text.Encoding.UTF8.GetBytes(json.text);
            var srcLevel = JsonMapper.ToObject<Level>(System.Text.Encoding.UTF8.GetString(utf8Bytes));
            var result = ScriptableObject.CreateInstance<TTLevelConfig>();
            result.layers = new List<LevelLayer>();

            result.levelName = srcLevel.LevelName;

            foreach (var layer in srcLevel.Layers)
            {
                LevelLayer newLayer = new LevelLayer();
                newLayer.layout = new List<LayerTile>();
                newLayer.width = layer.Width;
                newLayer.height = layer.Height;
                var srcSpecifiedTiles = layer.SpecifiedTiles;

                // Tiles is a flat row-major list: index / Width is the row and index % Width is
                // the column.
                for (int index = 0; index < layer.Tiles.Count; index++)
                {
                    var x = index % layer.Width;
                    var y = index / layer.Width;
                    // Rows are flipped about 8, so row 0 becomes y 8 and row 8 becomes y 0, while
                    // rows past 8 give row − 8. Columns become 1-based. For example, with Width 7
                    // and index 9: x = 2 + 1 = 3, and row 1 becomes y 7.
                    y = Math.Abs(y - 8);//txt的Tiles相反,所以调整一下
                    x++;
                    LayerTile newTile = new LayerTile();
                    newTile.x = x;
                    newTile.y = y;
                    // Any non-zero entry counts as a tile; the value itself is not stored.
                    newTile.hasTile = layer.Tiles[index] != 0;
                    newTile.tileIdx = index;
                    newLayer.layout.Add(newTile);

                    // SpecifiedTiles is optional and may be shorter than Tiles; any missing entry
                    // leaves specifiedTile at 0.
                    if (srcSpecifiedTiles != null && srcSpecifiedTiles.Count > index)
                    {
                        newTile.specifiedTile = srcSpecifiedTiles[index];
                    }
                }
                result.layers.Add(newLayer);
            }

            //amounts
            result.amounts = new List<TileAmount>();
            // Amounts is read without a null check, so the level JSON must contain it; BonusCoins
            // may be absent.
            foreach (var amount in srcLevel.Amounts)
            {
                TileAmount newAmount = new TileAmount();
                newAmount.name = amount.Name;
                newAmount.count = amount.Count;
                result.amounts.Add(newAmount);
            }

            //bonus
            result.bonus = new List<LevelBonusCoins>();
            // An absent bonus list leaves bonus empty rather than null.
            if (srcLevel.BonusCoins != null)
            {
                foreach (BonusCoin levelBonusCoin in srcLevel.BonusCoins)
                {
                    LevelBonusCoins newBonusCoin = new LevelBonusCoins();
                    newBonusCoin.coins = levelBonusCoin.Coins;
                    newBonusCoin.stars = levelBonusCoin.Stars;
                    result.bonus.Add(newBonusCoin);
                }
            }
            return result;
        }
    }
    [Serializable]
    public class LevelLayer
    {
        public int width;
        public int height;
        public List<LayerTile> layout;
    }
    [Serializable]
    public class LayerTile
    {
        public int x;
        public int y;
        public int tileIdx;
        public bool hasTile;
        /// <summary>
        /// This stays 0 when SpecifiedTiles gives no value at this tile's index.
        /// </summary>
        public int specifiedTile;
    }
    [Serializable]
    public class TileAmount
    {
        public string name;
        public int count;
    }

    [Serializable]
    public class LevelBonusCoins
    {
        public int stars;
        public int coins;
    }

    [Serializable]
    public class Layer
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public List<int> Tiles { get; set; }
        public List<int> SpecifiedTiles { get; set; }
    }

    [Serializable]
    public class Amount
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    [Serializable]
    public class BonusCoin
    {
        public int Stars { get; set; }
        public int Coins { get; set; }
    }



    [Serializable]
    public class Level
    {
        public string LevelName { get; set; }
        public List<Layer> Layers { get; set; }
        public bool AllRandom { get; set; }
        public List<Amount> Amounts { get; set; }
        public List<BonusCoin> BonusCoins { get; set; }
    }

}
