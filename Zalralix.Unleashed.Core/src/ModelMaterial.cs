/*
 * Wraps one Axiom material with a highlight copy named after it with a ".bright" suffix, and
 * exposes blend mode, culling and textures through IMaterial1. Each setter writes the same change
 * to the material and to the highlight, so the two differ only in lighting. Readers look at the
 * best technique, mostly at its first pass. Culling is translated through the application's
 * Reflected flag. Texture changes are handed to the application as a delegate that rebuilds each
 * pass's texture units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Axiom.Graphics;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core
{
    class ModelMaterial : IMaterial1
    {
        /// <summary>
        /// Used for its Reflected flag and to run texture changes.
        /// </summary>
        private InteractionApplication app;
        private Material material;
        private Material highlight;

        public ModelMaterial(Material material, InteractionApplication application)
        {
            this.material = material;
            this.app = application;
            // Looked up by name first, so all wrappers of the same material share one highlight;
            // only when none exists is a copy made, with lighting off.
            this.highlight = MaterialManager.Instance.GetByName(material.Name + ".bright");
            if (highlight == null)
            {
                this.highlight = material.Clone(material.Name + ".bright");
                this.highlight.Lighting = false;
            }
        }

        /// <summary>
        /// Replacing Material does not replace the highlight, which stays tied to the material
        /// given to the constructor.
        /// </summary>
        public Material Material { get { return material; } set { this.material = value; } }
        public Material Highlight { get { return highlight; } }

        public Zalralix.Unleashed.Core.Logic.BlendMode BlendMode 
        { 
            get
            {
                // Only the first pass of the best technique decides; a material without one throws
                // ArgumentException.
                Technique t = this.material.GetBestTechnique();
                if (t == null) throw new ArgumentException("Material does not contain any techniques");

                Pass p = t.GetPass(0);
                if (p == null) throw new ArgumentException("Technique does not contain any passes");

                // Factor pairs map to modes. Multiply is recognised in two forms, (source Zero,
                // destination SourceColor) and (source DestColor, destination Zero), and any pair
                // not listed reads as Custom.
                if (p.DestinationBlendFactor == SceneBlendFactor.Zero && p.SourceBlendFactor == SceneBlendFactor.One)
                    return BlendMode.Normal;
                if (p.DestinationBlendFactor == SceneBlendFactor.One && p.SourceBlendFactor == SceneBlendFactor.One)
                    return BlendMode.Additive;
                if (p.DestinationBlendFactor == SceneBlendFactor.One && p.SourceBlendFactor == SceneBlendFactor.OneMinusDestColor)
                    return BlendMode.Screen;
                if (p.DestinationBlendFactor == SceneBlendFactor.OneMinusSourceAlpha && p.SourceBlendFactor == SceneBlendFactor.SourceAlpha)
                    return BlendMode.Alpha;
                if (p.DestinationBlendFactor == SceneBlendFactor.SourceColor && p.SourceBlendFactor == SceneBlendFactor.Zero)
                    return BlendMode.Multiply;
                if (p.DestinationBlendFactor == SceneBlendFactor.Zero && p.SourceBlendFactor == SceneBlendFactor.DestColor)
                    return BlendMode.Multiply;
                if (p.DestinationBlendFactor == SceneBlendFactor.SourceColor && p.SourceBlendFactor == SceneBlendFactor.DestColor)
                    return BlendMode.Multiply2X;
                return BlendMode.Custom;
            }
            set
            {
                Technique t = this.material.GetBestTechnique();
                if (t == null) throw new ArgumentException("Material does not contain any techniques");

                Pass p = t.GetPass(0);
                if (p == null) throw new ArgumentException("Technique does not contain any passes");

                switch (value)
                {
                    // SetSceneBlending takes source then destination, matching the pairs the
                    // getter tests, so a mode written here reads back the same.
                    case BlendMode.Normal: p.SetSceneBlending(SceneBlendFactor.One, SceneBlendFactor.Zero); break;
                    case BlendMode.Additive: p.SetSceneBlending(SceneBlendFactor.One, SceneBlendFactor.One); break;
                    case BlendMode.Screen: p.SetSceneBlending(SceneBlendFactor.OneMinusDestColor, SceneBlendFactor.One); break;
                    case BlendMode.Alpha: p.SetSceneBlending(SceneBlendFactor.SourceAlpha, SceneBlendFactor.OneMinusSourceAlpha); break;
                    case BlendMode.Multiply: p.SetSceneBlending(SceneBlendFactor.DestColor, SceneBlendFactor.Zero); break;
                    case BlendMode.Multiply2X: p.SetSceneBlending(SceneBlendFactor.DestColor, SceneBlendFactor.SourceColor); break;
                    // Custom cannot be written; enum values outside these cases leave the pass
                    // unchanged.
                    case BlendMode.Custom: throw new ArgumentException();
                }

                // The main pass has already changed when the highlight is checked, so a highlight
                // without a technique or pass throws after that first change.
                t = this.highlight.GetBestTechnique();
                if (t == null) throw new ArgumentException("Material does not contain any techniques");

                p = t.GetPass(0);
                if (p == null) throw new ArgumentException("Technique does not contain any passes");

                switch (value)
                {
                    case BlendMode.Normal: p.SetSceneBlending(SceneBlendFactor.One, SceneBlendFactor.Zero); break;
                    case BlendMode.Additive: p.SetSceneBlending(SceneBlendFactor.One, SceneBlendFactor.One); break;
                    case BlendMode.Screen: p.SetSceneBlending(SceneBlendFactor.OneMinusDestColor, SceneBlendFactor.One); break;
                    case BlendMode.Alpha: p.SetSceneBlending(SceneBlendFactor.SourceAlpha, SceneBlendFactor.OneMinusSourceAlpha); break;
                    case BlendMode.Multiply: p.SetSceneBlending(SceneBlendFactor.DestColor, SceneBlendFactor.Zero); break;
                    case BlendMode.Multiply2X: p.SetSceneBlending(SceneBlendFactor.DestColor, SceneBlendFactor.SourceColor); break;
                    case BlendMode.Custom: throw new ArgumentException();
                }
            }
        }

        public Zalralix.Unleashed.Core.Logic.CullMode CullMode
        {
            get
            {
                Technique t = this.material.GetBestTechnique();
                if (t == null) throw new ArgumentException("Material does not contain any techniques");

                Pass p = t.GetPass(0);
                if (p == null) throw new ArgumentException("Technique does not contain any passes");

                // A reflected view reverses apparent winding, so clockwise and counter-clockwise
                // swap when app.Reflected is set; any other mode reads as NONE.
                switch (p.CullingMode)
                {
                    case Axiom.Graphics.CullingMode.Clockwise:
                        if (this.app.Reflected)
                            return CullMode.COUNTER_CLOCKWISE;
                        else
                            return CullMode.CLOCKWISE;

                    case Axiom.Graphics.CullingMode.CounterClockwise:
                        if (this.app.Reflected)
                            return CullMode.CLOCKWISE;
                        else
                            return CullMode.COUNTER_CLOCKWISE;

                    case Axiom.Graphics.CullingMode.None:
                        return CullMode.NONE;

                    default: return CullMode.NONE;
                }
            }
            set
            {
                // Starts at None, so a value outside the three cases turns culling off.
                Axiom.Graphics.CullingMode m = Axiom.Graphics.CullingMode.None;

                switch (value)
                {
                    case CullMode.CLOCKWISE:
                        if(this.app.Reflected)
                            m = Axiom.Graphics.CullingMode.CounterClockwise;
                            else
                            m = Axiom.Graphics.CullingMode.Clockwise;
                        break;
                    case Zalralix.Unleashed.Core.Logic.CullMode.COUNTER_CLOCKWISE:
                        if (this.app.Reflected)
                            m = Axiom.Graphics.CullingMode.Clockwise;
                        else
                            m = Axiom.Graphics.CullingMode.CounterClockwise;
                        break;
                    case Zalralix.Unleashed.Core.Logic.CullMode.NONE:
                        m = Axiom.Graphics.CullingMode.None;
                        break;
                }

                // Set on the material and its highlight as wholes, while the getter reads only the
                // first pass of the best technique.
                this.material.CullingMode = m;
                this.highlight.CullingMode = m;
            }
        }
        
        public string[] GetTextures()
        {
            // Unlike SetTextures, there is no fallback to technique 0 here.
            Technique t = this.material.GetBestTechnique();
            if (t == null) throw new ArgumentException("Material does not contain any techniques");

            Pass[] passes = new Pass[t.PassCount];
            for (int i = 0; i < passes.Length; i++)
                passes[i] = t.GetPass(i);

            // Names are flattened pass by pass, then unit by unit, into one list.
            List<string> list = new List<string>();
            for(int i = 0; i < passes.Length; i++)
            {
                for (int j = 0; j < passes[i].TextureUnitStageCount; j++)
                {
                    list.Add(passes[i].GetTextureUnitState(j).TextureName);
                }
            }

            return list.ToArray();
        }

        public void SetTextures(string[] textures)
        {
            // A null array throws before anything is touched; an empty one re-adds every unit
            // unchanged.
            if (textures == null) throw new ArgumentNullException();
            
            Technique t = this.material.GetBestTechnique();
            if(t == null)
                t = this.material.GetTechnique(0);
            if (t == null) throw new ArgumentException("Material does not contain any techniques");

            // Passes are collected on the calling thread; only the rebuild runs inside the
            // delegate given to RunUnrestrictedProcess.
            Pass[] passes = new Pass[t.PassCount];
            for (int i = 0; i < passes.Length; i++)
                passes[i] = t.GetPass(i);

            Technique h = this.highlight.GetBestTechnique();
            if(h == null)
                h = this.highlight.GetTechnique(0);
            if (h == null) throw new ArgumentException("Material does not contain any techniques");

            Pass[] highlightPasses = new Pass[h.PassCount];
            for (int i = 0; i < highlightPasses.Length; i++)
                highlightPasses[i] = h.GetPass(i);

            this.app.RunUnrestrictedProcess(new InteractionApplication.ThreadProcess(delegate()
            {
                for (int i = 0; i < passes.Length; i++)
                {
                    // Copies are taken before the pass is cleared, so each unit's settings come
                    // back on the re-added copy.
                    List<TextureUnitState> mainTex = new List<TextureUnitState>();
                    List<TextureUnitState> highlightTex = new List<TextureUnitState>();

                    for (int j = 0; j < passes[i].TextureUnitStageCount; j++)
                        mainTex.Add(passes[i].GetTextureUnitState(j).Clone(passes[i]));
                    // Highlight passes are indexed by the main pass index, so the highlight needs
                    // at least as many passes as the material.
                    for (int j = 0; j < highlightPasses[i].TextureUnitStageCount; j++)
                        highlightTex.Add(highlightPasses[i].GetTextureUnitState(j).Clone(highlightPasses[i]));

                    passes[i].RemoveAllTextureUnitStates();
                    highlightPasses[i].RemoveAllTextureUnitStates();

                    // The same list is applied to every pass, starting at its first unit: units
                    // past the list keep their names, and extra names get new units after them.
                    // One unit with ["a", "b"] leaves unit 0 showing a and adds a unit for b.
                    for (int j = 0; j < mainTex.Count; j++)
                    {
                        if (textures.Length > j)
                            mainTex[j].SetTextureName(textures[j]);

                        passes[i].AddTextureUnitState(mainTex[j]);
                    }
                    for (int j = 0; j < highlightTex.Count; j++)
                    {
                        if (textures.Length > j)
                            highlightTex[j].SetTextureName(textures[j]);

                        highlightPasses[i].AddTextureUnitState(highlightTex[j]);
                    }

                    for (int j = mainTex.Count; j < textures.Length; j++)
                        passes[i].AddTextureUnitState(passes[i].CreateTextureUnitState(textures[j]));
                    for (int j = highlightTex.Count; j < textures.Length; j++)
                        highlightPasses[i].AddTextureUnitState(highlightPasses[i].CreateTextureUnitState(textures[j]));
                }
                return null;
            }));
        }
        
        /// <summary>
        /// Name of the current material, so it changes when Material is replaced.
        /// </summary>
        public string Name { get { return Material.Name; } }
    }
}
