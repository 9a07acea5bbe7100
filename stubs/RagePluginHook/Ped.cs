// Stand-in for RAGE Plugin Hook's Ped and its tasks: each task puts the ped on the spot at once and prints what it does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rage
{
	public class Ped
	{
		private Dictionary<string, string> weapons = new Dictionary<string, string>();
		public Ped()
		{
			Tasks = new TaskInvoker(this);
		}
		public TaskInvoker Tasks { get; }
		public Vector3 Position { get; set; }
		public float Heading { get; set; }
		public int Health { get; set; } = 200;
		public int MaxHealth { get; } = 200;
		public int Armor { get; set; }
		public bool IsValid()
		{
			// Always true in this stub; in RAGE Plugin Hook IsValid becomes false once the ped no
			// longer exists.
			return true;
		}
		public Vehicle[] GetNearbyVehicles(int count)
		{
			return Game.Vehicles.Where(vehicle => vehicle.Exists()).OrderBy(vehicle => Vector3.Distance(vehicle.Position, Position)).Take(count).ToArray();
		}
		public void GiveNewWeapon(WeaponAsset weapon, short ammo, bool equipNow)
		{
			weapons[weapon.Name] = weapon.Name + " " + ammo;
			Console.WriteLine("Weapon given: " + weapon.Name + " with " + ammo + " ammo" + (equipNow ? ", equipped" : ""));
		}
		public void GiveWeaponComponent(string weaponName, string componentName)
		{
			if (weapons.ContainsKey(weaponName))
			{
				weapons[weaponName] += " " + componentName;
			}
			Console.WriteLine("Component given: " + componentName + " for " + weaponName);
		}
		internal string Status()
		{
			return "Health " + Health + ", armor " + Armor + ", weapons: " + string.Join(", ", weapons.Values);
		}
	}
	public class TaskInvoker
	{
		private Ped ped;
		public TaskInvoker(Ped ped)
		{
			this.ped = ped;
		}
		public void FollowNavigationMeshToPosition(Vector3 position, float heading, float speed)
		{
			Console.WriteLine("Walk to " + position);
			ped.Position = position;
			ped.Heading = heading;
		}
		public void GoStraightToPosition(Vector3 position, float speed, float heading, float distanceToSlide, int timeOut)
		{
			Console.WriteLine("Walk straight to " + position);
			ped.Position = position;
			ped.Heading = heading;
		}
		public void PlayAnimation(AnimationDictionary dictionary, string name, float blendInSpeed, AnimationFlags flags)
		{
			Console.WriteLine("Animation: " + dictionary.Name + " " + name + " " + flags);
		}
		/// <summary>
		/// Only prints here; in RAGE Plugin Hook this stops the ped's current tasks.
		/// </summary>
		public void Clear()
		{
			Console.WriteLine("Tasks cleared");
		}
	}
}
