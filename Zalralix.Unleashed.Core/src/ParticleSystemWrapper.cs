/*
 * Mirrors one particle system, identified by the integer handle in system, through the
 * application's model collection. Each property setter stores the value locally and then forwards
 * it; getters return only the stored value.
 */
using Axiom.Core;
using Axiom.Graphics;
using Axiom.Input;
using Zalralix.Maths;
using Zalralix.Toolkit;
using Zalralix.Data;
using Zalralix.Unleashed.Core.Logic;
using Animation = Axiom.Animating.Animation;


namespace Zalralix.Unleashed.Core
{
    class ParticleSystemWrapper: IParticleSystem1
    {
        public InteractionApplication app;
        public int system;

        public Vector3 pos;
        public Quaternion rot;

        public Vector3 Position 
        { 
            get
            {
                return this.pos;
            }
            set
            {
                this.pos = value;
                this.app.models.SetParticleSystemLocation(this.system, value);
            }
        }
        public Vector3 RotationAngles
        {
            get
            {
                return MarkerModel.QuatToEuler(this.Rotation);
            }
            set
            {
                this.Rotation = MarkerModel.EulerToQuat(value);
            }
        }
        public Quaternion Rotation
        {
            get
            {
                return this.rot;
            }
            set
            {
                this.rot = value;
                // Sends the stored position along with the new rotation; writing the public fields
                // directly skips all forwarding.
                this.app.models.SetParticleSystemLocation(this.system, value, this.pos);
            }
        }

        public bool visible;

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
                this.app.models.SetParticleSystemVisible(this.system, value);
            }
        }
    }
}
