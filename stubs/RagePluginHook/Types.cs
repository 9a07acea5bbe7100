// Stand-in for RAGE Plugin Hook's small types: assets, flags, the Plugin attribute and its exception.
using System;

namespace Rage
{
	public class AnimationDictionary
	{
		public AnimationDictionary(string name)
		{
			Name = name;
		}
		public string Name { get; }
	}
	public class WeaponAsset
	{
		public WeaponAsset(string name)
		{
			Name = name;
		}
		public string Name { get; }
	}
	[Flags]
	public enum AnimationFlags
	{
		None = 0,
		Loop = 1,
		StayInEndFrame = 2,
		UpperBodyOnly = 16,
		SecondaryTask = 32
	}
	[Flags]
	public enum ControllerButtonFlags
	{
		None = 0,
		DPadUp = 0x1,
		DPadDown = 0x2,
		DPadLeft = 0x4,
		DPadRight = 0x8,
		Start = 0x10,
		Back = 0x20,
		LeftThumb = 0x40,
		RightThumb = 0x80,
		LeftShoulder = 0x100,
		RightShoulder = 0x200,
		A = 0x1000,
		B = 0x2000,
		X = 0x4000,
		Y = 0x8000
	}
}

namespace Rage.Attributes
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class PluginAttribute : Attribute
	{
		/// <summary>
		/// Holds only a name; RAGE Plugin Hook's attribute also accepts optional settings such as
		/// Description and Author.
		/// </summary>
		public PluginAttribute(string name)
		{
			Name = name;
		}
		public string Name { get; }
	}
}

namespace Rage.Exceptions
{
	public class InvalidHandleableException : Exception
	{
		public InvalidHandleableException(string message) : base(message)
		{
		}
	}
}
