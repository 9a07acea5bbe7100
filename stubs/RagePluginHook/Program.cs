// Stand-in for RAGE Plugin Hook's host: loads the plug-ins in Plugins/ and runs each EntryPoint.Main;
// every GameFiber.Yield is one frame that applies one line of standard input to the world.
using Rage;
using Rage.Attributes;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RagePluginHook
{
	internal static class Program
	{
		private static void Main()
		{
			foreach (string file in Directory.GetFiles("Plugins", "*.dll"))
			{
				Assembly plugin = Assembly.LoadFrom(file);
				if (plugin.GetCustomAttribute<PluginAttribute>() == null)
				{
					continue;
				}
				try
				{
					// Unlike RAGE Plugin Hook, which starts each plug-in's Main in its own fiber,
					// this host calls it directly, so the next plug-in starts only after Main
					// returns.
					plugin.GetTypes().First(type => type.Name == "EntryPoint").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				}
				catch (TargetInvocationException exception)
				{
					Console.WriteLine("Plugin crashed: " + exception.InnerException.Message);
				}
			}
		}
		internal static void Frame()
		{
			Game.PressedKey = Keys.None;
			Game.PressedButton = ControllerButtonFlags.None;
			string line = Console.ReadLine();
			if (line == null)
			{
				Environment.Exit(0);
			}
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (words.FirstOrDefault())
			{
				case "car":
				case "police":
				case "bike":
					Game.Vehicles.Add(new Vehicle(Game.Vehicles.Count, new Vector3(Number(words[1]), Number(words[2]), 0), Number(words[3]), words[0] != "bike", words[0] == "police"));
					break;
				case "player":
					Game.LocalPlayer.Character.Position = new Vector3(Number(words[1]), Number(words[2]), 0);
					break;
				case "press":
					Game.PressedKey = (Keys)Enum.Parse(typeof(Keys), words[1], true);
					break;
				case "button":
					Game.PressedButton = (ControllerButtonFlags)Enum.Parse(typeof(ControllerButtonFlags), words[1], true);
					break;
				case "delete":
					Game.Vehicles[int.Parse(words[1])].Deleted = true;
					break;
				case "status":
					Console.WriteLine(Game.LocalPlayer.Character.Status());
					break;
			}
		}
		private static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
