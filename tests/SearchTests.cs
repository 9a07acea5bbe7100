/*
 * Runs the built plug-in end to end by copying it and the console host into a fresh temporary
 * folder, starting the host under mono with scripted input, and asserting on everything it
 * printed. Each input line is one frame: "car x y heading" places a vehicle, "player x y" moves
 * the player, "press" and "button" hold an input for that frame only, and "status" prints the
 * player's health, armor and weapons. Each test supplies the [Settings] lines, while the
 * [Advanced] animation values are fixed in Run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace VehicleSearch.Tests
{
	public class SearchTests
	{
		/// <summary>
		/// Puts the player 2.5 units behind a car at the origin with heading 0;
		/// BikeOrFarPlayerStartsNoSearch shows that 4.5 units is too far.
		/// </summary>
		private const string Behind = "car 0 0 0\nplayer 0 -2.5\n";
		/// <summary>
		/// With a chance of 1, the stub's GetChance computes new Random(seed).Next(1), which is
		/// always 0, so every roll succeeds.
		/// </summary>
		private const string Settings = "SearchKeyboard=G\nSearchController=DPadLeft\nItemFindChance=1\n";

		// Runs the host in a new game folder; settings null leaves the INI out.
		private static string Run(string settings, string input)
		{
			// A random folder keeps runs apart, and the host looks for "Plugins" relative to its
			// working directory, which is set to this folder's parent.
			string plugins = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Plugins");
			Directory.CreateDirectory(plugins);
			foreach (string file in new[] { "VehicleSearch.dll", "RagePluginHook.exe" })
			{
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(plugins, file));
			}
			if (settings != null)
			{
				File.WriteAllText(Path.Combine(plugins, "VehicleSearch.ini"), "[Settings]\n" + settings + "\n[Advanced]\nAnimationDictionary=dictionary\nAnimation=search\nAnimationFlags=Loop\nAnimationBlendInSpeed=1.0\nAnimationWaitTime=6000\n");
			}
			ProcessStartInfo start = new ProcessStartInfo("mono", "Plugins/RagePluginHook.exe") { WorkingDirectory = Path.GetDirectoryName(plugins), UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Write(input);
				// Closing input makes ReadLine return null after the last scripted line, and Frame
				// then exits the host.
				process.StandardInput.Close();
				// Guards against a host that never reaches the end of its input.
				if (!process.WaitForExit(30000))
				{
					process.Kill();
				}
				string output = process.StandardOutput.ReadToEnd();
				Directory.Delete(Path.GetDirectoryName(plugins), true);
				return output;
			}
		}

		[Fact]
		public void CarSearchedFromBehindListsEveryItemFound()
		{
			// Odd spacing and a repeated A; the regex below expects each of A, B and C exactly
			// once, in any order.
			string output = Run(Settings + "Items=A, B ,C, A", Behind + "press G\n");
			Assert.Contains("Door 5 of vehicle 0 opened", output);
			Assert.Contains("Animation: dictionary search Loop", output);
			Assert.Contains("Control given back", output);
			Match found = Regex.Match(output, @"Help: You found (\w)~w~, (\w) ~w~and (\w)~w~\.");
			Assert.Equal("ABC", string.Concat(new[] { found.Groups[1].Value, found.Groups[2].Value, found.Groups[3].Value }.OrderBy(item => item)));
		}

		[Fact]
		public void CarSearchedTwiceShowsFirstResult()
		{
			// The blank line is one frame with no input between the two presses.
			string output = Run(Settings + "Items=A", Behind + "press G\n\npress G\n");
			Assert.Contains("Help: You found A~w~.\nHelp: You already searched this vehicle and found A~w~.\n", output);
		}

		[Fact]
		public void EmptyItemsFallsBackToBuiltInList()
		{
			// An empty list falls back to built-in items; only two of them are checked.
			string output = Run(Settings + "Items=", Behind + "press G\n");
			Assert.Contains("~r~forged ID cards", output);
			Assert.Contains("~y~a case of alcohol", output);
		}

		[Fact]
		public void PoliceCarSearchedWithButtonGivesLoadout()
		{
			// A police car searched by button gives the loadout printed by status instead of any
			// items.
			string output = Run(Settings, "police 0 0 0\nplayer 0 -2.5\nbutton DPadLeft\nstatus\n");
			Assert.Contains("Health 200, armor 100, weapons: WEAPON_CARBINERIFLE 240 COMPONENT_AT_AR_FLSH, WEAPON_STUNGUN 999", output);
			Assert.DoesNotContain("You found", output);
		}

		[Fact]
		public void KeyNoneUsesButtonAndBothNoneEndsPlugin()
		{
			// StartsWith proves the G press printed nothing, since status is the first output.
			string keyNone = Run("SearchKeyboard=None\nSearchController=DPadLeft\nItemFindChance=1", Behind + "press G\nstatus\nbutton DPadLeft\n");
			Assert.StartsWith("Health 200", keyNone);
			Assert.Contains("You found", keyNone);
			string bothNone = Run("SearchKeyboard=None\nSearchController=None\nItemFindChance=1", Behind + "press G\n");
			// Main throws, and the host prints only its crash line.
			Assert.Equal("Plugin crashed: VehicleSearch: Both search keys cannot be 'None'.", bothNone.Trim());
		}

		[Fact]
		public void FirstStartWritesDefaultsAndSearches()
		{
			// Without an INI, the plug-in's own defaults supply the animation checked here.
			string output = Run(null, Behind + "press G\n");
			Assert.Contains("Animation: amb@prop_human_bum_bin@idle_b idle_d Loop", output);
			Assert.Contains("Help: You found", output);
		}

		[Fact]
		public void BikeOrFarPlayerStartsNoSearch()
		{
			// A bike, or a car 4.5 units away, produces no output at all.
			Assert.Equal("", Run(Settings, "bike 0 0 0\nplayer 0 -2.5\npress G\n"));
			Assert.Equal("", Run(Settings, "car 0 0 0\nplayer 0 -4.5\npress G\n"));
		}
	}
}
