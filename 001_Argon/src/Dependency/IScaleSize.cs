/*
 * Declares float size scaling, plus GetDesity returning a float.
 */
namespace Argon.Dependency
{
    public interface IScaleSize
    {
        float GetScaledSize(float size);
        float GetDesity();
    }
}
