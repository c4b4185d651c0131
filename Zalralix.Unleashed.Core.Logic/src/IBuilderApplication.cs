/*
 * Declares a builder that attaches parts to a master paddle and advances them over time. Every
 * AddPart overload takes a master paddle, texture, mesh, name, paddle number, text index and info
 * object. The longer overloads add a scale, rotation and position; a start and end position with a
 * model-rotation flag; or an indicator model. Update can take a single part along with the elapsed
 * time.
 */
using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
    public interface IBuilderApplication
    {
        IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info);
        IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, float scale, Vector3 rotation, Vector3 position);
        IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, float scale, Vector3 rotation, Vector3 position, Vector3 startPosition, Vector3 endPosition, bool rotateModels);
        IBuilderPart AddPart(IPaddle1 masterPaddle, string textureName, string meshName, string name, string paddleNumber, int textIndex, IPaddleInfo1 info, IModel1 indicator);
        void Update(float deltaTime);
        void Update(float deltaTime, IBuilderPart part);
        IPaddle1 MasterPaddle { get; }
    }

}
