/*
 * Names how an alpha animation interpolates; linear is its only member.
 */
namespace Zalralix.Unleashed.Core.Logic
{
    public enum AlphaAnimationType
    {
        linear
    }
}
