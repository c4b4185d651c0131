/*
 * Extends Paddle so the info paddle also owns the module's other paddles, which AddPaddle creates
 * with the same loader. updateStart must run before updateEnd each frame. updateStart picks the
 * closest visible model within proximity and sets the highlight flags. updateEnd then turns those
 * flags into base visibility and the info mesh's textures.
 */
using System.Collections.Generic;
using Zalralix.Maths;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// The info paddle: it keeps the module's other paddles, and when one of their models comes
    /// within its proximity it highlights that paddle and shows the model's info text on its info mesh.
    /// </summary>
    public class PaddleInfo : Paddle, IPaddleInfo1
    {
        private readonly List<IPaddle1> paddles = new List<IPaddle1>();
        /// <summary>
        /// The model chosen by the last updateStart, or null when none was in range.
        /// </summary>
        private IModel1 close;

        public PaddleInfo(IPortalLoader1 loader, string basePrefix, string paddlePattern)
            : base(loader, basePrefix, paddlePattern)
        {
            // Uses the same units as marker positions and is compared squared, so 200 becomes
            // 40000.
            proximity = 200;
            canShowInfo = true;
        }

        public IPortalLoader1 loader { get { return m_loader; } }
        public List<IPaddle1> paddleList { get { return paddles; } }
        public IModel1 introMesh { get; set; }
        public IModel1 infoMesh { get; set; }
        public IUserInterfaceElement1 introButton { get; set; }
        public float proximity { get; set; }
        public bool canShowInfo { get; set; }

        /// <summary>The model whose info is shown, or null.</summary>
        public IModel1 Close { get { return close; } }

        public Vector3 ZoomTargetPos { get { return m_baseInfo.RenderPosition; } }

        public bool introVisible
        {
            get { return introMesh != null && introMesh.Visible; }
            set { if (introMesh != null) introMesh.Visible = value; }
        }

        public IPaddle1 AddPaddle(string basePrefix, string paddlePattern)
        {
            Paddle paddle = new Paddle(m_loader, basePrefix, paddlePattern);
            paddles.Add(paddle);
            return paddle;
        }

        public IPaddle1 GetPaddleByName(string name)
        {
            // Returns the first paddle whose pattern matches, or null when none does.
            return paddles.Find(p => p.paddlePattern == name);
        }

        /// <summary>
        /// Finds the model of another paddle closest to this paddle within its proximity.
        /// </summary>
        public void updateStart(IPortal1 portal)
        {
            // Cleared first so a model from an earlier frame is not shown once the info paddle
            // leaves view.
            close = null;
            highlightInfo = false;
            if (!canShowInfo || !m_baseNeither.Marker.Visible)
                return;
            // Squared distances avoid a square root: a model 150 away gives 22500, which is under
            // 40000 and qualifies. A model exactly 200 away does not, because the test is strict.
            float best = proximity * proximity;
            foreach (IPaddle1 p in paddles)
            {
                ((Paddle)p).highlightInfo = false;
                foreach (IModel1 m in p.models)
                {
                    // Hidden markers keep their last pose, so they are skipped rather than matched
                    // on a stale position.
                    if (!m.Marker.Visible)
                        continue;
                    float d = (m.Marker.Position - m_baseNeither.Marker.Position).LengthSquared;
                    // Strict less-than means a tie keeps the model found first.
                    if (d < best)
                    {
                        best = d;
                        close = m;
                    }
                }
            }
            // Lights every paddle whose models include close, and the info paddle itself.
            foreach (IPaddle1 p in paddles)
                if (close != null && p.models.Contains(close))
                    ((Paddle)p).highlightInfo = highlightInfo = true;
        }

        /// <summary>
        /// Shows each paddle's base for its highlight and the close model's info text.
        /// </summary>
        public void updateEnd(float speed)
        {
            ShowBase(this);
            foreach (IPaddle1 p in paddles)
                ShowBase(p);
            // The info mesh shows only when a close model has textures found by its name; those
            // textures go on its first material.
            TexturesToModel textures = close == null ? null : FindTextureNamesForModel(close.Name);
            if (infoMesh != null)
            {
                infoMesh.Visible = textures != null;
                if (textures != null)
                    infoMesh.GetMaterials()[0].SetTextures(textures.textures);
            }
        }

        /// <summary>
        /// When bases are visible, exactly one of the four base models shows. Active and info
        /// highlights together give the both base, only active gives the active base, only info
        /// gives the info base, and neither gives the neither base.
        /// </summary>
        private static void ShowBase(IPaddle1 p)
        {
            if (!p.basesVisible)
                return;
            p.baseNeither.Visible = !p.highlightActive && !p.highlightInfo;
            p.baseInfo.Visible = !p.highlightActive && p.highlightInfo;
            p.baseActive.Visible = p.highlightActive && !p.highlightInfo;
            p.baseBoth.Visible = p.highlightActive && p.highlightInfo;
        }
    }
}
