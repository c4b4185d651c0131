/*
 * Extends a model with placement, distance measurement, named values, visibility timing, alpha
 * fading, sound playback, animation queries and bone queries. Alpha fading has start, end,
 * duration and speed properties. SetAlphaAnimation overloads fill these in, and there are two
 * process methods, one of which takes elapsed time.
 */
using Zalralix.Maths;
using Zalralix.Scene;


namespace Zalralix.Unleashed.Core.Logic
{
    /// <summary>
    /// Chooses the point of a model that a distance is measured from: its pivot or its center.
    /// </summary>
    public enum ReferencePoint
    {
        Pivot,
        Center
    }

    public interface IModel2: IModel1
    {
        Vector3 Position { get; set; }

        float Distance(ReferencePoint thisReferencePoint, IModel2 target, ReferencePoint targetReferencePoint);
        /// <summary>
        /// Adds a flag for measuring from the last known render position.
        /// </summary>
        float Distance(ReferencePoint thisReferencePoint, IModel2 target, ReferencePoint targetReferencePoint, bool useLastKnownRenderPosition);
        void LookAt(Vector3 towards);
        void LookAtCamera(IPortal1 portal);
        
        string TextureName { get; set; }

        /// <summary>
        /// Values are stored as object, so callers must cast whatever the getters return.
        /// </summary>
        void SetBackupValue(string valueName, object value);
        object GetBackupValue(string valueName);
        void SetValue(string valueName, object value);
        object GetValue(string valueName);

        bool VisibleState { get; }
        bool VisibilityPassedAsSeconds(float time);
        bool VisibilityIsLongerThanSeconds(float time);

        void SetTexture(string textureName);

        bool VisibleAlways { get; set; }

		bool MarkerVisible { get; set; }
		bool MarkerVisOverride { get; set; }
        
		/// <summary>
		/// Visibility duration can be read and written both as a frame count and as seconds.
		/// </summary>
		int VisibilityCountAsFrames { get; set; }
        float VisibilityCountAsSeconds { get; set; }

        /// <summary>
        /// Settings for automatic fading: a switch, plus separate lengths for fading in and fading
        /// out.
        /// </summary>
        bool AlphaAnimAuto { get; set; }
        float AlphaAnimAutoLengthIn { get; set; }
        float AlphaAnimAutoLengthOut { get; set; }
        
        bool VisibleForWholeAlpahAnim { get; set; }
        bool AlphaAnimIsAnimating { get; set; }

        void SetAlphaAnimation(float startPoint, float endPoint, float animationDuration, bool visibleForWholeAlphaAnim);
        void AlphaAnimProcess(float deltaTime);
        void AlphaAnimAutomaticProcess();
        /// <summary>
        /// This overload and the next take the same types in a different order. A float before the
        /// flag is a duration, and a float after it is a speed, so argument order decides which one
        /// is set.
        /// </summary>
        void SetAlphaAnimation(float endPoint, float animationDuration, bool visibleForWholeAlphaAnim);
        void SetAlphaAnimation(float endPoint, bool visibleForWholeAlphaAnim, float animationSpeed);
        
        /// <summary>
        /// AlphaAnimType selects the interpolation curve; linear is the only one defined.
        /// </summary>
        float Alpha { get; set; }
        float AlphaAnimStartPoint { get; set; }
        float AlphaAnimEndPoint { get; set; }
        float AlphaAnimDuration { get; set; }
        float AlphaAnimSpeed { get; set; }
        AlphaAnimationType AlphaAnimType { get; set; }

        AxisAlignedBox BoundingBox { get; }

        void AutoScale(float size);
        void AutoPosition();

        /// <summary>
        /// This general call returns ISound1, while the once and serial shortcuts return ISound2.
        /// Callers who need Name or IsPlaying from it must cast.
        /// </summary>
        ISound1 PlaySound(string name, float volume, bool serial, SoundBehaviourAtEnd behaviour, bool autoResetPlayOnce);
        ISound2 PlaySoundOnce(string name, float volume);
        ISound2 PlaySoundSerial(string name, float volume);
        ISound2[] CurrentSounds();
        ISound2[] SoundsList();
        ISound2[] SoundsPlaying();
        /// <summary>
        /// Play-once state can be reset by sound name or with no name given. The last PlaySoundOnce
        /// overload can ask for it to reset automatically.
        /// </summary>
        void ResetPlaySoundOnce(string name);
        void ResetPlaySoundOnce();
        ISound2 PlaySoundOnce(string name, float volume, bool autoResetPlayOnce);

        /// <summary>
        /// DistanceToCamera takes a reference point for this model only.
        /// </summary>
        float Distance(IModel2 target);
        float DistanceToCamera(ReferencePoint rp);
        
        /// <summary>
        /// Each query comes in an index form and a name form, except the count and
        /// GetAnimationName, which are by index only.
        /// </summary>
        int GetAnimationsCount();
        string GetAnimationName(int index);
        float GetAnimationLength(int index);
        float GetAnimationCurrentPosition(int index);
        bool GetAnimationIsPlaying(int index);
        float GetAnimationSpeed(int index);
        float GetAnimationLength(string name);
        float GetAnimationCurrentPosition(string name);
        bool GetAnimationIsPlaying(string name);
        float GetAnimationSpeed(string name);
        bool GetAnimationIsLooping(int index);
        void SetAnimationIsLooping(int index, bool loopAnimation);
        bool GetAnimationIsLooping(string name);
        void SetAnimationIsLooping(string name, bool loopAnimation);

        /// <summary>
        /// Bones expose both a position and a render position, and both a rotation and a render
        /// rotation.
        /// </summary>
        Vector3 GetBonePosition(string boneName);
        Vector3 GetBoneRenderPosition(string boneName);
        Quaternion GetBoneRotation(string boneName);
        Quaternion GetBoneRenderRotation(string boneName);

		string PatternName { get; }
	}
}
