/*
 * Describes a paddle: a list of models, four base models, a paddle mesh, and prefix, pattern and
 * font strings. It also has methods to add models, change a model's info text and look up a model
 * by name.
 */
using System.Collections.Generic;
using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
    public interface IPaddle1
    {
        List<IModel1> models { get; }
        bool highlightActive { get; set; }

        bool basesVisible { get; set; }
        bool highlightInfo { get; }

        /// <summary>
        /// Four base models named for active, neither, info and both, which mirrors the two flags
        /// highlightActive and highlightInfo.
        /// </summary>
        IModel1 baseActive { get; set; }
        IModel1 baseNeither { get; set; }
        IModel1 baseInfo { get; set; }
        IModel1 baseBoth { get; set; }

        IModel1 paddleMesh { get; set; }

        string basePrefix { get; }
        string paddlePattern { get; }

        string PaddleFont { get; }

        /// <summary>
        /// addModel has an overload that takes a text index. changeModelInfoText finds its model by
        /// name or by index.
        /// </summary>
        IModel2 addModel(string meshName, string name, int textIndex);
        IModel2 addModel(string meshName, string name);
        void changeModelInfoText(string modelName, string newText);
        void changeModelInfoText(int modelIndex, string newText);
        IModel1 getModelByName(string name);

        void addPaddleLabel(string labelImageFile);
    }
}
