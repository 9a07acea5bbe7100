/*
 * Runs a RAGE plugin loop that lets the player search the nearest car from behind and reports
 * randomly chosen items. Main reads the settings once through InitIni, which writes a default ini
 * file when none exists, and builds the item pool. It then polls every tick: when the player
 * stands near the rear of a car and IsSearchKeyDown reports the configured key or button, Main
 * walks the ped into place, opens a door, plays the configured animation and restores control. For
 * cars without a siren, BuildItems draws items through SearchTrunk, formats them and records the
 * text in searchedVehicles, so a later attempt only shows that text again; cars with a siren
 * instead refill health and armor and hand out weapons. ClearUnloadedVehicles runs at the end of
 * each tick to drop records for vehicles that no longer exist.
 */
using Rage;
using Rage.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

[assembly: Rage.Attributes.Plugin("VehicleSearch")]

namespace VehicleSearch
{
	internal static class EntryPoint
	{
		/// <summary>
		/// Pool that SearchTrunk draws from, filled once in Main from the Items setting or the
		/// built-in list; it may hold duplicates, which SearchTrunk counts with Distinct.
		/// </summary>
		private static List<string> possibleItems = new List<string>();
		/// <summary>
		/// Result text for each searched non-siren vehicle; Main checks it to refuse a second
		/// search, and ClearUnloadedVehicles prunes entries whose vehicle no longer exists.
		/// </summary>
		private static Dictionary<Vehicle, string> searchedVehicles = new Dictionary<Vehicle, string>();
		private static void Main()
		{
			IniFile config = InitIni();
			Ped playerPed = Game.LocalPlayer.Character;
			AnimationDictionary animationDictionary = new AnimationDictionary(config.Read("AnimationDictionary", "Advanced"));
			// Enum names are matched case-insensitively, so 'loop' and 'Loop' both parse; an
			// unknown name throws here, before the loop starts.
			AnimationFlags animationFlags = (AnimationFlags)Enum.Parse(typeof(AnimationFlags), config.Read("AnimationFlags", "Advanced"), true);
			string animation = config.Read("Animation", "Advanced");
			// Invariant culture makes '1.0' parse the same on systems that use a comma as the
			// decimal separator.
			float animationBlendInSpeed = Convert.ToSingle(config.Read("AnimationBlendInSpeed", "Advanced"), CultureInfo.InvariantCulture);
			int animationWaitingTime = Convert.ToInt32(config.Read("AnimationWaitTime", "Advanced"));
			// An empty Items value falls back to the built-in list; otherwise each comma-separated
			// entry is trimmed, so 'a, b' yields 'a' and 'b'.
			if (string.IsNullOrEmpty(config.Read("Items", "Settings")))
			{
				possibleItems.AddMany("~y~a case of alcohol", "~y~another vehicle's registration", "~r~some drugs", "~r~packaged drugs", "~r~a weapon", "~r~license plates", "~r~forged ID cards");
			}
			else
			{
				string[] items = config.Read("Items", "Settings").Split(',');
				for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
					items[itemIndex] = items[itemIndex].Trim();
				possibleItems.AddRange(items);
			}
			bool currentlySearching = false;
			while (true)
			{
				playerPed = Game.LocalPlayer.Character;
				if (playerPed.IsValid() && playerPed.GetNearbyVehicles(1).Count() > 0)
				{

					Vehicle nextToVehicle = playerPed.GetNearbyVehicles(1).First();
					// Two points on the vehicle's back axis: the search spot 2.5 units behind it,
					// and a point 0.4 units farther out that serves as a straight-walk target.
					Vector3 animPos1 = nextToVehicle.GetOffsetPosition(Vector3.RelativeBack * 2.5f);
					Vector3 animPos2 = nextToVehicle.GetOffsetPosition(Vector3.RelativeBack * 2.9f);

					// A search starts only within 1.8 units of the search spot while the key or
					// button is down.
					if (Vector3.Distance(playerPed.Position, animPos1) < 1.8f && IsSearchKeyDown())
					{
						if (nextToVehicle.Model.IsCar)
						{
							if (!nextToVehicle.HasSiren)
							{
								// A vehicle that is already recorded is not searched again; the
								// else branch shows its stored result instead.
								if (!currentlySearching && !searchedVehicles.ContainsKey(nextToVehicle))
								{
									currentlySearching = true;

									nextToVehicle.Doors[5].Open(false);
									GameFiber.Wait(250);
									// Control is taken away so that player input cannot fight the
									// walking tasks; it is handed back after the animation.
									Game.LocalPlayer.HasControl = false;

									playerPed.Tasks.FollowNavigationMeshToPosition(animPos1, nextToVehicle.Heading, 1f);
									GameFiber.Wait(1000);

									// If the nav-mesh walk has not come within 0.3 units after a
									// second, a straight walk toward the farther point, with a
									// 1000 ms timeout, pushes the ped onto the spot.
									if (Vector3.Distance(playerPed.Position, animPos1) > 0.3f)
									{
										playerPed.Tasks.GoStraightToPosition(animPos2, 1f, nextToVehicle.Heading, 0.1f, 1000);
									}
									GameFiber.Wait(1000);

									if (Vector3.Distance(playerPed.Position, animPos1) > 1f)
									{
										playerPed.Position = animPos1; //Just in case
									}
									if (playerPed.Heading != nextToVehicle.Heading)
									{
										playerPed.Heading = nextToVehicle.Heading; //Just in case
									}

									playerPed.Tasks.PlayAnimation(animationDictionary, animation, animationBlendInSpeed, animationFlags);
									// The fiber blocks here, so nothing else in the loop,
									// including pruning, runs during a search.
									GameFiber.Wait(animationWaitingTime);

									//Done animating
									playerPed.Tasks.Clear();
									nextToVehicle.Doors[5].Close(false);
									Game.LocalPlayer.HasControl = true;
									// BuildItems both rolls the items and records the text in
									// searchedVehicles.
									string foundMsg = "You found " + BuildItems(nextToVehicle);
									Game.LogVerbose(foundMsg);
									// HideHelp comes first so the new text replaces any help
									// already on screen.
									Game.HideHelp();
									Game.DisplayHelp(foundMsg);
									currentlySearching = false;
								}
								else
								{
									if (searchedVehicles.ContainsKey(nextToVehicle))
									{
										// This message is shown on every tick that the key is held
										// near an already searched vehicle.
										string alreadyMsg = "You already searched this vehicle and found " + searchedVehicles[nextToVehicle];
										Game.HideHelp();
										Game.DisplayHelp(alreadyMsg);
									}
								}
							}
							else
							{
								// Siren vehicles are never added to searchedVehicles, so each
								// press near one repeats the resupply.
								if (!currentlySearching)
								{
									currentlySearching = true;

									nextToVehicle.Doors[5].Open(false);
									GameFiber.Wait(250);
									Game.LocalPlayer.HasControl = false;

									playerPed.Tasks.FollowNavigationMeshToPosition(animPos1, nextToVehicle.Heading, 1f);
									GameFiber.Wait(1000);

									if (Vector3.Distance(playerPed.Position, animPos1) > 0.3f)
									{
										playerPed.Tasks.GoStraightToPosition(animPos2, 1f, nextToVehicle.Heading, 0.1f, 1000);
									}
									GameFiber.Wait(1000);

									if (Vector3.Distance(playerPed.Position, animPos1) > 1f)
									{
										playerPed.Position = animPos1; //Just in case
									}
									if (playerPed.Heading != nextToVehicle.Heading)
									{
										playerPed.Heading = nextToVehicle.Heading; //Just in case
									}

									playerPed.Tasks.PlayAnimation(animationDictionary, animation, animationBlendInSpeed, animationFlags);
									// Half of the configured wait, so the default of 6000 ms gives
									// 3000 ms here.
									GameFiber.Wait(animationWaitingTime / 2);

									//Done animating
									playerPed.Tasks.Clear();
									nextToVehicle.Doors[5].Close(false);
									Game.LocalPlayer.HasControl = true;
									currentlySearching = false;

									// This adds a quarter of maximum health, so a MaxHealth of 200
									// gives +50, but never goes above MaxHealth.
									playerPed.Health = Math.Min(playerPed.Health + playerPed.MaxHealth / 4, playerPed.MaxHealth);
									// Armor is set to 100 outright rather than added.
									playerPed.Armor = 100;
									playerPed.GiveNewWeapon(new WeaponAsset("WEAPON_CARBINERIFLE"), 240, true);
									playerPed.GiveWeaponComponent("WEAPON_CARBINERIFLE", "COMPONENT_AT_AR_FLSH");
									playerPed.GiveNewWeapon(new WeaponAsset("WEAPON_STUNGUN"), 999, false);
									playerPed.GiveWeaponComponent("WEAPON_PISTOL", "COMPONENT_AT_PI_FLSH");
									playerPed.GiveWeaponComponent("WEAPON_PUMPSHOTGUN", "COMPONENT_AT_AR_FLSH");
								}
							}
						}
					}

				}
				ClearUnloadedVehicles();
				GameFiber.Yield();
			}
		}
		/// <summary>
		/// Formats SearchTrunk's list as a sentence, so ['a','b','c'] gives 'a~w~, b ~w~and c~w~.'
		/// and a single item gives 'x~w~.'.
		/// </summary>
		public static string BuildItems(Vehicle vehicle)
		{
			List<string> items = SearchTrunk(vehicle);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				bool lastItem = i >= items.Count - 1;
				if (i > 0)
				{
					if (!lastItem)
					{
						stringBuilder.Append("~w~, ");
					}
					else
					{
						stringBuilder.Append(" ~w~and ");
					}
				}
				stringBuilder.Append(items[i]);
			}
			stringBuilder.Append("~w~.");
			// The first result for a vehicle is kept. Main shows it for a searched vehicle instead of
			// searching again, so the warning only tells of a caller that searches a vehicle twice.
			if (searchedVehicles.ContainsKey(vehicle))
			{
				Game.LogVerbose($"[WARNING] Vehicle '{vehicle}' was already searched!");
			}
			else
			{
				searchedVehicles.Add(vehicle, stringBuilder.ToString().Trim());
			}
			return stringBuilder.ToString().Trim();
		}
		public static List<string> SearchTrunk(Vehicle vehicle)
		{
			// The chance is read from the ini file on every search, so edits to ItemFindChance
			// apply without a restart.
			int findChance = Convert.ToInt32(InitIni().Read("ItemFindChance", "Settings"));
			Random randomGeneratorFind = new Random();
			// Seeding from the first generator keeps the two from repeating the same sequence,
			// which two time-seeded Random objects created together can do.
			Random randomGeneratorType = new Random(randomGeneratorFind.Next());
			// Each pass of the loop adds one item and then rolls again, so the first roll decides
			// whether anything is found and each further success adds another distinct item.
			bool foundItem = MathHelper.GetChance(findChance, randomGeneratorFind.Next());
			List<string> itemsFound = new List<string>();
			while (foundItem)
			{
				// The loop stops once every distinct item is taken; otherwise the redraw loop
				// below could never find an unused item. An empty pool stops at once and yields
				// 'nothing of interest'.
				if (itemsFound.Count == possibleItems.Distinct().Count())
				{
					break;
				}
				int randomIndex = randomGeneratorType.Next(possibleItems.Count);
				// Redraws until it hits an item that has not been found yet, so the result has no
				// duplicates even when the pool does.
				while (itemsFound.Contains(possibleItems.ElementAt(randomIndex)))
				{
					randomIndex = randomGeneratorType.Next(possibleItems.Count);
				}
				itemsFound.Add(possibleItems.ElementAt(randomIndex));
				foundItem = MathHelper.GetChance(findChance, randomGeneratorFind.Next());
			}
			if (itemsFound.Count == 0)
			{
				itemsFound.Add("nothing of interest");
			}
			return itemsFound;
		}
		/// <summary>
		/// Reads both bindings from the ini file on every call, which means every tick. A binding
		/// set to None is ignored, and setting both to None throws.
		/// </summary>
		public static bool IsSearchKeyDown()
		{
			IniFile config = InitIni();
			KeysConverter keyConverter = new KeysConverter();
			string keyboardKeyName = config.Read("SearchKeyboard", "Settings");
			string controllerButtonName = config.Read("SearchController", "Settings");
			Keys key = (Keys)keyConverter.ConvertFromString(keyboardKeyName);
			ControllerButtonFlags controllerButton = (ControllerButtonFlags)Enum.Parse(typeof(ControllerButtonFlags), controllerButtonName, true);
			if (key == Keys.None && controllerButton == ControllerButtonFlags.None)
			{
				throw new InvalidHandleableException("VehicleSearch: Both search keys cannot be 'None'.");
			}
			else if (key == Keys.None)
			{
				return Game.IsControllerButtonDown(controllerButton);
			}
			else if (controllerButton == ControllerButtonFlags.None)
			{
				return Game.IsKeyDown(key);
			}
			else
			{
				return Game.IsKeyDown(key) || Game.IsControllerButtonDown(controllerButton);
			}

		}
		/// <summary>
		/// Removal happens in a second pass because removing from a Dictionary while enumerating
		/// its Keys throws InvalidOperationException.
		/// </summary>
		public static void ClearUnloadedVehicles()
		{
			List<Vehicle> unloadedVehicles = new List<Vehicle>();
			foreach (Vehicle entry in searchedVehicles.Keys)
			{
				if (entry.Exists() != true)
				{
					unloadedVehicles.Add(entry);
				}
			}
			foreach (Vehicle unloadedVehicle in unloadedVehicles)
			{
				searchedVehicles.Remove(unloadedVehicle);
			}
			unloadedVehicles.Clear();
		}
		public static IniFile InitIni()
		{
			// A relative path, resolved against the process's working directory.
			string configFile = "Plugins/VehicleSearch.ini";
			// Defaults are written only when the file is missing; an existing file is returned as
			// it is.
			if (!File.Exists(configFile))
			{
				IniFile config = new IniFile(configFile);
				config.Write("SearchKeyboard", "G", "Settings");
				config.Write("SearchController", "DPadLeft", "Settings");
				config.Write("ItemFindChance", "9", "Settings");
				config.Write("AnimationDictionary", "amb@prop_human_bum_bin@idle_b", "Advanced");
				config.Write("Animation", "idle_d", "Advanced");
				config.Write("AnimationFlags", "Loop", "Advanced");
				config.Write("AnimationBlendInSpeed", "1.0", "Advanced");
				config.Write("AnimationWaitTime", "6000", "Advanced");
				return config;
			}
			else
			{
				return new IniFile(configFile);
			}
		}
		/// <summary>
		/// Extension method that Main uses to add the built-in items in one call.
		/// </summary>
		public static void AddMany<T>(this List<T> list, params T[] elements)
		{
			list.AddRange(elements);
		}
	}
}
