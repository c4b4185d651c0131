/*
 * Tracking state for one pattern, reused each frame; the same matrix array is handed out as the
 * pose and overwritten in place.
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
    class MarkerCache
    {
        public bool visible;
        public Location location;
        public float[] matrix = new float[16];
    }
}
