namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a material in a portal.
	/// </summary>
	/// <remarks>
	/// This interface is more abstract than it should be as technically it encapsulates multiple other Axiom classes.
	/// </remarks>
	public interface IMaterial1 {
		string[] GetTextures();
		void SetTextures(string[] textures);

		BlendMode BlendMode { get; set; }
		CullMode CullMode { get; set; }
	}
}
