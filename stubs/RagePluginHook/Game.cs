// Stand-in for RAGE Plugin Hook's Game, Player, GameFiber and MathHelper: a plain world that the console host drives.
using RagePluginHook;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Rage
{
	public static class Game
	{
		internal static List<Vehicle> Vehicles = new List<Vehicle>();
		internal static Keys PressedKey;
		internal static ControllerButtonFlags PressedButton;
		public static Player LocalPlayer { get; } = new Player();
		public static void LogVerbose(string text)
		{
			Console.WriteLine("Log: " + text);
		}
		public static void DisplayHelp(string text)
		{
			Console.WriteLine("Help: " + text);
		}
		public static void HideHelp()
		{
		}
		public static bool IsKeyDown(Keys key)
		{
			return key == PressedKey;
		}
		public static bool IsControllerButtonDown(ControllerButtonFlags button)
		{
			return button == PressedButton;
		}
	}
	public class Player
	{
		public Ped Character { get; } = new Ped();
		public bool HasControl
		{
			set
			{
				Console.WriteLine(value ? "Control given back" : "Control taken");
			}
		}
	}
	public static class GameFiber
	{
		/// <summary>
		/// Returns at once in this stub; in RAGE Plugin Hook the calling fiber sleeps for the given
		/// time.
		/// </summary>
		public static void Wait(int milliseconds)
		{
		}
		public static void Yield()
		{
			Program.Frame();
		}
	}
	public static class MathHelper
	{
		public static bool GetChance(int chance, int seed)
		{
			return new Random(seed).Next(chance) == 0;
		}
	}
}
