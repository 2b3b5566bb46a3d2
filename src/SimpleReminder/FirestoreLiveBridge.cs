/*
 * Hosts a bundled web page in a WebView2 and trades JSON messages with it to keep one Firestore
 * group in sync. Start maps a local asset folder to a virtual host, allows navigation only to one
 * page URI and loads it. OnMessage then dispatches the page's messages by type: a "ready" message
 * sends a single start call with the current group id, token requests are answered through the
 * auth service, and snapshots go to the sync service before the owner's callback runs. A failure
 * or Dispose cancels one shared lifetime token, so handlers still awaiting work stop before
 * replying. LiveLanguageResources looks up localized strings and falls back to the key.
 */
using System.Text.Json;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;

namespace SimpleReminder;

/// <summary>
/// Runs the bundled Firebase Web SDK (Assets/LiveSync) in a WebView2 under a virtual https origin,
/// answers its token requests and applies the snapshots it reports.
/// </summary>
public sealed class FirestoreLiveBridge : IDisposable
{
    /// <summary>
    /// The .invalid top-level domain is reserved and never resolves on a real network, so this name
    /// only reaches the folder mapping.
    /// </summary>
    private const string Host = "simplereminder-live.invalid";
    private readonly WebView2 _view;
    private readonly FirebaseAuthService _auth;
    private readonly FirebaseSyncService _sync;
    private readonly Action _onSnapshot;
    private readonly CancellationTokenSource _lifetime = new();
    /// <summary>
    /// The random attempt query makes the URI unique to this instance; navigation and message
    /// checks compare against it exactly, so other page loads are ignored.
    /// </summary>
    private readonly string _pageUri = $"https://{Host}/index.html?attempt={Guid.NewGuid():N}";
    /// <summary>
    /// _startSent keeps the start script to one call even if the page reports ready more than once.
    /// </summary>
    private bool _disposed, _started, _startSent;
    private CoreWebView2? _core;
    public bool MembershipMissing { get; private set; }
    public bool IsReady { get; private set; }
    public bool HasFailed { get; private set; }
    public string FailureStage { get; private set; } = "Listener error";
    public string ProgressStage { get; private set; } = "Waiting for web page ready";

    public FirestoreLiveBridge(WebView2 view, FirebaseAuthService auth, FirebaseSyncService sync, Action onSnapshot)
    { _view = view; _auth = auth; _sync = sync; _onSnapshot = onSnapshot; }

    public void Start()
    {
        // Start is one-shot and does nothing after Dispose; the WebView2 must already be
        // initialized, or this throws.
        if (_started || _disposed) return;
        _started = true;
        _core = _view.CoreWebView2 ?? throw new InvalidOperationException("WebView2 not initialized");
        var folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "LiveSync");
        if (!System.IO.File.Exists(System.IO.Path.Combine(folder, "index.html")))
            throw new System.IO.FileNotFoundException(LiveLanguageResources.Get("LiveSyncIndexMissing"), folder);
        _core.SetVirtualHostNameToFolderMapping(Host, folder,
            CoreWebView2HostResourceAccessKind.DenyCors);
        _core.WebMessageReceived += OnMessage;
        _core.NavigationStarting += OnNavigation;
        _core.ProcessFailed += OnProcessFailed;
        _core.Navigate(_pageUri);
    }

    private void OnNavigation(CoreWebView2 sender, CoreWebView2NavigationStartingEventArgs args)
    {
        // Cancels every navigation except the exact page URI, including links and redirects inside
        // the page.
        if (!string.Equals(args.Uri, _pageUri, StringComparison.OrdinalIgnoreCase)) args.Cancel = true;
    }

    private void MarkFailed(string stage)
    {
        // The first failure wins: later calls leave FailureStage as the first stage that was
        // recorded.
        if (_disposed || HasFailed) return;
        IsReady = false; HasFailed = true; FailureStage = stage; _lifetime.Cancel();
    }

    private void OnProcessFailed(CoreWebView2 sender, CoreWebView2ProcessFailedEventArgs args)
    {
        if (args.ProcessFailedKind is CoreWebView2ProcessFailedKind.BrowserProcessExited
            or CoreWebView2ProcessFailedKind.RenderProcessExited
            or CoreWebView2ProcessFailedKind.RenderProcessUnresponsive)
            MarkFailed($"WebView process: {args.ProcessFailedKind}");
    }

    private async void OnMessage(CoreWebView2 sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        if (_disposed || HasFailed || !string.Equals(args.Source, _pageUri, StringComparison.OrdinalIgnoreCase)) return;
        // Captured once so every await below observes a failure or Dispose that happens while it
        // is pending.
        var token = _lifetime.Token;
        try
        {
            using var doc = JsonDocument.Parse(args.WebMessageAsJson);
            var root = doc.RootElement;
            var type = root.GetProperty("type").GetString() ?? "";
            if (type == "token")
            {
                string requestId = root.GetProperty("requestId").GetString() ?? "";
                string kind = root.GetProperty("kind").GetString() ?? "";
                // Custom tokens carry no expiry and report 0.
                var expiresAtMs = 0L;
                string value;
                if (kind == "custom")
                {
                    if (!IsReady) ProgressStage = "Custom token";
                    value = await _auth.GetWebCustomTokenAsync(token);
                }
                else if (kind == "appcheck")
                {
                    if (!IsReady) ProgressStage = "App Check token";
                    (value, expiresAtMs) = await _auth.GetWebAppCheckAsync(token);
                }
                else throw new InvalidOperationException("Unknown token kind");
                // If the bridge failed or was disposed during the fetch, no reply is sent; the
                // cancellation is swallowed by the filtered catch below.
                token.ThrowIfCancellationRequested();
                // Serialize turns each value into an escaped JS string literal, so quotes cannot
                // break the script; null in the third slot means no error.
                await sender.ExecuteScriptAsync($"window.__liveReply({JsonSerializer.Serialize(requestId)},{JsonSerializer.Serialize(value)},null,{expiresAtMs})");
            }
            else if (type == "snapshot")
            {
                string groupId = root.GetProperty("groupId").GetString() ?? "";
                // Snapshots tagged with any group other than the current one are dropped.
                if (groupId != _auth.GroupId) return;
                var documents = new List<FirebaseSyncService.FirestoreDocument>();
                foreach (var document in root.GetProperty("documents").EnumerateArray())
                {
                    string syncId = document.GetProperty("syncId").GetString() ?? "";
                    // Entries with an empty syncId are skipped; Clone is needed because doc is
                    // disposed when this method returns.
                    if (!string.IsNullOrEmpty(syncId)) documents.Add(new FirebaseSyncService.FirestoreDocument(syncId, document.GetProperty("fields").Clone()));
                }
                await _sync.ApplyLiveSnapshotAsync(documents, groupId, token);
                token.ThrowIfCancellationRequested();
                // IsReady becomes true only after the first applied snapshot, which also stops
                // further ProgressStage updates.
                IsReady = true; _onSnapshot();
            }
            else if (type == "membershipMissing")
            { if (root.GetProperty("groupId").GetString() == _auth.GroupId) MembershipMissing = true; }
            else if (type == "ready")
            {
                // With no GroupId nothing is sent and _startSent stays false, so a later ready
                // message can still start the SDK.
                if (_auth.GroupId is string groupId && !_startSent)
                {
                    _startSent = true; ProgressStage = "Starting Firebase Web SDK";
                    await sender.ExecuteScriptAsync($"window.__liveStart({JsonSerializer.Serialize(groupId)})");
                }
            }
            else if (type == "error") MarkFailed("Firestore listener reported error");
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested) { }
        catch (Exception ex)
        {
            // A failing token request is answered with the error so the page's pending request
            // settles; for example, an unknown kind gets an error reply rather than failing the
            // bridge. Messages with no requestId fail the bridge.
            if (!_disposed && !HasFailed && !token.IsCancellationRequested)
            {
                string? requestId = ReadRequestId(args.WebMessageAsJson);
                if (requestId is not null)
                {
                    try { await sender.ExecuteScriptAsync($"window.__liveReply({JsonSerializer.Serialize(requestId)},null,{JsonSerializer.Serialize(ex.Message)},0)"); }
                    catch { if (!token.IsCancellationRequested) MarkFailed("WebView token reply failed"); }
                }
                else MarkFailed($"Bridge message: {ex.GetType().Name}");
            }
        }
    }

    /// <summary>
    /// Parses again because the first document is gone; malformed JSON or a non-string requestId
    /// yields null.
    /// </summary>
    private static string? ReadRequestId(string json)
    {
        try { using var doc = JsonDocument.Parse(json); return doc.RootElement.TryGetProperty("requestId", out var id) ? id.GetString() : null; }
        catch { return null; }
    }

    public void Dispose()
    {
        // _disposed is set first so events arriving during teardown are ignored by the handlers
        // and by MarkFailed.
        if (_disposed) return; _disposed = true; IsReady = false; _lifetime.Cancel();
        CoreWebView2? core = _core;
        if (core is not null)
        {
            try { core.WebMessageReceived -= OnMessage; } catch { }
            try { core.NavigationStarting -= OnNavigation; } catch { }
            try { core.ProcessFailed -= OnProcessFailed; } catch { }
            // Unloads the page so its listener stops; the navigation handler is already detached
            // and cannot cancel this.
            try { core.Navigate("about:blank"); } catch { }
            _core = null;
        }
        _lifetime.Dispose();
    }
}

internal static class LiveLanguageResources
{
    internal static bool TryGet(string key, out string value)
    {
        value = Get(key);
        // Succeeds only when the lookup returned text other than the key itself.
        return value != key;
    }

    internal static string Get(string key)
    {
        // Dotted keys become slash-separated resource paths.
        string id = key.Replace('.', '/');
        try
        {
            var manager = new Microsoft.Windows.ApplicationModel.Resources.ResourceManager();
            var context = manager.CreateResourceContext();
            // The app's chosen language overrides the system language for this lookup.
            context.QualifierValues["Language"] = App.CurrentLanguage;
            string? value = manager.MainResourceMap.GetSubtree("Resources").GetValue(id, context).ValueAsString;
            return string.IsNullOrEmpty(value) ? key : value;
        }
        catch (System.Exception)
        {
            // Any lookup failure falls back to the key.
            return key;
        }
    }
}
