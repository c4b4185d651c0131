/*
 * Keeps one mesh in the scene attached to a tracked marker pattern. Once per frame, Update reads
 * the marker's pose and turns the marker-relative translation, offset and rotation into a scene
 * pose. It then advances the named animations and the alpha fade, and writes pose, scale and drawn
 * state to the scene node. The fade and the visibility flags depend on each other: the automatic
 * fade follows whether the marker is seen, and a fade-out can keep the model drawn after the
 * marker is lost. Around this core sit distance queries, material wrappers, key-value storage,
 * sounds started through the application's model collection, and Euler-angle helpers that other
 * wrappers reuse.
 */
using System;
using System.Collections.Generic;
using Axiom.Animating;
using Axiom.Core;
using Zalralix.Maths;
using Zalralix.Scene;
using Zalralix.Unleashed.Core.Interaction;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// A mesh placed on a marker pattern. Its translation, scale and rotation are relative to the
    /// marker; its render position and rotation are where it stands in the scene.
    /// </summary>
    class MarkerModel : IModel2
    {
        /// <summary>
        /// Playback state of one named animation, made on first use; a new one starts at position
        /// 0, speed 1, stopped and looping.
        /// </summary>
        class AnimationState
        {
            public float position;
            public float speed = 1f;
            public bool playing;
            public bool looping = true;
        }

        /// <summary>
        /// Reached for the other models and sound functions through app.models, and for the camera
        /// through app.axiomCamera.
        /// </summary>
        private readonly InteractionApplication app;
        private readonly Marker marker;
        private readonly Entity entity;
        /// <summary>
        /// Keyed by animation name; only names the entity really has are added, because State
        /// checks the name before creating an entry.
        /// </summary>
        private readonly Dictionary<string, AnimationState> animationStates = new Dictionary<string, AnimationState>();
        /// <summary>
        /// Two separate stores: a key set through SetValue is not seen by GetBackupValue, and the
        /// reverse.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, object> backupValues = new Dictionary<string, object>();
        /// <summary>
        /// Sounds started through this model; SoundsList prunes it against the sounds app.models
        /// still lists.
        /// </summary>
        private readonly List<ISound2> sounds = new List<ISound2>();
        /// <summary>
        /// Wrappers for the sub-entity materials; null until GetMaterials builds them, after which
        /// the same array is returned on each call.
        /// </summary>
        private ModelMaterial[] materials;
        private bool visible = true;

        /// <summary>
        /// Builds the entity from the mesh file under the given name and attaches it to a new scene
        /// node, which Update moves each frame.
        /// </summary>
        public MarkerModel(InteractionApplication app, string file, string name, Marker marker)
        {
            this.app = app;
            this.marker = marker;
            Name = name;
            entity = new Entity(name, file);
            SceneNode = new SceneNode();
            SceneNode.AttachObject(entity);
        }

        public string Name { get; private set; }
        public IMarker Marker { get { return marker; } }
        public string PatternName { get { return marker.Pattern; } }
        public SceneNode SceneNode { get; private set; }
        public IEnumerable<SubEntity> SubEntities { get { return entity.SubEntities; } }

        /// <summary>Offset from the marker added to the translation.</summary>
        public Vector3 PositionOffset { get; set; }

        /// <summary>A model that the engine places for itself, such as the occluding paddle mesh.</summary>
        public bool PrivateModel { get; set; }

        public bool Selectable { get; set; } = true;
        public int RenderPriority { get; set; }
        public Vector3 Translation { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion Rotation { get; set; } = Quaternion.Identity;
        /// <summary>
        /// Reading converts the stored quaternion back, and pitch always comes back in -π/2..π/2,
        /// so angles set as (π, 0, 0) read back as (0, ±π, ±π), the same rotation.
        /// </summary>
        public Vector3 RotationAngles { get { return QuatToEuler(Rotation); } set { Rotation = EulerToQuat(value); } }
        /// <summary>
        /// Update overwrites this each frame while the marker is visible, so a value set directly
        /// lasts only while the marker is hidden.
        /// </summary>
        public Vector3 RenderPosition { get; set; }
        public Quaternion RenderRotation { get; set; } = Quaternion.Identity;
        public Vector3 RenderRotationAngles { get { return QuatToEuler(RenderRotation); } set { RenderRotation = EulerToQuat(value); } }
        /// <summary>
        /// Another name for RenderPosition, not for Translation.
        /// </summary>
        public Vector3 Position { get { return RenderPosition; } set { RenderPosition = value; } }

        #region Pose and visibility

        /// <summary>
        /// Takes the marker's pose of this frame: the model stands at its translation and offset
        /// from the marker, turned by the marker and then by its own rotation. While the marker is
        /// hidden the model keeps its last pose.
        /// </summary>
        internal void Update(float deltaTime)
        {
            // Stored before the branch so the automatic fade and VisibleState later in this frame
            // see the current marker state.
            MarkerVisible = marker.Visible;
            if (marker.Visible)
            {
                // Rotation is in the marker's frame: the product applies it first and then the
                // marker's turn.
                RenderRotation = marker.Quaternion * Rotation;
                // Translation and offset are turned into the marker's frame before adding; with
                // the marker turned 90° about Y, a translation of (1, 0, 0) ends at the marker
                // position plus (0, 0, -1).
                RenderPosition = marker.Position + marker.Quaternion * (Translation + PositionOffset);
                // The counters grow only while the marker stays in view and fall to zero on the
                // first hidden frame.
                VisibilityCountAsFrames++;
                VisibilityCountAsSeconds += deltaTime;
            }
            else
            {
                VisibilityCountAsFrames = 0;
                VisibilityCountAsSeconds = 0;
            }
            // Only playing animations advance; StepAnimation changes the state objects but not the
            // dictionary, so the loop does not modify what it iterates.
            foreach (KeyValuePair<string, AnimationState> a in animationStates)
                if (a.Value.playing)
                    StepAnimation(a.Key, a.Value, deltaTime);
            // The automatic fade picks its target before the fade steps, so a change of marker
            // visibility starts moving the alpha in the same frame.
            AlphaAnimAutomaticProcess();
            AlphaAnimProcess(deltaTime);
            // The node is written last, after pose, fade and drawn state are settled for this
            // frame.
            SceneNode.Position = RenderPosition;
            SceneNode.Orientation = RenderRotation;
            SceneNode.Scale = Scale;
            SceneNode.IsVisible = VisibleState;
        }

        public bool Visible { get { return visible; } set { visible = value; } }
        public bool VisibleAlways { get; set; }
        public bool MarkerVisible { get; set; }
        public bool MarkerVisOverride { get; set; }

        /// <summary>Whether the model is drawn this frame.</summary>
        public bool VisibleState
        {
            // Visible is a master switch; beyond it, any one reason suffices. Example: the marker
            // has just been lost with the automatic fade on, so MarkerVisible is false, but the
            // fade-out was started with visibleForWholeAlphaAnim true and keeps the model drawn
            // until the alpha reaches 0.
            get { return visible && (VisibleAlways || MarkerVisOverride || MarkerVisible || (VisibleForWholeAlpahAnim && AlphaAnimIsAnimating)); }
        }

        public int VisibilityCountAsFrames { get; set; }
        public float VisibilityCountAsSeconds { get; set; }

        /// <summary>
        /// Inclusive test: with 0.5 seconds counted, this is true for 0.5 while
        /// VisibilityIsLongerThanSeconds is false.
        /// </summary>
        public bool VisibilityPassedAsSeconds(float time)
        {
            return VisibilityCountAsSeconds >= time;
        }

        public bool VisibilityIsLongerThanSeconds(float time)
        {
            return VisibilityCountAsSeconds > time;
        }

        /// <summary>
        /// Nearest other model by marker position, skipping itself, models on the same marker and
        /// models whose marker is out of view. Squared lengths give the same order as lengths
        /// without a square root. Null when no model qualifies.
        /// </summary>
        public IModel1 ClosestModel
        {
            get
            {
                IModel1 closest = null;
                float best = float.MaxValue;
                for (int i = 0; i < app.models.ModelCount; i++)
                {
                    IModel1 m = app.models[i];
                    if (m == this || m.Marker == Marker || !m.Marker.Visible)
                        continue;
                    float d = (m.Marker.Position - Marker.Position).LengthSquared;
                    if (d < best)
                    {
                        best = d;
                        closest = m;
                    }
                }
                return closest;
            }
        }

        public AxisAlignedBox BoundingBox { get { return new AxisAlignedBox(Vector3.Zero, Vector3.Zero); } }

        /// <summary>
        /// Scales the model so that its largest side has the given size.
        /// </summary>
        public void AutoScale(float size)
        {
            // Largest extent of the box; a box of size (2, 4, 1) with size 1 gives a uniform scale
            // of 0.25. A zero-sized box leaves Scale unchanged and keeps the division from being
            // by zero.
            Vector3 s = BoundingBox.Size;
            float largest = Math.Max(s.x, Math.Max(s.y, s.z));
            if (largest > 0)
                Scale = new Vector3(1, 1, 1) * (size / largest);
        }

        /// <summary>
        /// Moves the model so that the centre of its bottom stands on the marker.
        /// </summary>
        public void AutoPosition()
        {
            AxisAlignedBox box = BoundingBox;
            // Box coordinates are scaled but not rotated; box centre (1, -2, 0) with minimum y -2
            // and Scale 2 gives Translation (-2, 4, 0).
            Translation = -new Vector3(box.Center.x, box.Minimum.y, box.Center.z) * Scale;
        }

        public void LookAt(Vector3 towards)
        {
            // Only the horizontal direction counts: the yaw atan2(x, z) is 0 toward +Z and π/2
            // toward +X. The whole Rotation is replaced, dropping any pitch or roll, and Update
            // still composes it after the marker's rotation.
            Vector3 d = towards - RenderPosition;
            Rotation = Quaternion.FromAngleAxis((float)Math.Atan2(d.x, d.z), Vector3.UnitY);
        }

        public void LookAtCamera(IPortal1 portal)
        {
            LookAt(portal.CameraPosition);
        }

        #endregion

        #region Distances

        /// <summary>
        /// Center means the scaled bounding-box centre, turned by the render rotation and added to
        /// the render position; any other reference point gives the pivot itself.
        /// </summary>
        private Vector3 Point(ReferencePoint rp)
        {
            return rp == ReferencePoint.Center ? RenderPosition + RenderRotation * (BoundingBox.Center * Scale) : RenderPosition;
        }

        /// <summary>
        /// Plain render-position distance with no visibility check, so a hidden marker's model is
        /// measured from its last pose.
        /// </summary>
        public float Distance(IModel1 model)
        {
            return (RenderPosition - model.RenderPosition).Length;
        }

        public float Distance(IModel1 model, Vector3 offset)
        {
            return (RenderPosition + offset - model.RenderPosition).Length;
        }

        public float Distance(IModel2 target)
        {
            return Distance(ReferencePoint.Pivot, target, ReferencePoint.Pivot);
        }

        public float Distance(ReferencePoint thisReferencePoint, IModel2 target, ReferencePoint targetReferencePoint)
        {
            return Distance(thisReferencePoint, target, targetReferencePoint, false);
        }

        /// <summary>
        /// Distance between the two models, or -1 when a marker is not in view (or, with the last
        /// known render position, has never been seen).
        /// </summary>
        public float Distance(ReferencePoint thisReferencePoint, IModel2 target, ReferencePoint targetReferencePoint, bool useLastKnownRenderPosition)
        {
            // Only MarkerModel targets can be measured; any other IModel2 also gives -1.
            MarkerModel other = target as MarkerModel;
            if (other == null)
                return -1;
            // With the flag, a marker seen at least once counts, and the pose Update kept while it
            // is hidden is used.
            bool known = useLastKnownRenderPosition ? marker.Seen && other.marker.Seen : marker.Visible && other.marker.Visible;
            if (!known)
                return -1;
            return (Point(thisReferencePoint) - other.Point(targetReferencePoint)).Length;
        }

        /// <summary>
        /// DerivedPosition is the camera's world position; there is no visibility check here.
        /// </summary>
        public float DistanceToCamera(ReferencePoint rp)
        {
            return (Point(rp) - app.axiomCamera.DerivedPosition).Length;
        }

        #endregion

        #region Materials

        public IMaterial1[] GetMaterials()
        {
            // Built once from the sub-entity materials in sub-entity order; later calls return the
            // same array, so changes made through it persist.
            if (materials == null)
            {
                List<ModelMaterial> list = new List<ModelMaterial>();
                foreach (SubEntity s in entity.SubEntities)
                    list.Add(new ModelMaterial(s.Material, app));
                materials = list.ToArray();
            }
            return materials;
        }

        public void SetMaterials(params IMaterial1[] materials)
        {
            List<ModelMaterial> list = new List<ModelMaterial>();
            for (int i = 0; i < entity.SubEntities.Count; i++)
            {
                // Materials are reused in turn: three sub-entities and two materials get 0, 1, 0.
                // Each item must be a ModelMaterial or the cast throws, and an empty array fails
                // on the modulo when there are sub-entities.
                ModelMaterial m = (ModelMaterial)materials[i % materials.Length];
                entity.SubEntities[i].Material = m.Material;
                list.Add(m);
            }
            // Replaces the cache so GetMaterials returns the assigned wrappers rather than
            // rebuilding from the entity.
            this.materials = list.ToArray();
        }

        public string TextureName
        {
            // First texture of the first material; throws when there is none. The setter replaces
            // that material's whole texture list with the one name.
            get { return GetMaterials()[0].GetTextures()[0]; }
            set { SetTexture(value); }
        }

        public void SetTexture(string textureName)
        {
            GetMaterials()[0].SetTextures(new string[] { textureName });
        }

        #endregion

        #region Values

        public void SetValue(string valueName, object value) { values[valueName] = value; }
        /// <summary>
        /// A missing key and a stored null both give null.
        /// </summary>
        public object GetValue(string valueName) { object v; return values.TryGetValue(valueName, out v) ? v : null; }
        public void SetBackupValue(string valueName, object value) { backupValues[valueName] = value; }
        public object GetBackupValue(string valueName) { object v; return backupValues.TryGetValue(valueName, out v) ? v : null; }

        #endregion

        #region Alpha animation

        public float Alpha { get; set; } = 1f;
        public bool AlphaAnimAuto { get; set; } = true;
        public float AlphaAnimAutoLengthIn { get; set; } = 0.25f;
        public float AlphaAnimAutoLengthOut { get; set; } = 0.25f;
        public bool VisibleForWholeAlpahAnim { get; set; }
        public bool AlphaAnimIsAnimating { get; set; }
        public float AlphaAnimStartPoint { get; set; }
        public float AlphaAnimEndPoint { get; set; } = 1f;
        public float AlphaAnimDuration { get; set; }
        public float AlphaAnimSpeed { get; set; }
        public AlphaAnimationType AlphaAnimType { get; set; }

        public void SetAlphaAnimation(float startPoint, float endPoint, float animationDuration, bool visibleForWholeAlphaAnim)
        {
            Alpha = startPoint;
            SetAlphaAnimation(endPoint, animationDuration, visibleForWholeAlphaAnim);
        }

        public void SetAlphaAnimation(float endPoint, float animationDuration, bool visibleForWholeAlphaAnim)
        {
            // Speed is distance over duration: from alpha 0.2 to 1 in 0.4 s gives 2 per second. A
            // duration of zero or less gives the largest float, so the next AlphaAnimProcess jumps
            // straight to the end.
            SetAlphaAnimation(endPoint, visibleForWholeAlphaAnim, animationDuration > 0 ? Math.Abs(endPoint - Alpha) / animationDuration : float.MaxValue);
            AlphaAnimDuration = animationDuration;
        }

        public void SetAlphaAnimation(float endPoint, bool visibleForWholeAlphaAnim, float animationSpeed)
        {
            AlphaAnimStartPoint = Alpha;
            AlphaAnimEndPoint = endPoint;
            AlphaAnimSpeed = animationSpeed;
            VisibleForWholeAlpahAnim = visibleForWholeAlphaAnim;
            // No fade starts when the alpha is already at the end point.
            AlphaAnimIsAnimating = Alpha != endPoint;
        }

        /// <summary>
        /// Moves the alpha towards its end point at the animation's speed.
        /// </summary>
        public void AlphaAnimProcess(float deltaTime)
        {
            if (!AlphaAnimIsAnimating)
                return;
            float step = AlphaAnimSpeed * deltaTime;
            // Snaps to the end once within one step, so the alpha never overshoots; speed 4 with
            // deltaTime 1/60 moves about 0.067 per frame, and a fade from 1 to 0 takes about 15
            // frames.
            if (Math.Abs(AlphaAnimEndPoint - Alpha) <= step)
            {
                Alpha = AlphaAnimEndPoint;
                AlphaAnimIsAnimating = false;
            }
            else
                Alpha += Math.Sign(AlphaAnimEndPoint - Alpha) * step;
        }

        /// <summary>
        /// With the automatic fade on, fades in when the marker comes into view and out when it goes.
        /// </summary>
        public void AlphaAnimAutomaticProcess()
        {
            if (!AlphaAnimAuto)
                return;
            float target = MarkerVisible ? 1f : 0f;
            // Restarts when the target flips, or when the fade is idle but the alpha was moved off
            // the target directly. While the automatic fade is on, the alpha is therefore drawn
            // back to 1 in view and 0 out of view. Only a fade-out keeps the model drawn for its
            // whole length.
            if (AlphaAnimEndPoint != target || (!AlphaAnimIsAnimating && Alpha != target))
                SetAlphaAnimation(target, MarkerVisible ? AlphaAnimAutoLengthIn : AlphaAnimAutoLengthOut, !MarkerVisible);
        }

        #endregion

        #region Sounds

        /// <summary>
        /// Records only results that are ISound2; other results are returned but never listed by
        /// SoundsList.
        /// </summary>
        private ISound1 Keep(ISound1 sound)
        {
            ISound2 s = sound as ISound2;
            if (s != null)
                sounds.Add(s);
            return sound;
        }

        public ISound1 PlaySound(string name, float volume)
        {
            return Keep(app.models.PlaySound(name, volume));
        }

        public ISound1 PlayLoopingSound(string name, float volume)
        {
            return Keep(app.models.PlayLoopingSound(name, volume));
        }

        public ISound1 PlaySound(string name, float volume, bool serial, SoundBehaviourAtEnd behaviour, bool autoResetPlayOnce)
        {
            return Keep(app.models.PlaySound(name, volume, serial, behaviour, autoResetPlayOnce));
        }

        public ISound2 PlaySoundOnce(string name, float volume)
        {
            return PlaySoundOnce(name, volume, true);
        }

        public ISound2 PlaySoundOnce(string name, float volume, bool autoResetPlayOnce)
        {
            // The cast throws if the portal returns a sound that is not an ISound2.
            return (ISound2)PlaySound(name, volume, false, SoundBehaviourAtEnd.PlayOnce, autoResetPlayOnce);
        }

        public ISound2 PlaySoundSerial(string name, float volume)
        {
            return (ISound2)PlaySound(name, volume, true, SoundBehaviourAtEnd.StopLoop, true);
        }

        /// <summary>This model's sounds that the portal still holds.</summary>
        public ISound2[] SoundsList()
        {
            // Drops each kept sound that app.models no longer lists, compared through
            // Array.IndexOf, before copying the rest.
            sounds.RemoveAll(s => Array.IndexOf(app.models.SoundsList(), s) < 0);
            return sounds.ToArray();
        }

        public ISound2[] CurrentSounds()
        {
            return SoundsList();
        }

        public ISound2[] SoundsPlaying()
        {
            return Array.FindAll(SoundsList(), s => s.IsPlaying);
        }

        public void ResetPlaySoundOnce(string name)
        {
            app.models.ResetPlaySoundOnce(name);
        }

        public void ResetPlaySoundOnce()
        {
            // Resets each sound this model still holds, by its name, through app.models.
            foreach (ISound2 s in SoundsList())
                app.models.ResetPlaySoundOnce(s.Name);
        }

        #endregion

        #region Animations

        private Animation GetAnimation(int index)
        {
            return entity.Animations[index];
        }

        private Animation GetAnimation(string name)
        {
            // Unknown names throw ArgumentException rather than give null; every name-based member
            // below goes through here.
            Animation a = entity.Animations.Find(x => x.Name == name);
            if (a == null)
                throw new ArgumentException("No animation " + name + " in " + Name);
            return a;
        }

        private AnimationState State(string name)
        {
            // Called only for its check, so no state is ever created for a name the entity lacks.
            GetAnimation(name);
            AnimationState s;
            if (!animationStates.TryGetValue(name, out s))
                animationStates[name] = s = new AnimationState();
            return s;
        }

        private void StepAnimation(string name, AnimationState s, float deltaTime)
        {
            float length = GetAnimation(name).Length;
            // Speed scales the step: with length 2, position 1.9 and deltaTime 0.2 the position
            // becomes 2.1, which wraps to 0.1 when looping or stops at 2 otherwise. The length
            // check keeps a zero-length animation out of the modulo, which would give NaN.
            s.position += deltaTime * s.speed;
            if (s.position >= length)
            {
                if (s.looping && length > 0)
                    s.position %= length;
                else
                {
                    s.position = length;
                    s.playing = false;
                }
            }
        }

        public void SetAnimation(string name, bool playing) { State(name).playing = playing; }
        /// <summary>
        /// Setting a speed also starts playback; the three-argument form then moves the position,
        /// with no check against the length.
        /// </summary>
        public void SetAnimation(string name, float speed) { AnimationState s = State(name); s.speed = speed; s.playing = true; }
        public void SetAnimation(string name, float speed, float position) { SetAnimation(name, speed); State(name).position = position; }
        /// <summary>
        /// Index overloads turn the index into a name and share the name-keyed state with the
        /// string overloads.
        /// </summary>
        public void SetAnimation(int index, bool playing) { SetAnimation(GetAnimation(index).Name, playing); }
        public int GetAnimationsCount() { return entity.Animations.Count; }
        public string GetAnimationName(int index) { return GetAnimation(index).Name; }
        public float GetAnimationLength(int index) { return GetAnimation(index).Length; }
        public float GetAnimationLength(string name) { return GetAnimation(name).Length; }
        public float GetAnimationCurrentPosition(int index) { return State(GetAnimationName(index)).position; }
        public float GetAnimationCurrentPosition(string name) { return State(name).position; }
        public bool GetAnimationIsPlaying(int index) { return State(GetAnimationName(index)).playing; }
        public bool GetAnimationIsPlaying(string name) { return State(name).playing; }
        public float GetAnimationSpeed(int index) { return State(GetAnimationName(index)).speed; }
        public float GetAnimationSpeed(string name) { return State(name).speed; }
        public bool GetAnimationIsLooping(int index) { return State(GetAnimationName(index)).looping; }
        public bool GetAnimationIsLooping(string name) { return State(name).looping; }
        public void SetAnimationIsLooping(int index, bool loopAnimation) { State(GetAnimationName(index)).looping = loopAnimation; }
        public void SetAnimationIsLooping(string name, bool loopAnimation) { State(name).looping = loopAnimation; }

        #endregion

        #region Bones

        /// <summary>
        /// The meshes carry no skeleton in the renderer stand-in, so every bone name is unknown.
        /// </summary>
        private Exception NoBone(string boneName)
        {
            return new ArgumentException("No bone " + boneName + " in " + Name);
        }

        public Vector3 GetBonePosition(string boneName) { throw NoBone(boneName); }
        public Vector3 GetBoneRenderPosition(string boneName) { throw NoBone(boneName); }
        public Quaternion GetBoneRotation(string boneName) { throw NoBone(boneName); }
        public Quaternion GetBoneRenderRotation(string boneName) { throw NoBone(boneName); }

        #endregion

        #region Euler angles

        /// <summary>
        /// Angles in radians about X, Y and Z, applied as yaw (Y), then pitch (X), then roll (Z).
        /// </summary>
        public static Quaternion EulerToQuat(Vector3 angles)
        {
            return Quaternion.FromAngleAxis(angles.y, Vector3.UnitY) * Quaternion.FromAngleAxis(angles.x, Vector3.UnitX) * Quaternion.FromAngleAxis(angles.z, Vector3.UnitZ);
        }

        public static Vector3 QuatToEuler(Quaternion q)
        {
            // Only the five rotation-matrix entries the angles need are built from the unit
            // quaternion.
            float m12 = 2 * (q.y * q.z - q.w * q.x);
            float m02 = 2 * (q.x * q.z + q.w * q.y);
            float m22 = 1 - 2 * (q.x * q.x + q.y * q.y);
            float m10 = 2 * (q.x * q.y + q.w * q.z);
            float m11 = 1 - 2 * (q.x * q.x + q.z * q.z);
            // Pitch comes from asin of -m12, clamped to [-1, 1] so rounding just past 1 gives ±π/2
            // instead of NaN; yaw and roll come from atan2. Example: a pure yaw of π/2 gives m02 =
            // 1 and m22 = 0, hence (0, π/2, 0).
            return new Vector3((float)Math.Asin(Math.Max(-1f, Math.Min(1f, -m12))), (float)Math.Atan2(m02, m22), (float)Math.Atan2(m10, m11));
        }

        #endregion
    }
}
