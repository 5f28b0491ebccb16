using System.Linq;
using BrameTo;
using Xunit;

public class LevelConfigTests
{
    // A level's JSON is dealt into square layers of cells, and its tile amounts fill those cells.
    [Fact]
    public void LevelJsonBecomesLayersAndAmounts()
    {
        TestGame.Start();
        var level = TTLevelConfig.LoadFromJson("Level_1");

        Assert.NotEmpty(level.layers);
        foreach (var layer in level.layers)
        {
            Assert.Equal(layer.width * layer.height, layer.layout.Count);
            Assert.Equal(1, layer.layout[0].x);
            Assert.Equal(layer.width, layer.layout[layer.width - 1].x);
        }
        int cells = level.layers.Sum(l => l.layout.Count(t => t.hasTile));
        Assert.Equal(cells, level.amounts.Sum(a => a.count));
        Assert.All(level.amounts, a => Assert.Equal(0, a.count % 3));
    }
}
