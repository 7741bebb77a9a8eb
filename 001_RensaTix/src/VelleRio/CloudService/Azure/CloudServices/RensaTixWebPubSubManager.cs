/*
 * Lazy singleton that keeps one auto-reconnecting Azure Web PubSub client and a set of group names
 * it should belong to, so that a fresh client can rejoin them all after a restart. StartAsync,
 * RestartAsync and StopAsync are serialized through a one-slot semaphore and share
 * ReleaseClientAsync to tear down the old client. Connected and Disconnected events drive
 * IsStarted and broadcast status commands on the GlobalMessage channel. Text group messages are
 * parsed into DataItem and forwarded as RensaTixMessage. Connect, DisConnect and SendTo handle an
 * error by clearing the remembered groups and restarting; Connect keeps only its own group.
 */
using Azure.Messaging.WebPubSub;
using Azure.Messaging.WebPubSub.Clients;
using RensaTix;
using RensaTix.Helpers;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using System.Diagnostics;

namespace VelleRio.CloudService.Azure.CloudServices;

public class RensaTixWebPubSubManager
{
    WebPubSubClient? _client;
    private static readonly Lazy<RensaTixWebPubSubManager> instanceHolder = new(() =>
    {
        return new RensaTixWebPubSubManager();
    });

    public static RensaTixWebPubSubManager Instance
    {
        get
        {

            return instanceHolder.Value;
        }
    }
    /// <summary>
    /// Group names kept across client replacements. StartAsync joins each one on the new client.
    /// </summary>
    private readonly HashSet<string> _groups = new();
    /// <summary>
    /// One-slot semaphore, so that only one start, restart or stop replaces _client at a time.
    /// </summary>
    private readonly SemaphoreSlim _sync = new(1, 1);
    public RensaTixWebPubSubManager()
    {  
    }

    /// <summary>
    /// Set true only by the Connected event, not by StartAsync itself. It is set false by
    /// Disconnected, a failed start, a restart and a stop.
    /// </summary>
    public Boolean IsStarted { get; set; } = false;
    public async Task StartAsync()
    {
        await _sync.WaitAsync();

        try
        {


            var serviceClient = new WebPubSubServiceClient($"Endpoint=https://pubsub-service.example;AccessKey=<access-key>;Version=1.0;", "PELTAVIAAgentHub");
            var url = serviceClient.GetClientAccessUri(roles: new string[] { "webpubsub.sendToGroup", "webpubsub.joinLeaveGroup" });
            // A client left by an earlier start is released first, so it does not stay joined to the groups.
            await ReleaseClientAsync();
            _client = new WebPubSubClient(url, new WebPubSubClientOptions { AutoReconnect = true, AutoRejoinGroups = true });


            _client.GroupMessageReceived += _client_GroupMessageReceived;
            _client.ServerMessageReceived += _client_ServerMessageReceived;
            _client.Disconnected += _client_Disconnected;
            _client.Connected += _client_Connected;
            await _client.StartAsync();
            // The loop iterates a copy, so the set may change while the awaited joins run. An
            // exception in any join goes to the catch and sets IsStarted false, even if the
            // connection came up.
            foreach (var g in new List<string>(_groups))
            {
                await _client.JoinGroupAsync(g); // group path 保留
            }

        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", "RensaTixWebPubSubManager:StartAsync", ex);
            IsStarted = false;
        }
        finally
        {
            _sync.Release();
        }

    }

    /// <summary>
    /// With a client present and IsStarted true, the connection is trusted unless a probe group is
    /// given. The probe is added to _groups so later restarts rejoin it, and its join must finish
    /// within 5 seconds. Any failure or timeout forces a restart, and IsStarted is then returned.
    /// </summary>
    public async Task<bool> EnsureAliveAfterResumeAsync(string probeGroup = null)
    {
        // 没有 client 或启动状态为 false
        if (_client == null || !IsStarted)
        {
            await RestartAsync(); // 内部会 StartAsync + 重新加入 _groups
            return IsStarted;
        }

        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));

            // probe 实际操作一次（可选）
            if (!string.IsNullOrWhiteSpace(probeGroup))
            {
                if (!_groups.Contains(probeGroup)) _groups.Add(probeGroup);
                await _client.JoinGroupAsync(probeGroup, cancellationToken: cts.Token);
            }

            return true;
        }
        catch
        {
            // probe 失败才强制重启
            await RestartAsync();
            return IsStarted;
        }
    }

    private Task _client_Connected(WebPubSubConnectedEventArgs arg)
    {
        IsStarted = true;
        WeakReferenceMessenger.Default.Send(new MessageData() { Command = "RensaTixWebPubSubManager_Connected" }, "GlobalMessage");

        return Task.CompletedTask;

    }

    private Task _client_Disconnected(WebPubSubDisconnectedEventArgs arg)
    {
        IsStarted = false;
        WeakReferenceMessenger.Default.Send(new MessageData() { Command = "RensaTixWebPubSubManager_Disconnected" }, "GlobalMessage");

        return Task.CompletedTask;

    }

    /// <summary>
    /// 日後檢查用
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    public bool IsGroupConnected(string group)
    {
        if (!_groups.Contains(group))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Remembers the group before joining so a later restart still rejoins it. With no client it
    /// starts one, which joins the group. On failure it forgets all other groups, restarts, and
    /// returns IsStarted instead of false.
    /// </summary>
    public async Task<bool> Connect(string group)
    {
        try
        {
            if (!_groups.Contains(group))
                _groups.Add(group);

            if (_client == null)
            {
                await StartAsync();
                return IsStarted;
            }
            await _client.JoinGroupAsync(group);

            return true;
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", "RensaTixWebPubSubManager:Connect", ex);
            // app 层解决：清信息并重连
            _groups.Clear();
            _groups.Add(group);
            await RestartAsync();
            // Gives the restarted client a short pause before IsStarted is read for the result.
            await Task.Delay(500);

        }
        return IsStarted;
    }

    public async Task RestartAsync()
    {
        await _sync.WaitAsync();
        try
        {
            IsStarted = false;

            await ReleaseClientAsync();
            



        }
        finally { 

            _sync.Release();
        }
        // The lock is released before this call because StartAsync takes the same semaphore
        // itself, and SemaphoreSlim is not reentrant, so holding it here would deadlock.
        await StartAsync();
    }

    /// <summary>
    /// Leaves _groups untouched, so a later StartAsync rejoins the same groups.
    /// </summary>
    public async Task StopAsync()
    {
        await _sync.WaitAsync();
        try
        {
            IsStarted = false;
            await ReleaseClientAsync();


        }
        finally
        {

            _sync.Release();
        }

       
       
    }

    /// <summary>
    /// Detaches the handlers, then stops and disposes the client; the caller holds the lock.
    /// </summary>
    private async Task ReleaseClientAsync()
    {
        if (_client != null)
        {
            _client.GroupMessageReceived -= _client_GroupMessageReceived;
            _client.ServerMessageReceived -= _client_ServerMessageReceived;
            _client.Disconnected -= _client_Disconnected;
            _client.Connected -= _client_Connected;

            await _client.StopAsync();
            await _client.DisposeAsync();
            _client = null;
        }
    }

    /// <summary>
    /// The group is removed first, so a start triggered here does not rejoin it, and
    /// LeaveGroupAsync runs only when IsStarted is true. On error, every remembered group is
    /// dropped before the restart, so the new client joins none.
    /// </summary>
    public async void DisConnect(string group)
    {
        try
        {
            _groups.Remove(group);
            // 如果还没启动或 client 已经空/断了，就强制 Start（它会重新 Join _groups）
            if (IsStarted == false || _client == null)
            {
                await StartAsync();
            }

            if (IsStarted == true) 
                await _client?.LeaveGroupAsync(group);
            
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", "RensaTixWebPubSubManager:DisConnect", ex);
            // app 层解决：清信息并重连
            _groups.Clear();

            await RestartAsync();
        }


    }




    /// <summary>
    /// Server messages are only traced and are never forwarded to the app.
    /// </summary>
    private Task _client_ServerMessageReceived(WebPubSubServerMessageEventArgs arg)
    {
        Trace.WriteLine($"arg.Message.Group = {arg.Message.DataType} Message.Data = {arg.Message.Data.ToString()}");

        return Task.CompletedTask;
    }

    private Task _client_GroupMessageReceived(WebPubSubGroupMessageEventArgs arg)
    {
        // Only text messages are forwarded. A payload that fails to parse is traced and dropped.
        if (arg.Message.DataType == WebPubSubDataType.Text)
        {
            try
            {
                WeakReferenceMessenger.Default.Send(new RensaTixMessage(JsonDataController.LoadDataFromJSON<DataItem>(arg.Message.Data.ToString())));
            }

            catch (Exception ex)
            {
                Trace.WriteLine($"arg.Message.Group = {arg.Message.Group} Message.Data = {arg.Message.Data} {ex.Message}");
            }


        }
        return Task.CompletedTask;
    }

    public async void SendTo(string group, string data)
    {
        try
        {
            // When IsStarted is false, nothing is sent and a NotConnected command is broadcast on
            // GlobalMessage instead.
            if (IsStarted == true)
                await _client?.SendToGroupAsync(group, BinaryData.FromString(data), WebPubSubDataType.Text);
            else
            {

                WeakReferenceMessenger.Default.Send(new MessageData() { Command = "RensaTixWebPubSubManager_NotConnected" }, "GlobalMessage");

            }
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", "RensaTixWebPubSubManager:SendTo", ex);
            // app 层解决：清信息并重连
            _groups.Clear();

            await RestartAsync();
            // The error message, stack trace and inner message are packed into the CommandParam of
            // this broadcast, after the groups have been cleared and the client restarted.
            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "RensaTixWebPubSubManager_SendTo", CommandParam = $"{ex.Message} {ex.StackTrace} {ex.InnerException?.Message}" }, "GlobalMessage");

        }
    }
}
