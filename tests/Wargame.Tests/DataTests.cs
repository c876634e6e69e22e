/*
 * Builds the game data from the shipped campaign files, edits a few fields, saves the campaign,
 * loads it into a new Data and checks that each saved part serializes to the same bytes as before.
 * The helper turns any object graph into bytes, so the game's types need no equality of their own.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Serializes the object with BinaryFormatter, so two graphs are equal exactly when their byte
	/// arrays match, field by field.
	/// </summary>
	static byte[] Bytes(object o)
	{
		using (MemoryStream s = new MemoryStream())
		{
			new BinaryFormatter().Serialize(s, o);
			return s.ToArray();
		}
	}

	[Fact]
	public void NewCampaignFromShippedFilesSavesAndLoadsTheSameState()
	{
		Play.Menu("frames 1");
		Assert.True(Game.CreateDataStructure(30, 20));
		Assert.Equal(21, Game.M.kind.Name.Length);
		Assert.Equal(17, Game.M.researchNames.Length);
		Assert.False(string.IsNullOrEmpty(Game.M.country[1].name));
		Assert.Equal(string.Empty, Game.M.country[0].name);
		// A tile, an active flag and the campaign name are changed, so the roundtrip must carry
		// edits and not only defaults.
		Game.M.map[3, 4].tile = 1;
		Game.M.country[1].active = true;
		Game.M.originalCampaignName = "roundtrip";
		object[] before = { Game.M.map, Game.M.kind, Game.M.country, Game.M.strategy, Game.M.TLS, Game.M.general, Game.M.unitNames, Game.M.escortArea };

		Game.SaveCampaign("roundtrip");
		// A new Data means the loaded parts are built from the file and not read back from the
		// objects saved.
		Game.M = new Data();
		Assert.True(Game.LoadCampaign("roundtrip"));

		object[] after = { Game.M.map, Game.M.kind, Game.M.country, Game.M.strategy, Game.M.TLS, Game.M.general, Game.M.unitNames, Game.M.escortArea };
		for (int i = 0; i < before.Length; i++)
		{
			Assert.Equal(Bytes(before[i]), Bytes(after[i]));
		}
		Assert.Equal(1, Game.M.map[3, 4].tile);
		Assert.Equal(30, Game.M.mapWidth);
	}
}
