/*
 * Extends a paddle into a container of further paddles, which AddPaddle creates from a base prefix
 * and pattern and GetPaddleByName looks up. It also holds intro and info meshes, an intro button
 * and a proximity value.
 */
using System.Collections.Generic;
using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
    public interface IPaddleInfo1: IPaddle1
    {
        IPaddle1 AddPaddle(string basePrefix, string paddlePattern);

        bool introVisible { get; set; }
        Vector3 ZoomTargetPos { get; }
        IModel1 Close { get; }
        IPaddle1 GetPaddleByName(string name);

        IPortalLoader1 loader { get; }
        IModel1 introMesh { get; set; }
        IModel1 infoMesh { get; set; }
        IUserInterfaceElement1 introButton { get; set; }
        List<IPaddle1> paddleList { get; }
        float proximity { get; set; }
        bool canShowInfo { get; set; }

        /// <summary>
        /// updateStart takes a portal, while updateEnd takes only a speed.
        /// </summary>
        void updateStart(IPortal1 portal);
        void updateEnd(float speed);
    }

}
