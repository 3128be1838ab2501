/*
 * Declares an asynchronous save of a byte array under a filename, returning a string.
 */
using System.Threading.Tasks;

namespace Argon.Dependency
{
    public interface ISaveFile
    {
        Task<string> SaveFiles(string filename, byte[] bytes);
    }
}
