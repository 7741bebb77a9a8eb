/*
 * Contract for a component that receives an exception to handle.
 */
namespace RensaTix.Services;

public interface IErrorHandler
{
    void HandleError(Exception ex);
}
