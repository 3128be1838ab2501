 
/*
 * Declares one parameterless, resultless call to close the application.
 */
namespace Argon.Dependency
{
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
