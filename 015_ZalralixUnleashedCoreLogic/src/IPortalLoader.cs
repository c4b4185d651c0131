namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface for a portal loader implementation.
	/// </summary>
	public interface IPortalLoader {
		IModel AddModel(string file, string name, string pattern);
		string LanguageTranslation(int index);
		IMaterial LoadMaterial(string name);
		IMaterial DuplicateMaterial(IMaterial material);
		string GenerateTextureFromText(string text, string font);
		void DebugOutput(string value);
		IUserInterfaceElement LoadUserInterfaceScript(string script, bool visible);
		IParticleSystem LoadParticleSystemScript(string script);
		bool ARInterface { get; }
		bool ARInterfaceMirrored { get; }
	}
}
