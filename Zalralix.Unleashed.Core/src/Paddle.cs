/*
 * Assembles a paddle on one marker pattern from four base models built from prefix-numbered meshes
 * and textures, a paddle mesh, and a list of further models added through the loader. All loading
 * of the bases and mesh happens in the constructor; afterwards the bases are switched through
 * basesVisible, and added models are found by name. Info textures are kept in one list shared by
 * every Paddle, pairing a model name with a texture made from text and one made from a single
 * space. Labels are extra models given their own copy of a material and an image.
 */
using System;
using System.Collections.Generic;
using Zalralix.Unleashed.Core.Logic;
using Zalralix.Maths;
using Axiom.Graphics;

namespace Zalralix.Unleashed.Core
{
    public class Paddle : IPaddle1
    {
        protected IPortalLoader1 m_loader;
        protected IModel1 m_baseNeither;
        protected IModel1 m_baseInfo;
        private IModel1 m_baseBoth;
        private IModel1 m_baseActive;
        private IModel1 m_paddleMesh;
        private string m_paddleFont;
        private string m_paddlePattern;
        private string m_basePrefix;
        private bool m_highlightInfo;
        private bool m_highlightActive;
        private bool m_basesVisible;
        private List<IModel1> m_models; //Does not include basemodels, paddlemesh, etc
        /// <summary>
        /// Static, so entries from all paddles share one list and are found by model name, the
        /// first match winning.
        /// </summary>
        protected static List<TexturesToModel> modelInfoTextures = new List<TexturesToModel>();
        protected internal class TexturesToModel
        {
            private string m_modelName;
            private string[] m_textures;

            public TexturesToModel(string modelName, string[] textures)
            {
                this.m_modelName = modelName;
                this.m_textures = textures;
            }

            public string modelName
            {
                get { return this.m_modelName; }
            }

            public string[] textures
            {
                get { return this.m_textures; }
            }
        }

        /// <summary>
        /// Leaves every field unset, including the model list.
        /// </summary>
        public Paddle()
        {}
        public Paddle(IPortalLoader1 loader, string basePrefix, string paddlePattern)
        {
            this.m_loader = loader;
            this.m_basePrefix = basePrefix;
            this.m_paddlePattern = paddlePattern;
            this.m_paddleFont = "Arial";
            m_models = new List<IModel1>();
            m_models.Clear();

			// Only a prefix of exactly "base" is replaced, and only in the local name used for
			// meshes and textures; the basePrefix property keeps the value passed in.
			if(basePrefix == "base")
				basePrefix = "base-ExtraTextToAvoidClashes72961-";

            // Mesh names are the prefix plus 0 to 3; a null prefix gives plain "0.mesh" and so on,
            // since concatenation treats null as empty.
            m_baseNeither = loader.AddModel(basePrefix + "0.mesh", null, paddlePattern);
            m_baseInfo = loader.AddModel(basePrefix + "1.mesh", null, paddlePattern);
            m_baseActive = loader.AddModel(basePrefix + "2.mesh", null, paddlePattern);
            m_baseBoth = loader.AddModel(basePrefix + "3.mesh", null, paddlePattern);
            basesVisible = true;
            // In the AR interface the paddle mesh has colour writing off on every pass of every
            // technique, so it adds no colour to the image, and it is marked PrivateModel.
            if (loader.ARInterface)
            {
                m_paddleMesh = loader.AddModel("Paddle_MedRes-ExtraTextToAvoidClashes72961.mesh", null, paddlePattern);
                (m_paddleMesh as MarkerModel).PositionOffset = new Vector3(0f, -1f, 0f);
                (m_paddleMesh as MarkerModel).PrivateModel = true;
                foreach (Axiom.Core.SubEntity subEntity in (m_paddleMesh as MarkerModel).SubEntities)
                {
                    Material material = subEntity.Material;
                    for (int i = 0; i < material.TechniqueCount; i++)
                    {
                        for (int j = 0; j < material.GetTechnique(i).PassCount; j++)
                            material.GetTechnique(i).GetPass(j).ColorWriteEnabled = false;
                    }
                }
            }
            else
            {
                m_paddleMesh = loader.AddModel("Paddle_MedRes-ExtraTextToAvoidClashes72961.mesh", null, paddlePattern);
                (m_paddleMesh as MarkerModel).PositionOffset = new Vector3(0f, -2f, 0f);
            }
            // Lifted one unit along the marker's Y axis, which Update turns with the marker.
            m_baseNeither.Translation = Vector3.UnitY;
            m_baseActive.Translation = Vector3.UnitY;
            m_baseBoth.Translation = Vector3.UnitY;
            m_baseInfo.Translation = Vector3.UnitY;

            // Each base gets its own duplicate of baseNeither's current material before its
            // texture is set, so one base's texture does not change the others; baseNeither comes
            // first and duplicates its own.
            if (basePrefix != null)
            {
                changeBaseTexture(baseNeither, basePrefix + "0.png");
                changeBaseTexture(baseInfo, basePrefix + "1.png");
                changeBaseTexture(baseActive, basePrefix + "2.png");
                changeBaseTexture(baseBoth, basePrefix + "3.png");
            }

            // basesVisible already left only baseNeither showing. The bases are then shrunk, made
            // unselectable and taken out of the automatic fade, so their alpha does not follow the
            // marker.
            m_baseActive.Visible = false;
            m_baseBoth.Visible = false;
            m_baseInfo.Visible = false;
            m_baseInfo.Scale *= 0.9f;
            m_baseActive.Scale *= 0.9f;
            m_baseBoth.Scale *= 0.9f;
            m_baseNeither.Scale *= 0.9f;
            m_baseInfo.Selectable = false;
            m_baseActive.Selectable = false;
            m_baseBoth.Selectable = false;
            m_baseNeither.Selectable = false;
            (m_baseInfo as IModel2).AlphaAnimAuto = false;
            (m_baseActive as IModel2).AlphaAnimAuto = false;
            (m_baseBoth as IModel2).AlphaAnimAuto = false;
            (m_baseNeither as IModel2).AlphaAnimAuto = false;
            highlightActive = false;
        }

        public IModel1 getModelByName(string name)
        {
            // Searches only models added through addModel, with a case-sensitive comparison; null
            // when none matches.
            foreach (IModel1 potentialMatch in this.models)
            {
                if (potentialMatch.Name.Equals(name))
                {
                    return potentialMatch;
                }
            }
            return null;
        }

        public string PaddleFont { get { return this.m_paddleFont; } set { this.m_paddleFont = value; } }

        public bool highlightInfo
        {
            get { return m_highlightInfo; }
            set { m_highlightInfo = value; }
        }

        public string basePrefix
        {
            get { return m_basePrefix; }
            set { m_basePrefix = value; }
        }

        public IModel1 baseNeither
        {
            get { return m_baseNeither; }
            set { m_baseNeither = value; }
        }

        public IModel1 baseInfo
        {
            get { return m_baseInfo; }
            set { m_baseInfo = value; }
        }

        public IModel1 baseActive
        {
            get { return m_baseActive; }
            set { m_baseActive = value; }
        }

        public IModel1 baseBoth
        {
            get { return m_baseBoth; }
            set { m_baseBoth = value; }
        }

        public IModel1 paddleMesh
        {
            get { return m_paddleMesh; }
            set { m_paddleMesh = value; }
        }

        public bool basesVisible
        {
            get
            {
                // True when any base is visible or the stored flag is already true; reading can
                // turn the flag on but never off.
                if (baseActive != null && baseActive.Visible == true)
                    m_basesVisible = true;
                if (baseBoth != null && baseBoth.Visible == true)
                    m_basesVisible = true;
                if (baseInfo != null && baseInfo.Visible == true)
                    m_basesVisible = true;
                if (baseNeither != null && baseNeither.Visible == true)
                    m_basesVisible = true;
                return m_basesVisible;
            }
            set
            {
                m_basesVisible = value;
                // True shows only baseNeither and hides the other three; false hides all four.
                // Missing bases are skipped.
                if (value)
                {
                    if (baseActive != null)
                        baseActive.Visible = false;
                    if (baseBoth != null)
                        baseBoth.Visible = false;
                    if (baseInfo != null)
                        baseInfo.Visible = false;
                    if (baseNeither != null)
                        baseNeither.Visible = true;
                }
                else
                {
                    if (baseActive != null)
                        baseActive.Visible = false;
                    if (baseBoth != null)
                        baseBoth.Visible = false;
                    if (baseInfo != null)
                        baseInfo.Visible = false;
                    if (baseNeither != null)
                        baseNeither.Visible = false;
                }
            }
        }

        public bool highlightActive
        {
            get { return m_highlightActive; }
            set { m_highlightActive = value; }
        }

        public List<IModel1> models
        {
            get
            {
                return m_models;
            }
            set
            {
                // The old list is cleared in place, so anyone else holding it sees it emptied.
                if (m_models != null)
                    m_models.Clear();
                m_models = value;
            }
        }

        public string paddlePattern
        {
            get { return m_paddlePattern; }
            set { m_paddlePattern = value; }
        }

        public IModel2 addModel(string meshName, string name, int textIndex)
        {
            IModel2 mod = (IModel2)m_loader.AddModel(meshName, name, this.paddlePattern);
            models.Add(mod);
            // Two textures per model, the translated text for textIndex and a single space, stored
            // under the model's name in the shared list.
            string[] text = new string[] { m_loader.GenerateTextureFromText(m_loader.LanguageTranslation(textIndex), this.PaddleFont, 1024), m_loader.GenerateTextureFromText(" ", this.PaddleFont) };
            modelInfoTextures.Add(new TexturesToModel(mod.Name, text));
            return mod;
        }

        public IModel2 addModel(string meshName, string name)
        {
            IModel2 mod = (IModel2)m_loader.AddModel(meshName, name, this.paddlePattern);
            models.Add(mod);
            return mod;
        }

        private void changeBaseTexture(IModel1 baseModel, string textureName)
        {
            baseModel.SetMaterials(new IMaterial1[] { m_loader.DuplicateMaterial(baseNeither.GetMaterials()[0]) });
            baseModel.GetMaterials()[0].SetTextures(new string[] { textureName });
        }

        protected TexturesToModel FindTextureNamesForModel(string modelname)
        {
            foreach (TexturesToModel texture in modelInfoTextures)
            {
                if (texture.modelName == modelname)
                    return texture;
            }
            return null;
        }

        public void changeModelInfoText(int modelIndex, string newText)
        {
            // With no existing entry, Remove gets null and removes nothing; the new pair is then
            // appended. Unlike addModel, the text is used as given, not translated.
            modelInfoTextures.Remove(FindTextureNamesForModel(m_models[modelIndex].Name));
            modelInfoTextures.Add(new TexturesToModel(m_models[modelIndex].Name, new string[] { m_loader.GenerateTextureFromText(newText, this.PaddleFont), m_loader.GenerateTextureFromText(" ", this.PaddleFont) }));
        }

        public void changeModelInfoText(string modelName, string newText)
        {
            modelInfoTextures.Remove(FindTextureNamesForModel(modelName));
            modelInfoTextures.Add(new TexturesToModel(modelName, new string[] { m_loader.GenerateTextureFromText(newText, this.PaddleFont), m_loader.GenerateTextureFromText(" ", this.PaddleFont) }));
        }

        public void addPaddleLabel(string labelImageFile)
        {
            // The label is not stored by the paddle, so no member here can reach it afterwards.
            PaddleLabel label = new PaddleLabel(m_loader, "intro-ExtraTextToAvoidClashes72961-label.mesh", labelImageFile, this.paddlePattern);
        }

        internal class PaddleLabel
        {
            public IModel1 model;
            public PaddleLabel(IPortalLoader1 loader, string meshFileName, string labelImageFile, string paddlePattern)
            {
                model = loader.AddModel(meshFileName, null, paddlePattern);
                // The image is set on a duplicate rather than on the mesh's own material.
                model.SetMaterials(new IMaterial1[] { loader.DuplicateMaterial(model.GetMaterials()[0]) });
                model.GetMaterials()[0].SetTextures(new string[] { labelImageFile });
                model.Selectable = false;

            }
        }
    }
}
