/*
 * Lists what portal loading code can call. It can add models from files, load or copy materials,
 * render text into textures with an optional size, load interface and particle scripts, look up
 * translated strings by index, write debug output, and read the AR interface flags.
 */
namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface for a portal loader implementation.
	/// </summary>
	public interface IPortalLoader1 {
		IModel1 AddModel(string file, string name, string pattern);
		string LanguageTranslation(int index);
		IMaterial1 LoadMaterial(string name);
		IMaterial1 DuplicateMaterial(IMaterial1 material);
		string GenerateTextureFromText(string text, string font);
		string GenerateTextureFromText(string text, string font, int size);
		void DebugOutput(string value);
		IUserInterfaceElement1 LoadUserInterfaceScript(string script, bool visible);
		IParticleSystem1 LoadParticleSystemScript(string script);
		bool ARInterface { get; }
		bool ARInterfaceMirrored { get; }
	}
}
