/*
 * Checks IniFile against a temporary file that holds the same key in two sections: a write touches
 * only its own section, and a missing key reads as empty.
 */
using System.IO;
using Xunit;

namespace VehicleSearch.Tests
{
	public class IniFileTests
	{
		[Fact]
		public void MissingKeyIsEmptyAndWriteReplacesOnlyInItsSection()
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "[Settings]\nKey=1\n[Advanced]\nKey=2\n");
			IniFile config = new IniFile(path);
			config.Write("Key", "3", "Advanced");
			Assert.Equal("", config.Read("Other", "Settings"));
			Assert.Equal("1", config.Read("Key", "Settings"));
			Assert.Equal("3", config.Read("Key", "Advanced"));
			// "\r" is removed because WriteAllLines ends each line with the platform's newline.
			Assert.Equal("[Settings]\nKey=1\n[Advanced]\nKey=3\n", File.ReadAllText(path).Replace("\r", ""));
		}
	}
}
