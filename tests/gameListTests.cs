using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using solitaire.engine;
using tools.platform;
using Xunit;

namespace euchre.tests
{
	/// <summary>
	/// The game list read from a game data file: records, aliases and the sort that follows.
	/// </summary>
	public class gameListTests
	{
		/// <summary>A record of a built-in engine: the name, then 'CUST' and the engine bytes.</summary>
		static byte[] custom(string name)
		{
			List<byte> record = new List<byte> { (byte)name.Length };
			record.AddRange(Encoding.ASCII.GetBytes(name));
			record.AddRange(new byte[] { 0, 0, 0, 0, 0x43, 0x55, 0x53, 0x54, 1, 0 });
			return record.ToArray();
		}

		/// <summary>A record with rule data whose aliases are the given lines; the rest is zero.</summary>
		static byte[] withAliases(string name, string aliases)
		{
			List<byte> record = new List<byte> { (byte)name.Length };
			record.AddRange(Encoding.ASCII.GetBytes(name));
			record.AddRange(new byte[8]);
			byte[] rules = new byte[3000];
			// 12 bytes of sizes, 24 of redeal and counts, then the comments field of 1 + 255
			rules[292] = (byte)aliases.Length;
			Encoding.ASCII.GetBytes(aliases).CopyTo(rules, 293);
			record.AddRange(rules);
			return record.ToArray();
		}

		static gameList load(params byte[][] records)
		{
			MemoryStream data = new MemoryStream();
			foreach (byte[] record in records)
				data.Write(record, 0, record.Length);
			data.WriteByte(0);
			data.Position = 0;
			Task<gameList> loading = Task.Run(() => new gameList(new myFile(data), true));
			Assert.True(loading.Wait(10000), "the list never finished loading");
			return loading.Result;
		}

		[Fact]
		public void equalTitlesAreLoadedAndKept()
		{
			// a file game named like a manual entry
			gameList list = load(custom("Decade"), custom("Golf"));
			Assert.Equal("Decade", list.listGetName(list.listGetIndexFromName("Decade") + 1, true, false));
			// two equal aliases of one game
			list = load(withAliases("Spider", "Web\nWeb"), custom("Golf"));
			Assert.Equal("Web (Spider)", list.listGetName(list.listGetIndexFromName("Web (Spider)") + 1, true, false));
		}

		[Fact]
		public void aPluralAliasKeepsItsGame()
		{
			gameList list = load(withAliases("Spider", "Spiders"));
			int game = list.listGetIndexFromName("Spider");
			Assert.Equal(-1, list.listGetOwner(game));
			Assert.NotNull(list.listGetGameData(game));
			Assert.Equal(game, list.listGetOwner(list.listGetIndexFromName("Spiders")));
		}
	}
}
