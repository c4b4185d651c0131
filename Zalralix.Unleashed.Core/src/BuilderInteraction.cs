/*
 * Moves building parts, each tracked on its own paddle, onto and off a master paddle. Callers
 * register parts with AddPart and then call Update every frame. Update runs triggerBuild for each
 * part, which uses distance bands with a buffer to decide whether doBuild may move the part.
 * doBuild advances the part's closeScale between 0 (at its own paddle) and 1 (on the master) by
 * the frame's speed. Update also turns each part's indicator arrow toward the master, colours the
 * ring on the master's models[1] while a part is in flight, and shows the particle system when no
 * part is set to travel towards the master.
 */
namespace Zalralix.Unleashed.Core
{
    using Zalralix.Maths;
    using Unleashed.Core.Logic;

    public class BuilderInteraction : IBuilderApplication
    {
        /// <summary>
        /// Mesh the shorter constructor loads as the interaction ring; the two material names below
        /// colour the ring while a part is in flight and while none is.
        /// </summary>
        private const string DEFAULT_RING = "Builder-Ring.mesh";
        private const string DEFAULT_RING_ACTIVE_MAT = "BuilderRingGreen";
        private const string DEFAULT_RING_INACTIVE_MAT = "BuilderRingGray";

        #region instantiation

        /// <summary>
        /// Creates the default ring mesh through the loader under the master paddle pattern, then
        /// chains to the full constructor with the default ring materials and no attach or detach
        /// sounds.
        /// </summary>
        public BuilderInteraction(IPortalLoader1 loader, IModel1 indicator, string masterPaddlePattern, IParticleSystem1 particleSystem, bool showParticleSystem, IPaddleInfo1 info)
            : this(loader, indicator, masterPaddlePattern, particleSystem, showParticleSystem, info, loader.AddModel(DEFAULT_RING, "defaultring", masterPaddlePattern), DEFAULT_RING_ACTIVE_MAT, DEFAULT_RING_INACTIVE_MAT, null, null)
        {
        }

        /// <summary>
        /// The shorter constructor runs first, so these assignments replace the defaults it sets:
        /// distance 200, buffer 10 and no 180-degree rotation.
        /// </summary>
        public BuilderInteraction(IPortalLoader1 loader, IModel1 indicator, string masterPaddlePattern, IParticleSystem1 particleSystem, bool showParticleSystem, IPaddleInfo1 info, float distance, float buffer, bool rotateModels180Degrees)
            : this(loader, indicator, masterPaddlePattern, particleSystem, showParticleSystem, info)
        {
            this.distance = distance;
            this.buffer = buffer;
            this.rotateModels180Degrees = rotateModels180Degrees;
        }

        public BuilderInteraction(IPortalLoader1 loader, IModel1 indicator, string masterPaddlePattern, IParticleSystem1 particleSystem, bool showParticleSystem, IPaddleInfo1 info, IModel1 interactionRing, string ringActiveMat, string ringInactiveMat, string attachPartSound, string detachPartSound)
        {
            // These are the distance bands triggerBuild uses. With 200 and 10, a part may attach
            // closer than 190 and is re-armed only beyond 210, so a distance moving about between
            // 190 and 210 changes nothing.
            distance = 200;
            buffer = 10;
            this.showParticleSystem = showParticleSystem;
            this.particleSystem = particleSystem;
            // A null particle system is accepted here, but Update uses it whenever
            // showParticleSystem is true, so that flag must be false when no system is given.
            if (particleSystem != null)
                this.particleSystem.Rotation *= new Quaternion((Real)(System.Math.PI / 2), 1, 0, 0);
            this.rotateModels180Degrees = false;
            this.masterPaddlePattern = masterPaddlePattern;
            this.loader = loader;
            masterPaddle = info.AddPaddle("base", masterPaddlePattern);
            // The indicator is added before the ring. Update, doBuild and triggerBuild treat
            // models[0] as the build target, and setRingActive treats models[1] as the ring.
            masterPaddle.models.Add(indicator);
            if (particleSystem != null)
            {
                particleSystem.Visible = false;
                // A hidden system is also parked far above the scene at y 10000, the same place
                // Update moves it to whenever it should not show.
                particleSystem.Position = new Vector3(0, 10000, 0);
            }
            indicator.Selectable = false;
            this.ARInterfaceMirrored = loader.ARInterfaceMirrored;
            builderParts = new System.Collections.Generic.List<BuilderPart>();

            masterPaddle.models.Add(interactionRing);
            interactionRing.Selectable = false;
            this.ringActiveMat = loader.LoadMaterial(ringActiveMat);
            this.ringInactiveMat = loader.LoadMaterial(ringInactiveMat);
            this.attachPartSound = attachPartSound;
            this.detachPartSound = detachPartSound;
        }

        #endregion

        #region define build parts

        /// <summary>
        /// Convenience overload: scale 1, no rotation, no offset and no travel positions, with
        /// models not rotated.
        /// </summary>
        public IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info)
        {
            return AddPart(masterPaddle, textureName, meshName, name, paddleNumber, textIndex, info, 1,
                Vector3.Zero, Vector3.Zero);
        }

        public IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, float scale,
            Vector3 rotation, Vector3 position)
        {
            return AddPart(masterPaddle, textureName, meshName, name, paddleNumber, textIndex, info, scale,
                rotation, position, Vector3.Zero, Vector3.Zero, false);
        }

        public IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, float scale,
            Vector3 rotation, Vector3 position, Vector3 startPosition, Vector3 endPosition, bool rotateModels)
        {
            // Counts every registered part. Update(float, IBuilderPart) compares this count with
            // numberOfPartsOnMaster to decide when all parts are on the master.
            totalNumberOfParts++;
            var bp = new BuilderPart(masterPaddle, loader, textureName, meshName, name, paddleNumber, textIndex, info, masterPaddlePattern, rotateModels, scale,
                     rotation, position, startPosition, endPosition);
            builderParts.Add(bp);
            return bp;
        }

        /// <summary>
        /// Works like the other overloads but gives the part its own indicator model, with fixed
        /// defaults for scale, rotation and positions.
        /// </summary>
        public IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex,
            IPaddleInfo1 info, IModel1 indicator)
        {
            totalNumberOfParts++;
            var bp = new BuilderPart(masterPaddle, loader, textureName, meshName, name, paddleNumber, textIndex, info, masterPaddlePattern,
                                                false, 1f, Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, indicator);
            builderParts.Add(bp);
            return bp;
        }

        #endregion

        #region update

        /// <summary>
        /// Single-part frame update, for callers that drive parts one at a time. The part must be a
        /// BuilderPart, since it is cast directly.
        /// </summary>
        public void Update(float deltaTime, IBuilderPart part)
        {
            var modelToSnap = (BuilderPart)part;
            triggerBuild(modelToSnap, part.MasterPaddle, deltaTime);
            // AddedToCount makes the counter change only on transitions. A part that stays at
            // closeScale 1 for many frames is counted once, and is subtracted once when it leaves.
            if (modelToSnap.closeScale == 1.0)
            {
                if (!modelToSnap.AddedToCount)
                {
                    numberOfPartsOnMaster++;
                    modelToSnap.AddedToCount = true;
                }
            }
            else
                                if (modelToSnap.AddedToCount)
            {
                numberOfPartsOnMaster--;
                modelToSnap.AddedToCount = false;
            }
            // While every registered part is counted as on the master, the particles sit 60 units
            // above the master's target model and follow the visibility of its marker.
            if ((numberOfPartsOnMaster == totalNumberOfParts) && showParticleSystem)
            {
                particleSystem.Visible = masterPaddle.models[0].Marker.Visible;
                particleSystem.Position = masterPaddle.models[0].RenderPosition + new Vector3(0, 20 * 3, 0);
            }
            else
            {
                if (showParticleSystem)
                {
                    particleSystem.Visible = false;
                    particleSystem.Position = new Vector3(0, 10000, 0);
                }
                // Attached parts get their default materials back. A part that is not fully
                // attached shows the x-ray material only while its own paddle marker is visible.
                if (modelToSnap.closeScale == 1f)
                {
                    // if not focused exact on paddle reverse xray sequence
                    modelToSnap.XrayMaster.SetMaterials(modelToSnap.defaultMat);
                }
                else
                if (modelToSnap.Paddle.models[0].Marker.Visible)
                {
                    modelToSnap.XrayMaster.SetMaterials(modelToSnap.xrayMasterMat);
                }
            }
        }

        /// <summary>
        /// Frame update for all parts. The speed passed to triggerBuild is deltaTime, so closeScale
        /// moves by deltaTime per call; with deltaTime 0.05 a full trip takes 20 calls.
        /// </summary>
        public void Update(float deltaTime)
        {
            int partsCanceled = 0;
            bool ringActive = false;
            for (int i = 0; i < builderParts.Count; i++)
            {
                triggerBuild(builderParts[i], masterPaddle, deltaTime);
                // The ring counts as active while any part is strictly between its own paddle and
                // the master.
                if ((builderParts[i].closeScale > 0f) && (builderParts[i].closeScale < 1f))
                    ringActive = true;
                // build check
                if (!builderParts[i].towards)
                    partsCanceled++;
                // indicator arrow
                if (builderParts[i].Paddle.baseNeither.Marker.Visible && MasterPaddle.baseNeither.Marker.Visible)
                {
                    builderParts[i].Indicator.Visible = true;

                    // The arrow direction starts as the vector from the master's base model to the
                    // part's base model.
                    Vector3 d1 = builderParts[i].Paddle.baseNeither.RenderPosition - MasterPaddle.baseNeither.RenderPosition;
                    // project direction on horizontal plane, parallel to floor 
                    d1 = perpendicularProjection(builderParts[i].Paddle.baseNeither, d1);
                    // Normalised here because perpendicularProjection returns an unnormalised
                    // vector.
                    d1.Normalize();
                    float distanceToMaster = ((builderParts[i].SolidModel) as IModel2).Distance(ReferencePoint.Center, MasterPaddle.models[0] as IModel2, ReferencePoint.Center, true);
                    Vector3 v2;
                    // An attached part that is nearer than distance minus buffer is measured
                    // against its paddle's negative Z axis; any other part is measured against
                    // positive Z, which turns the arrow's reference by half a turn.
                    if ((builderParts[i].closeScale == 1) && (distanceToMaster < (distance - buffer)) && (distanceToMaster > -1))
                        v2 = new Vector3(0, 0, -1);
                    else
                        v2 = new Vector3(0, 0, 1);
                    // Bearing gives the angle from the reference axis to the projected direction,
                    // from 0 to 2 pi around the paddle's Y axis. The arrow is then set to that
                    // angle about its own Y axis.
                    var bear = Bearing(d1, builderParts[i].Paddle.baseNeither.RenderRotation * v2, builderParts[i].Paddle.baseNeither.RenderRotation.YAxis, false, !this.ARInterfaceMirrored);
                    builderParts[i].Indicator.RotationAngles = new Vector3(0, bear, 0);
                }
                else
                    builderParts[i].Indicator.Visible = false;
            }
            // set ring active
            if (masterPaddle.models.Count > 1)
            {
                // Ring materials are swapped only when the master holds a second model.
                setRingActive(ringActive);
            }
            // reset of xray when master not viewed and no spawn happens
            if ((partsCanceled == builderParts.Count) && showParticleSystem)
            {
                // Reached when every part has towards set to false, which doBuild does when a part
                // reaches closeScale 1. With no parts registered, both counts are zero and this
                // branch is taken too.
                particleSystem.Visible = masterPaddle.models[0].Marker.Visible;
                particleSystem.Position = masterPaddle.models[0].RenderPosition + new Vector3(0, 20 * 3, 0);
            }
            else
            {
                if (showParticleSystem)
                {
                    particleSystem.Visible = false;
                    particleSystem.Position = new Vector3(0, 10000, 0);
                }
                for (int i = 0; i < builderParts.Count; i++)
                {
                    if (builderParts[i].closeScale == 1)
                    {
                        // if not focused exact on paddle reverse xray sequence
                        builderParts[i].XrayMaster.SetMaterials(builderParts[i].defaultMat);
                    }
                    else if (builderParts[i].Paddle.models[0].Marker.Visible)
                        builderParts[i].XrayMaster.SetMaterials(builderParts[i].xrayMasterMat);
                }
            }
        }

        #endregion

        #region properties

        public IPaddle1 MasterPaddle { get { return masterPaddle; } }

        #endregion

        #region helper methods

        /// <summary>
        /// Swaps the ring's material between the active and inactive colours loaded in the
        /// constructor.
        /// </summary>
        private void setRingActive(bool activate)
        {
            if (activate)
                masterPaddle.models[1].SetMaterials(ringActiveMat);
            else
                masterPaddle.models[1].SetMaterials(ringInactiveMat);
        }

        /// <summary>
        /// Moves one part a step along its trip. closeScale rises by speed while towards is true
        /// and falls while it is false, clamped to 0..1, so the exact comparisons with 0 and 1
        /// below hold once a trip ends.
        /// </summary>
        public void doBuild(BuilderPart modelToSnap, IPaddle1 masterPaddle, float speed)
        {
            var newPos = new Vector3(1, 1, 1);
            // The position is cached only while the part's marker is seen, so a lost marker leaves
            // the part interpolating from its last seen place. This single field is shared by all
            // parts.
            if (modelToSnap.SolidModel.Marker.Visible)
            {
                cachedModelToSnapRenderPosition = modelToSnap.SolidModel.RenderPosition;
            }

            // Linear interpolation from the cached position to the master's target: a cached
            // (0,0,0), a target at (100,0,0) and closeScale 0.25 give (25,0,0).
            newPos = ((masterPaddle.models[0].RenderPosition - cachedModelToSnapRenderPosition) * (1 * modelToSnap.closeScale)) + cachedModelToSnapRenderPosition;
            if (rotateModels180Degrees)
                masterPaddle.models[0].Rotation = Quaternion.FromAngleAxis(Utility.PI, Vector3.UnitY);
            // The slerp starts from the part's current render rotation, so each frame builds on
            // the previous frame's result.
            modelToSnap.SolidModel.RenderRotation = Quaternion.Slerp(modelToSnap.closeScale, modelToSnap.SolidModel.RenderRotation, masterPaddle.models[0].RenderRotation, true);
            modelToSnap.SolidModel.RenderPosition = newPos;
            if (!modelToSnap.towards)
            {
                // The detach sound plays only on the first step away from the fully attached
                // state.
                if ((modelToSnap.closeScale == 1f) && (detachPartSound != null))
                {
                    masterPaddle.models[0].PlaySound(detachPartSound, 1f);
                }
                modelToSnap.closeScale = System.Math.Max(0f, modelToSnap.closeScale - speed);
                if (modelToSnap.closeScale < 1)
                {
                    modelToSnap.Paddle.highlightActive = true;
                    modelToSnap.SolidModel.Visible = true;
                    modelToSnap.XrayMaster.SetMaterials(modelToSnap.xrayMasterMat);
                    // The trip back is complete. towards becomes true so the next trip attaches,
                    // and canTravel stays false until triggerBuild re-arms it.
                    if (modelToSnap.closeScale == 0)
                    {
                        modelToSnap.Paddle.highlightActive = false;
                        modelToSnap.canTravel = false;
                        modelToSnap.towards = true;
                        modelToSnap.XraySlave.Visible = false;
                        modelToSnap.xraySlave.Selectable = false;
                    }
                }
            }
            else
            {
                // The attach sound plays only on the first step out of the fully detached state.
                if ((modelToSnap.closeScale == 0) && (attachPartSound != null))
                {
                    masterPaddle.models[0].PlaySound(attachPartSound, 1f);
                }
                modelToSnap.closeScale = System.Math.Min(1f, modelToSnap.closeScale + speed);
                if (modelToSnap.closeScale > 0)
                {
                    modelToSnap.XraySlave.Visible = true;
                    modelToSnap.xraySlave.Selectable = true;
                    (modelToSnap.XraySlave as IModel2).Alpha = 1;
                    modelToSnap.Paddle.highlightActive = true;
                    // The trip is complete. The part gets its default material back, towards flips
                    // so the next trip detaches, and canTravel waits to be re-armed.
                    if (modelToSnap.closeScale == 1)
                    {
                        modelToSnap.XrayMaster.SetMaterials(modelToSnap.defaultMat);
                        modelToSnap.canTravel = false;
                        modelToSnap.towards = false;
                        modelToSnap.Paddle.highlightActive = false;
                        masterPaddle.highlightActive = modelToSnap.Paddle.highlightActive;
                    }
                }
            }
            // The master's highlight always follows the paddle highlight of the part processed
            // last.
            masterPaddle.highlightActive = modelToSnap.Paddle.highlightActive;
        }
        /// <summary>
        /// Decides each frame whether a part may move and keeps its visibility in step. doBuild
        /// runs only when canTravel is set, or when the part is already in flight and outside the
        /// near band.
        /// </summary>
        public void triggerBuild(BuilderPart modelToSnap, IPaddle1 targetPaddle, float speed)
        {
            // boolean value if model is either in moving or at target position
            bool moving = (modelToSnap.closeScale > 0) && (modelToSnap.closeScale < 1);
            // hide modelToSnap and its markers if target model is not visible and model not moving                                                      
            // ensures that solid model material is at default on next start
            if (!moving)
            {
                (modelToSnap.SolidModel as IModel2).VisibleAlways = false;
                // Play-once state of both sounds is cleared while the part is at rest, so the next
                // trip can play them. This is skipped unless both sounds are set.
                if ((attachPartSound != null) && (detachPartSound != null))
                {
                    (masterPaddle.models[0] as IModel2).ResetPlaySoundOnce(attachPartSound);
                    (masterPaddle.models[0] as IModel2).ResetPlaySoundOnce(detachPartSound);
                }
                // A part at rest is ignored until VisibilityIsLongerThanSeconds(0.25f) holds for
                // its paddle model, so a briefly seen marker does not start a trip.
                if (!(modelToSnap.Paddle.models[0] as IModel2).VisibilityIsLongerThanSeconds(0.25f))
                    return;
            }
            else
                (modelToSnap.SolidModel as IModel2).VisibleAlways = true;

            // check if modelToSnap is close enough to target model or in close enough range to continue travelling to its start position
            float dist1 = (modelToSnap.Paddle.baseNeither as IModel2).Distance(ReferencePoint.Center, targetPaddle.models[0] as IModel2, ReferencePoint.Center, true);
            // Near band (closer than distance minus buffer, with -1 excluded) or a trip in
            // progress. A part in flight keeps being handled here whatever the distance.
            if (((dist1 < distance - buffer) && (dist1 > -1)) || moving)
            {
                if (targetPaddle.models[0].Marker.Visible)
                {
                    // Hidden once fully attached, since the master then carries it.
                    modelToSnap.SolidModel.Visible = !(modelToSnap.closeScale == 1);
                    if (modelToSnap.canTravel)
                    {
                        doBuild(modelToSnap, targetPaddle, speed);
                    }
                }
                else if (moving)
                {
                    // toolpiece is no longer on paddle, have it travel to its start position
                    modelToSnap.SolidModel.Visible = modelToSnap.closeScale == 1;
                    if (modelToSnap.canTravel)
                    {
                        doBuild(modelToSnap, targetPaddle, speed);
                    }
                }
            }
            else if ((dist1 > distance + buffer) || (dist1 == -1))
            {
                // Re-arming happens only here, beyond distance plus buffer with the master seen.
                // With the defaults, a part attached below 190 must be pulled past 210; bringing
                // it back within 190 then detaches it.
                if ((dist1 != -1) && targetPaddle.models[0].Marker.Visible)
                {
                    modelToSnap.canTravel = true;
                }
                if (dist1 != -1 && modelToSnap.closeScale != 1)
                {
                    modelToSnap.SolidModel.Visible = true;
                }

                // if model still needs to travel to its starting position or still travels closer to target model, call doBuild
                if (moving)
                {
                    doBuild(modelToSnap, targetPaddle, speed);
                }

                // A distance of -1 always hides the part, overriding any visibility set above.
                if (dist1 == -1)
                {
                    modelToSnap.SolidModel.Visible = false;
                }

                if (modelToSnap.closeScale == 1)
                {
                    modelToSnap.SolidModel.Visible = false;
                }

            }
        }


        /// <summary>
        /// Removes the part of the direction that lies along the model's Y axis: for a unit y, y ×
        /// (d × y) equals d minus (d·y)y. For example, (3,4,0) is normalised to (0.6,0.8,0), and
        /// with y = (0,1,0) the result is (0.6,0,0).
        /// </summary>
        private Vector3 perpendicularProjection(IModel1 base1, Vector3 dirVector)
        {
            dirVector.Normalize();

            Vector3 d2 = base1.RenderRotation.ZAxis;
            d2.Normalize();
            Vector3 yA = base1.RenderRotation.YAxis;
            var crossD = dirVector.Cross(yA);
            return yA.Cross(crossD);
        }
        /// <summary>
        /// Angle gives a value from 0 to pi, and the cross product sets its side. For unit vectors
        /// |cr − up|² = 2 − 2 cr·up, so a value above 2 means cr points away from up, and the angle
        /// becomes 2 pi minus itself (pi/2 becomes 3 pi/2). mirrored XOR clockwise inverts this
        /// test.
        /// </summary>
        private float Bearing(Vector3 vector1, Vector3 vector2, Vector3 up, bool clockwise, bool mirrored)
        {
            var cr = vector1.Cross(vector2);
            cr.Normalize();
            up.Normalize();
            float angle = Angle(vector1, vector2);

            var mirrorClock = mirrored ^ clockwise;
            if (((cr - up).LengthSquared > 2.0f) ^ mirrorClock)
                angle = (2.0f * (float)System.Math.PI) - angle;
            return angle;
        }
        /// <summary>
        /// The cosine divides by the product of both lengths, taken as one square root of the
        /// product of the squared lengths.
        /// </summary>
        private float Angle(Vector3 vector1, Vector3 vector2)
        {
            float dotP = vector1.Dot(vector2);
            var magV1 = System.Math.Sqrt(vector1.LengthSquared * vector2.LengthSquared);
            return Utility.ACos(dotP / (float)magV1);
        }

        #endregion

        /// <summary>
        /// Stays (1,1,1) until a part is first seen.
        /// </summary>
        private Vector3 cachedModelToSnapRenderPosition = new Vector3(1, 1, 1);

        private float distance;
        private float buffer;
        private string masterPaddlePattern;
        private bool showParticleSystem;
        private bool rotateModels180Degrees;

        private System.Collections.Generic.List<BuilderPart> builderParts;
        private IPortalLoader1 loader;
        private IPaddle1 masterPaddle;
        private IParticleSystem1 particleSystem;
        /// <summary>
        /// totalNumberOfParts grows with every AddPart call, while numberOfPartsOnMaster changes
        /// only in Update(float, IBuilderPart).
        /// </summary>
        private int totalNumberOfParts;
        private int numberOfPartsOnMaster;
        private IMaterial1 ringActiveMat;
        private IMaterial1 ringInactiveMat;
        private string attachPartSound;
        private string detachPartSound;
        private bool ARInterfaceMirrored;
    }
}
