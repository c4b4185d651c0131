/*
 * Builds one buildable part shown on a paddle: a solid model, two x-ray copies of the same mesh
 * with their own materials, and a direction indicator. The base constructor does all the loading
 * and setup. The second constructor chains to it, then scales, places and optionally orients the
 * three models together. The third chains further only to swap in a caller-supplied indicator.
 */
using Zalralix.Toolkit;
using Zalralix.Data;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core
{
	public class BuilderPart :IBuilderPart
	{
		const string DEFAULT_ARROW = "Builder-Arrow1.mesh";
		private IPaddle1 masterPaddle;
		/// <summary>
		/// Set to 0 by the base constructor and not read elsewhere in this class.
		/// </summary>
		public float closeScale;
		public bool canTravel;

		public bool towards;
		public IModel1 solidModel;
		public IModel1 xrayMaster;
		public IModel1 xraySlave;
		public IMaterial1[] defaultMat;
		public IMaterial1[] xraySlaveMat;
		public IMaterial1[] xrayMasterMat;
		private IPaddle1 paddle;
		private IModel1 indicator;
		/// <summary>
		/// Starts false and changes only through the AddedToCount property.
		/// </summary>
		private bool addedToCount = false;

		public BuilderPart(IPaddle1 masterPaddle, IPortalLoader1 loader, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, string masterPaddlePattern, bool rotateModels)
		{
            this.masterPaddle = masterPaddle;
            
            {
                // Every model of this part except the master x-ray copy is added to this "base"
                // paddle.
                this.paddle = info.AddPaddle("base", paddleNumber);
                this.paddle.addModel(meshName, name, textIndex);
                // Lowers the solid model one unit on Y. The second constructor keeps this offset
                // when it is given a zero position.
                this.paddle.models[0].Translation = new Zalralix.Maths.Vector3(0, -1, 0);
                this.closeScale = 0.0f;
                this.canTravel = true;
                this.towards = true;
                this.solidModel = this.paddle.models[0];
                // The master x-ray copy comes from the loader using masterPaddlePattern, not from
                // this part's paddle.
                this.xrayMaster = loader.AddModel(meshName, null, masterPaddlePattern);
                this.xraySlave = this.paddle.addModel(meshName, name + "Xray", textIndex);
                // All three arrays match the solid model's material count. defaultMat keeps the
                // solid model's original materials, while each x-ray slot gets its own
                // LoadMaterial call.
                this.defaultMat = new IMaterial1[this.solidModel.GetMaterials().Length];
                this.xraySlaveMat = new IMaterial1[this.solidModel.GetMaterials().Length];
                this.xrayMasterMat = new IMaterial1[this.solidModel.GetMaterials().Length];
                for (int i = 0; i < this.defaultMat.Length; i++)
                {
                    this.defaultMat[i] = this.solidModel.GetMaterials()[i];
                    this.xraySlaveMat[i] = loader.LoadMaterial("Builder/xraySlave");
                    this.xrayMasterMat[i] = loader.LoadMaterial("Builder/xrayMaster");
                }

                this.xraySlave.SetMaterials(this.xraySlaveMat);
                this.xrayMaster.SetMaterials(this.xrayMasterMat);
                // Neither x-ray copy can be selected, and only the slave starts hidden.
                this.xraySlave.Visible = false;
                this.xraySlave.Selectable = false;
                this.xrayMaster.Selectable = false;
                // Turns all three models half a turn (PI radians) about the Y axis.
                if (rotateModels)
                {
                    this.xrayMaster.Rotation = this.xraySlave.Rotation = this.solidModel.Rotation = Zalralix.Maths.Quaternion.FromAngleAxis(Zalralix.Maths.Utility.PI, Zalralix.Maths.Vector3.UnitY);
                }
                // solidModel is paddle.models[0], so these lines copy its rotation onto both x-ray
                // copies and keep all three aligned.
                this.solidModel.Rotation = this.paddle.models[0].Rotation;
                this.xraySlave.Rotation = this.paddle.models[0].Rotation;
                this.xrayMaster.Rotation = this.paddle.models[0].Rotation;
                // This default arrow is added to the paddle even when the third constructor later
                // replaces the indicator reference.
                this.indicator = this.paddle.addModel(DEFAULT_ARROW, null);
			}
		}

		public BuilderPart(IPaddle1 masterPaddle, IPortalLoader1 loader, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, string masterPaddlePattern, bool rotateModels, float scale, Zalralix.Maths.Vector3 rotationAngle, Zalralix.Maths.Vector3 position, Zalralix.Maths.Vector3 startPosition, Zalralix.Maths.Vector3 endPosition) : this(masterPaddle, loader, textureName, meshName, name, paddleNumber, textIndex, info, masterPaddlePattern, rotateModels)
		{
			// Multiplies the solid model's scale and copies the product to both x-ray models. For
			// example, a solid scale of 2 with scale 0.5 leaves all three at 1.
			this.xrayMaster.Scale = this.xraySlave.Scale = this.SolidModel.Scale *= scale;
            // A zero position means "keep the current translations" rather than moving the models
            // to the origin.
            if (position != Zalralix.Maths.Vector3.Zero)
            {
                this.xrayMaster.Translation = this.xraySlave.Translation = this.SolidModel.Translation = position;
            }
            // The angles apply only without rotateModels, so they never override the half turn.
            if (!rotateModels)
            {
                this.xrayMaster.RotationAngles = this.xraySlave.RotationAngles = this.SolidModel.RotationAngles = rotationAngle;
            }
		}

       public BuilderPart(IPaddle1 masterPaddle, IPortalLoader1 loader, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, string masterPaddlePattern, bool rotateModels, float scale, Zalralix.Maths.Vector3 rotationAngle, Zalralix.Maths.Vector3 position, Zalralix.Maths.Vector3 startPosition, Zalralix.Maths.Vector3 endPosition, IModel1 indicator) : this(masterPaddle, loader, textureName, meshName, name, paddleNumber, textIndex, info, masterPaddlePattern, rotateModels, scale, rotationAngle, position, startPosition, endPosition)
       {
           // Only the reference changes. The arrow created by the base constructor stays on the
           // paddle.
           this.indicator = indicator;
       }

		#region IBuilderPart Members

		public IPaddle1 MasterPaddle
		{
			get
			{
				return masterPaddle;
			}
			set
			{
				masterPaddle = value;
			}
		}

		public IModel1 XraySlave
		{
			get
			{
				return xraySlave;
			}
			set
			{
				xraySlave = value;
			}
		}

		public bool AddedToCount
		{
			get
			{
				return addedToCount;
			}
			set
			{
				addedToCount = value;
			}
		}

		public IModel1 XrayMaster
		{
			get { return xrayMaster; }
			set { xrayMaster = value; }
		}

		public IModel1 SolidModel
		{
			get
			{
				return solidModel;
			}
			set
			{
				solidModel = value;
			}
		}

		public IPaddle1 Paddle 
		{
			get { return paddle; }
			set { paddle = value; }
		}

		public IModel1 Indicator
		{
			get { return indicator; }
			set { indicator = value; }
		}
		
		#endregion
	}
}
