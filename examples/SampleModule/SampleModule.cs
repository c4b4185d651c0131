using Zalralix.Maths;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Examples
{
    /// <summary>
    /// A sample module: a model on marker pattern 1 that chimes when the marker comes into view
    /// and turns a quarter round when R is pressed.
    /// </summary>
    public class SampleModule : Module1
    {
        private IModel1 model;
        private bool markerWasVisible;
        private bool turn;

        /// <summary>Frames processed so far.</summary>
        public int Frames { get; private set; }

        /// <summary>The model as the portal gave it in the last frame.</summary>
        public IModel1 SeenModel { get; private set; }

        public override void Initalise(IPortalLoader1 loader)
        {
            model = loader.AddModel("Sample.mesh", "sample", "1");
            model.Scale = new Vector3(2, 2, 2);
        }

        public override void Process(float deltaTime, IPortal1 portal)
        {
            Frames++;
            SeenModel = portal["sample"];
            if (model.Marker.Visible && !markerWasVisible)
                portal.PlaySound("chime.ogg", 1f);
            markerWasVisible = model.Marker.Visible;
            if (turn)
            {
                model.Rotation = model.Rotation * Quaternion.FromAngleAxis(Utility.PI / 2, Vector3.UnitY);
                turn = false;
            }
        }

        public override void OnKeyStateChange(char key, bool state)
        {
            if (key == 'r' && state)
                turn = true;
        }
    }
}
