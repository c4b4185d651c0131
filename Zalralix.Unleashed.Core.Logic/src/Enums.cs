/*
 * Lists the blend and face-culling settings that materials use. Some members are aliases that
 * share the numeric value of an earlier member.
 */
namespace Zalralix.Unleashed.Core.Logic
{
	public enum BlendMode {
		None = 0,
		Additive = 1,
		Alpha = 2,
		AdditiveSaturate = 3,
		Modulate = 4,
		ModulateX2 = 5,
		Custom = 6,
		Normal = None,
		Multiply = Modulate,
		Multiply2X = ModulateX2,
		/// <summary>
		/// Screen takes 7, which is the next unused value after the aliases.
		/// </summary>
		Screen = 7
	}

	public enum CullMode {
		None = 0,
		Clockwise = 1,
		CounterClockwise = 2,
		NONE = None,
		CLOCKWISE = Clockwise,
		COUNTER_CLOCKWISE = CounterClockwise
	}
}
