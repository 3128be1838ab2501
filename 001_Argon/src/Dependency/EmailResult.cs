/*
 * Enumerates email send outcomes; None is first, so it's the default value.
 */
namespace Argon.Dependency
{
    public enum EmailResult
    {
        None, 
        Sent,
        Failed,
        Canceled
    }
}
