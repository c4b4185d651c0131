/*
 * Holds one part's solid model, an x-ray master and slave pair, its own and master paddles, and a
 * flag for whether it has been counted.
 */
namespace Zalralix.Unleashed.Core.Logic
{
    public interface IBuilderPart
    {
        IModel1 SolidModel { get; set; }
        IModel1 XrayMaster { get; set; }
        IModel1 XraySlave { get; set; }
        IPaddle1 Paddle { get; set; }
        IPaddle1 MasterPaddle { get; set; }
        bool AddedToCount { get; set; }
    }
}
