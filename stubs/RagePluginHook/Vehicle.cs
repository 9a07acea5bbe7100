// Stand-in for RAGE Plugin Hook's Vehicle: a numbered vehicle of the console host's world.
using System;
using System.Linq;

namespace Rage
{
	public class Vehicle
	{
		private int number;
		internal bool Deleted;
		public Vehicle(int number, Vector3 position, float heading, bool isCar, bool hasSiren)
		{
			this.number = number;
			Position = position;
			Heading = heading;
			Model = new Model { IsCar = isCar };
			HasSiren = hasSiren;
			// Always six doors, even for a bike; in RAGE Plugin Hook the door count follows the
			// vehicle's model.
			Doors = Enumerable.Range(0, 6).Select(index => new VehicleDoor(this, index)).ToArray();
		}
		public Vector3 Position { get; }
		public float Heading { get; }
		public Model Model { get; }
		public bool HasSiren { get; }
		public VehicleDoor[] Doors { get; }
		public bool Exists()
		{
			return !Deleted;
		}
		public Vector3 GetOffsetPosition(Vector3 offset)
		{
			// Only the heading is applied; the game's offset also follows the vehicle's pitch and
			// roll.
			double angle = Heading * Math.PI / 180;
			float x = (float)(offset.X * Math.Cos(angle) - offset.Y * Math.Sin(angle));
			float y = (float)(offset.X * Math.Sin(angle) + offset.Y * Math.Cos(angle));
			return new Vector3(Position.X + x, Position.Y + y, Position.Z + offset.Z);
		}
		public override string ToString()
		{
			return "vehicle " + number;
		}
	}
	public class Model
	{
		public bool IsCar { get; set; }
	}
	public class VehicleDoor
	{
		private Vehicle vehicle;
		private int index;
		public VehicleDoor(Vehicle vehicle, int index)
		{
			this.vehicle = vehicle;
			this.index = index;
		}
		public void Open(bool instantly)
		{
			Console.WriteLine("Door " + index + " of " + vehicle + " opened");
		}
		public void Close(bool instantly)
		{
			Console.WriteLine("Door " + index + " of " + vehicle + " closed");
		}
	}
}
