/*
 * Reads entities of type T from Azure Table Storage through the client returned by
 * ResolveTableClientFor<T>(). Each method builds a query with QueryAsync and then walks the
 * resulting pageable itself. This way both failures while building the query and failures while
 * fetching pages are caught. No exception leaves these methods: table-not-found,
 * resource-not-found, other request failures and any other exception are written to Trace, and the
 * result simply ends early or comes back null. Callers therefore cannot tell an empty result, a
 * missing table and a failed request apart from the results alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.CloudServices;

public partial class ObroLixServiceManager
{
    /// <summary>
    /// Streams every entity matching filter, with page requests sent as the caller enumerates. If a
    /// page fails midway, entities already yielded stay with the caller and the sequence ends
    /// without an error, so a partial result looks like a complete one.
    /// </summary>
    public async IAsyncEnumerable<T> ObtenirElementAsyncTout<T>(Expression<Func<T, bool>>? filter) where T : class, ITableEntity, new()
    {
        global::Azure.AsyncPageable<T>? query = null;
        try
        {
            // Only errors from resolving the client or building the query can surface here. The
            // service is contacted later, when the enumerator advances, which is why the loop
            // below has its own catches.
            query = ResolveTableClientFor<T>().QueryAsync(filter);
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine($"The specified table does not exist.");
            yield break;
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine($"The resource does not found.");
            yield break;
        }
        catch (global::Azure.RequestFailedException ex)
        {
            Trace.WriteLine($"StorageException at {typeof(T).Name}  {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            yield break;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"StorageException at{typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            yield break;
        }


        // The enumerator is driven by hand rather than with await foreach because C# does not
        // allow yield return inside a try block that has a catch clause. The record is captured
        // inside the try and yielded after it, and await using disposes the enumerator even when
        // the caller stops early.
        await using var enumerator = query.GetAsyncEnumerator();
        while (true)
        {
            T record;
            try
            {
                // Each MoveNextAsync may send a page request. A false result means all pages are
                // read, and the loop ends normally.
                if (!await enumerator.MoveNextAsync())
                {
                    break;
                }
                record = enumerator.Current;
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                break;
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                break;
            }
            catch (global::Azure.RequestFailedException ex)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
                break;
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
                break;
            }
            yield return record;
        }
    }



    /// <summary>
    /// Returns the first entity matching filter, or null when none matches or any error occurred.
    /// Unlike the streaming methods, a failure while building the query does not return at once: it
    /// leaves query null and falls through to the null result.
    /// </summary>
    public async Task<T?> ObtenirElementPremierAsync<T>(Expression<Func<T, bool>> filter) where T : class, ITableEntity, new()
    {
        global::Azure.AsyncPageable<T>? query = null;
        try
        {
            query = ResolveTableClientFor<T>().QueryAsync(filter);
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine($"The specified table does not exist.");
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine($"The resource does not found.");
        }
        catch (global::Azure.RequestFailedException ex)
        {
            Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
        }

        // query stays null only when the first try failed.
        if (query != null)
        {
            // Only the first item is read, and disposing the enumerator on return means no further
            // pages are requested after that item.
            await using var enumerator = query.GetAsyncEnumerator();
            try
            {
                if (await enumerator.MoveNextAsync())
                {
                    return enumerator.Current;
                }
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
            }
            catch (global::Azure.RequestFailedException ex)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            }
        }

        // Reached when nothing matched, the query could not be built, or reading the first item
        // failed.
        return null;
    }


    /// <summary>
    /// Streams and handles errors like ObtenirElementAsyncTout, but passes select to limit which
    /// entity properties the service returns and maxPerPage to size each page request. maxPerPage
    /// bounds each page, not the total: with maxPerPage 100 and 250 matches, the caller still
    /// receives all 250, fetched in pages of up to 100.
    /// </summary>
    public async IAsyncEnumerable<T> ObtenirElementAsyncToutSelect<T>(Expression<Func<T, bool>>? filter,
                    IEnumerable<string>? select,
                    int? maxPerPage) where T : class, ITableEntity, new()
    {
        global::Azure.AsyncPageable<T>? query = null;
        try
        {
            query = ResolveTableClientFor<T>().QueryAsync(filter, maxPerPage, select);
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine($"The specified table does not exist.");
            yield break;
        }
        catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine($"The resource does not found.");
            yield break;
        }
        catch (global::Azure.RequestFailedException ex)
        {
            Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            yield break;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            yield break;
        }

        await using var enumerator = query.GetAsyncEnumerator();
        while (true)
        {
            T record;
            try
            {
                if (!await enumerator.MoveNextAsync())
                {
                    break;
                }
                record = enumerator.Current;
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                break;
            }
            catch (global::Azure.RequestFailedException ex) when (ex.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                break;
            }
            catch (global::Azure.RequestFailedException ex)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
                break;
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
                break;
            }
            // Properties left out of select are not sent by the service, so on the returned T they
            // keep the values a new T() gave them.
            yield return record;
        }
    }
}
