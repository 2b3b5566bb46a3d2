using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace SimpleReminder;

/// <summary>Joins this PC to the phone's sync group and keeps its Firebase ID and App Check tokens.</summary>
public sealed class FirebaseAuthService
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private static readonly TimeSpan ExpiryMargin = TimeSpan.FromMinutes(5);
    private static readonly JsonSerializerOptions MembershipJson = new(JsonSerializerDefaults.Web);
    private static readonly string? AuthEmulatorHost = Environment.GetEnvironmentVariable("FIREBASE_AUTH_EMULATOR_HOST");
    private static readonly string? FunctionsEmulatorHost = Environment.GetEnvironmentVariable("FUNCTIONS_EMULATOR_HOST");
    private static readonly string IdentityToolkitUrl = string.IsNullOrEmpty(AuthEmulatorHost)
        ? "https://identitytoolkit.googleapis.com/v1/"
        : $"http://{AuthEmulatorHost}/identitytoolkit.googleapis.com/v1/";
    private static readonly string SecureTokenUrl = string.IsNullOrEmpty(AuthEmulatorHost)
        ? "https://securetoken.googleapis.com/v1/"
        : $"http://{AuthEmulatorHost}/securetoken.googleapis.com/v1/";

    private readonly string _membershipFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "membership.json");
    private readonly SemaphoreSlim _tokenLock = new(1, 1);
    private Membership? _membership;
    private string? _idToken;
    private DateTimeOffset _idTokenExpiry;
    private string? _appCheckToken;
    private DateTimeOffset _appCheckExpiry;

    public FirebaseAuthService()
    {
        try
        {
            if (File.Exists(_membershipFile))
            {
                _membership = JsonSerializer.Deserialize<Membership>(File.ReadAllText(_membershipFile), MembershipJson);
            }
        }
        catch (Exception)
        {
            _membership = null;
        }
    }

    public bool HasSavedMembership => _membership is not null;

    public string? GroupId => _membership?.GroupId;

    private Membership SavedMembership
        => _membership ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));

    public async Task<JoinGroupResult> JoinGroupAsync(string code, string deviceId, string deviceName, CancellationToken ct = default)
    {
        JsonElement joined = await CallFunctionAsync(
            "joinGroupWithCode", new { code, deviceId, deviceName, platform = "windows" }, null, null, ct);
        string groupId = joined.GetProperty("groupId").GetString()!;
        string groupName = joined.GetProperty("groupName").GetString() ?? "";
        using HttpResponseMessage response = await Http.PostAsync(
            $"{IdentityToolkitUrl}accounts:signInWithCustomToken?key={FirebaseSyncService.ApiKey}",
            JsonContent(new { token = joined.GetProperty("customToken").GetString(), returnSecureToken = true }),
            ct);
        JsonElement signIn = await ReadAnswerAsync(response, ct);

        await _tokenLock.WaitAsync(ct);
        try
        {
            SaveMembership(new Membership(groupId, deviceId, signIn.GetProperty("refreshToken").GetString()!));
            _idToken = signIn.GetProperty("idToken").GetString();
            _idTokenExpiry = ExpiryFromSeconds(signIn.GetProperty("expiresIn"));
        }
        finally
        {
            _tokenLock.Release();
        }

        return new JoinGroupResult(groupName);
    }

    public async Task<(string IdToken, string AppCheckToken)> GetTokensAsync(CancellationToken ct = default)
    {
        await _tokenLock.WaitAsync(ct);
        try
        {
            Membership membership = SavedMembership;
            if (_idToken is null || DateTimeOffset.UtcNow >= _idTokenExpiry - ExpiryMargin)
            {
                await RefreshIdTokenAsync(membership, ct);
            }

            if (_appCheckToken is null || DateTimeOffset.UtcNow >= _appCheckExpiry - ExpiryMargin)
            {
                JsonElement appCheck = await CallFunctionAsync("createAppCheckToken", new { }, _idToken, null, ct);
                _appCheckToken = appCheck.GetProperty("token").GetString();
                _appCheckExpiry = DateTimeOffset.FromUnixTimeMilliseconds(appCheck.GetProperty("expireTimeMillis").GetInt64());
            }

            return (_idToken!, _appCheckToken!);
        }
        finally
        {
            _tokenLock.Release();
        }
    }

    public async Task<string> GetWebCustomTokenAsync(CancellationToken ct = default)
    {
        JsonElement result = await CallAuthenticatedAsync("createWebCustomToken", new { }, ct);
        return result.GetProperty("customToken").GetString()!;
    }

    public async Task<(string Token, long ExpiresAtMs)> GetWebAppCheckAsync(CancellationToken ct = default)
    {
        (_, string appCheckToken) = await GetTokensAsync(ct);
        return (appCheckToken, _appCheckExpiry.ToUnixTimeMilliseconds());
    }

    public async Task RenameWindowsDeviceAsync(string name, CancellationToken ct = default)
    {
        Membership membership = SavedMembership;
        await CallAuthenticatedAsync(
            "renameDevice", new { groupId = membership.GroupId, deviceId = membership.DeviceId, name }, ct);
    }

    public async Task LeaveGroupWindowsAsync(CancellationToken ct = default)
    {
        Membership membership = SavedMembership;
        await CallAuthenticatedAsync(
            "leaveGroup", new { groupId = membership.GroupId, deviceId = membership.DeviceId }, ct);
        DeleteMembership();
    }

    public async Task<bool> ClearMembershipIfRemovedAsync(CancellationToken ct = default)
    {
        if (_membership is not { } membership)
        {
            return false;
        }

        string idToken, appCheckToken;
        try
        {
            (idToken, appCheckToken) = await GetTokensAsync(ct);
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            DeleteMembership();
            return true;
        }

        string url = $"{FirebaseSyncService.FirestoreUrl}projects/{FirebaseSyncService.ProjectId}/databases/(default)/documents/" +
                     $"syncGroups/{Uri.EscapeDataString(membership.GroupId)}/devices/{Uri.EscapeDataString(membership.DeviceId)}";
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        request.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        using HttpResponseMessage response = await Http.SendAsync(request, ct);
        if (response.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.Forbidden)
        {
            DeleteMembership();
            return true;
        }

        await ReadAnswerAsync(response, ct);
        return false;
    }

    private async Task RefreshIdTokenAsync(Membership membership, CancellationToken ct)
    {
        using var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = membership.RefreshToken
        });
        using HttpResponseMessage response = await Http.PostAsync(
            $"{SecureTokenUrl}token?key={FirebaseSyncService.ApiKey}", form, ct);
        if (response.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
        {
            throw new HttpRequestException(
                await ReadErrorAsync(response, ct), null, HttpStatusCode.Unauthorized);
        }

        JsonElement refreshed = await ReadAnswerAsync(response, ct);
        _idToken = refreshed.GetProperty("id_token").GetString();
        _idTokenExpiry = ExpiryFromSeconds(refreshed.GetProperty("expires_in"));
        string refreshToken = refreshed.GetProperty("refresh_token").GetString()!;
        if (refreshToken != membership.RefreshToken)
        {
            SaveMembership(membership with { RefreshToken = refreshToken });
        }
    }

    private async Task<JsonElement> CallAuthenticatedAsync(string name, object data, CancellationToken ct)
    {
        (string idToken, string appCheckToken) = await GetTokensAsync(ct);
        return await CallFunctionAsync(name, data, idToken, appCheckToken, ct);
    }

    private static async Task<JsonElement> CallFunctionAsync(
        string name, object data, string? idToken, string? appCheckToken, CancellationToken ct)
    {
        string url = string.IsNullOrEmpty(FunctionsEmulatorHost)
            ? $"https://{FirebaseSyncService.Region}-{FirebaseSyncService.ProjectId}.cloudfunctions.net/{name}"
            : $"http://{FunctionsEmulatorHost}/{FirebaseSyncService.ProjectId}/{FirebaseSyncService.Region}/{name}";
        using var message = new HttpRequestMessage(HttpMethod.Post, url);
        if (idToken is not null)
        {
            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        }

        if (appCheckToken is not null)
        {
            message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        }

        message.Content = JsonContent(new { data });
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        JsonElement answer = await ReadAnswerAsync(response, ct);
        return answer.GetProperty("result");
    }

    private static StringContent JsonContent(object body)
        => new(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");

    private static async Task<JsonElement> ReadAnswerAsync(HttpResponseMessage response, CancellationToken ct)
    {
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException(await ReadErrorAsync(response, ct), null, response.StatusCode);
        }

        using JsonDocument document = JsonDocument.Parse(await response.Content.ReadAsStringAsync(ct));
        return document.RootElement.Clone();
    }

    private static async Task<string> ReadErrorAsync(HttpResponseMessage response, CancellationToken ct)
    {
        string body = await response.Content.ReadAsStringAsync(ct);
        try
        {
            using JsonDocument document = JsonDocument.Parse(body);
            if (document.RootElement.TryGetProperty("error", out JsonElement error) &&
                error.TryGetProperty("message", out JsonElement message))
            {
                return message.GetString() ?? body;
            }
        }
        catch (JsonException)
        {
        }

        return $"HTTP {(int)response.StatusCode}: {body}";
    }

    private static DateTimeOffset ExpiryFromSeconds(JsonElement seconds)
        => DateTimeOffset.UtcNow.AddSeconds(long.Parse(seconds.GetString()!, CultureInfo.InvariantCulture));

    private void SaveMembership(Membership membership)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_membershipFile)!);
        File.WriteAllText(_membershipFile, JsonSerializer.Serialize(membership, MembershipJson));
        _membership = membership;
        _appCheckToken = null;
    }

    private void DeleteMembership()
    {
        File.Delete(_membershipFile);
        _membership = null;
        _idToken = null;
        _appCheckToken = null;
    }

    public sealed record JoinGroupResult(string GroupName);

    private sealed record Membership(string GroupId, string DeviceId, string RefreshToken);
}
