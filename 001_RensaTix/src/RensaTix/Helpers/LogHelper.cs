using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Helpers;

/// <summary>
/// The app's log: every entry is traced and kept as a LogItemEntity row in the log table,
/// partitioned by platform kind.
/// </summary>
public static class LogHelper
{
    /// <summary>
    /// Writes a log row and returns it, or null when it could not be stored.
    /// </summary>
    public static async Task<LogItemEntity> CreateLogWithResult(string userguid, string kind, string action, string platformkind, string targetobject, string content)
    {
        Trace.WriteLine($"[{kind}] {platformkind} {action} {targetobject}: {content}");

        var entity = new LogItemEntity(Guid.NewGuid().ToString().ToUpper(), platformkind ?? "RensaTix")
        {
            Kind = kind,
            Action = action,
            TargetObject = targetobject,
            Content = content,
            UserGuid = userguid ?? string.Empty,
        };

        try
        {
            return await ObroLixServiceManager.Instance.SaveTableDataAsync(entity) ? entity : null;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"CreateLogWithResult: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Writes a log row without waiting for it.
    /// </summary>
    public static void CreateLog(string userguid, string kind, string action, string platformkind, string targetobject, string content)
    {
        _ = CreateLogWithResult(userguid, kind, action, platformkind, targetobject, content);
    }

    /// <summary>
    /// Logs a caught exception as an "Error" row: where names the place (a class, a module),
    /// what the operation.
    /// </summary>
    public static void CreateLogWithException(string where, string what, Exception exception)
    {
        CreateLog(GlobalParameters.Instance.UserEntity?.RowKey, "Error", where, "RensaTix", what,
            $"{exception?.Message} {exception?.InnerException?.Message} {exception?.StackTrace}");
    }
}
