/*
 * Reads and writes a sync group's reminders, anniversary types and devices through Firestore's
 * REST endpoints using a shared HttpClient. Every operation first gets an ID token and an App
 * Check token from the auth service and addresses documents under syncGroups/{groupId}. Reminder
 * reads go through a per-instance cache guarded by a one-slot semaphore. In live mode that cache
 * is filled only by ApplyLiveSnapshotAsync and returned without network access; otherwise each
 * GetRemindersAsync call reloads the whole collection. Writes are single-document commits that
 * stamp cloudModifiedAt with the server's request time and, outside live mode, drop the cache
 * afterwards.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace SimpleReminder;

/// <summary>Speichert Erinnerungen per Firestore-REST, ohne Firebase-Client-SDK für .NET.</summary>
public sealed class FirebaseSyncService
{
    /// <summary>
    /// Project segment placed in every Firestore resource path and commit URL built below.
    /// </summary>
    internal const string ProjectId = "your-firebase-project-id";
    internal const string ApiKey = "your-firebase-api-key";
    internal const string Region = "us-central1";
    internal static readonly string FirestoreUrl =
        Environment.GetEnvironmentVariable("FIRESTORE_EMULATOR_HOST") is { Length: > 0 } host
            ? $"http://{host}/v1/"
            : "https://firestore.googleapis.com/v1/";
    /// <summary>
    /// One client shared by every instance and request. The 30-second timeout applies to each
    /// request, and when it expires HttpClient raises a TaskCanceledException rather than an
    /// HttpRequestException.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private readonly FirebaseAuthService _auth;
    /// <summary>
    /// One-slot semaphore that serializes every read and write of the cache fields below. Write
    /// methods hold it only for the invalidation after their network call, but GetRemindersAsync
    /// holds it across its whole network read, so concurrent readers queue behind each other.
    /// </summary>
    private readonly SemaphoreSlim _reminderLock = new(1, 1);
    /// <summary>
    /// Reminder documents keyed by SyncId with ordinal comparison; null means nothing is loaded or
    /// the data has been invalidated.
    /// </summary>
    private Dictionary<string, FirestoreDocument>? _reminderCache;
    /// <summary>
    /// Group the cached documents belong to; GetRemindersAsync discards the cache when this differs
    /// from the auth service's current GroupId.
    /// </summary>
    private string? _cachedGroupId;
    /// <summary>
    /// Set when the cache is filled, and reset to MinValue whenever a reminder write succeeds or
    /// the cache is reset.
    /// </summary>
    private DateTimeOffset _lastReminderFetch = DateTimeOffset.MinValue;
    /// <summary>
    /// Time of the last complete collection read; reset alongside the cache.
    /// </summary>
    private DateTimeOffset _lastFullFetch = DateTimeOffset.MinValue;
    private const int DeltaOverlapMinutes = 10;
    /// <summary>
    /// When true, live snapshots own the cache: writes stop nulling it, and GetRemindersAsync
    /// serves only what the last snapshot delivered.
    /// </summary>
    private bool _liveMode;

    public FirebaseSyncService(FirebaseAuthService auth)
    {
        // A null auth service is rejected here, because every operation depends on it for tokens
        // and the group id.
        _auth = auth ?? throw new ArgumentNullException(nameof(auth));
    }

    /// <summary>
    /// Forgets the cached documents, their group and both fetch times, so the next
    /// GetRemindersAsync reloads. Live mode is left unchanged; if it is on, GetRemindersAsync
    /// returns an empty list until a new snapshot arrives.
    /// </summary>
    public async Task ResetCacheAsync()
    {
        await _reminderLock.WaitAsync();
        try
        {
            _reminderCache = null;
            _cachedGroupId = null;
            _lastReminderFetch = DateTimeOffset.MinValue;
            _lastFullFetch = DateTimeOffset.MinValue;
        }
        finally
        {
            _reminderLock.Release();
        }
    }

    /// <summary>
    /// Returns the group's reminder documents, including those whose deleted flag is set. The
    /// semaphore is held for the whole call, including the network read.
    /// </summary>
    public async Task<IReadOnlyList<FirestoreDocument>> GetRemindersAsync(
        CancellationToken cancellationToken = default)
    {
        await _reminderLock.WaitAsync(cancellationToken);
        try
        {
            // The returned tokens are discarded here; the call comes before GroupId is read, and a
            // missing group then throws.
            await _auth.GetTokensAsync(cancellationToken);
            string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
            // A group switch invalidates everything. For example, if the cache was filled for
            // group A and auth now reports B, the A documents are dropped before anything is
            // returned.
            if (_cachedGroupId != groupId)
            {
                _reminderCache = null;
                _cachedGroupId = groupId;
                _lastReminderFetch = DateTimeOffset.MinValue;
                _lastFullFetch = DateTimeOffset.MinValue;
            }
            // Live mode serves a fresh list built from the snapshot cache without any request, or
            // an empty list if no snapshot has arrived for this group yet.
            if (_liveMode)
            {
                return _reminderCache?.Values.ToList() ?? new List<FirestoreDocument>();
            }
            // Full paged read; ReadCollectionAsync gets its own tokens, and any failure there
            // propagates before the cache is touched.
            IReadOnlyList<FirestoreDocument> fullDocuments = await ReadCollectionAsync("reminders", cancellationToken);
            // If two documents share a SyncId, the later one overwrites the earlier one.
            Dictionary<string, FirestoreDocument> cache = new(StringComparer.Ordinal);
            foreach (FirestoreDocument document in fullDocuments)
            {
                cache[document.SyncId] = document;
            }

            // The cache is replaced as a whole, and both timestamps receive the same instant.
            _reminderCache = cache;
            _lastFullFetch = DateTimeOffset.UtcNow;
            _lastReminderFetch = _lastFullFetch;
            // Callers get a new list, so later cache replacement does not change what they hold.
            return cache.Values.ToList();
        }
        finally
        {
            _reminderLock.Release();
        }
    }

    /// <summary>
    /// Runs a structured query for reminders whose cloudModifiedAt compares greater than or equal
    /// to the given instant. The instant is sent as a stringValue in round-trip "O" format after
    /// conversion to UTC, so local offsets are normalized before comparison.
    /// </summary>
    private async Task<IReadOnlyList<FirestoreDocument>> ReadChangedRemindersAsync(
        string groupId,
        string idToken,
        string appCheckToken,
        DateTimeOffset since,
        CancellationToken cancellationToken)
    {
        var request = new
        {
            structuredQuery = new
            {
                from = new[] { new { collectionId = "reminders" } },
                where = new
                {
                    fieldFilter = new
                    {
                        field = new { fieldPath = "cloudModifiedAt" },
                        op = "GREATER_THAN_OR_EQUAL",
                        value = new { stringValue = since.ToUniversalTime().ToString("O") }
                    }
                }
            }
        };

        // runQuery is posted on the group document, so the "reminders" collectionId refers to that
        // group's subcollection. The group id is URL-escaped because it becomes a path segment.
        string url = $"{FirestoreUrl}projects/{ProjectId}/" +
                     $"databases/(default)/documents/syncGroups/{Uri.EscapeDataString(groupId)}:runQuery";
        using var message = new HttpRequestMessage(HttpMethod.Post, url);
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        // The App Check token is added without header validation because it is an opaque string.
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, cancellationToken);
        // The failure message is the localized text filled with the status code, with the raw
        // response body appended. The status code is also kept on the exception.
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(cancellationToken);
            throw new HttpRequestException(
                string.Format(LiveLanguageResources.Get("SyncChangesQueryFailed"), (int)response.StatusCode) + error,
                null,
                response.StatusCode);
        }
        await using Stream stream = await response.Content.ReadAsStreamAsync(cancellationToken);
        using var document = await JsonDocument.ParseAsync(stream, cancellationToken: cancellationToken);
        var result = new List<FirestoreDocument>();
        // runQuery answers with a JSON array. Entries without a "document" property, such as those
        // carrying only a read time, are skipped.
        foreach (JsonElement item in document.RootElement.EnumerateArray())
        {
            if (!item.TryGetProperty("document", out JsonElement doc)) continue;
            string name = doc.GetProperty("name").GetString() ?? "";
            // The SyncId is the last path segment of the resource name: ".../reminders/abc" gives
            // "abc". A name without a slash gives the whole string, since -1 + 1 is 0.
            string syncId = name[(name.LastIndexOf('/') + 1)..];
            // Cloned because the parsed JsonDocument is disposed when this method returns, and the
            // returned records must outlive it.
            JsonElement fields = doc.GetProperty("fields").Clone();
            // The stored syncId field must be a string equal to the document id. A single
            // mismatching document throws and discards the whole result.
            if (!fields.TryGetProperty("syncId", out JsonElement idField) ||
                !idField.TryGetProperty("stringValue", out JsonElement id) || id.GetString() != syncId)
            {
                throw new InvalidOperationException(string.Format(LiveLanguageResources.Get("SyncInvalidDocumentId"), syncId));
            }
            result.Add(new FirestoreDocument(syncId, fields));
        }
        return result;
    }

    /// <summary>
    /// Creates a new reminder document with the complete field set. The exists=false precondition
    /// makes the commit fail with an HTTP error if a document with this SyncId already exists,
    /// instead of overwriting it.
    /// </summary>
    public async Task CreateReminderAsync(ReminderItem reminder, CancellationToken ct = default)
    {
        if (reminder == null)
        {
            throw new ArgumentNullException(nameof(reminder));
        }

        // Only these repeat types and reminder types are accepted; anything else, including null,
        // is rejected before any token or network call.
        if (reminder.RepeatType is not ("NONE" or "HOURLY" or "DAILY" or "WEEKLY" or "MONTHLY" or "YEARLY")
            || reminder.ReminderType is not ("NORMAL" or "ANNIVERSARY"))
        {
            throw new InvalidOperationException(LiveLanguageResources.Get("SyncUnsupportedReminderType"));
        }
        // An anniversary reminder must name its anniversary type; a null, empty or whitespace id
        // is rejected.
        if (reminder.ReminderType == "ANNIVERSARY"
            && string.IsNullOrWhiteSpace(reminder.AnniversaryTypeSyncId))
        {
            throw new InvalidOperationException("Unbekannte Jahrestagsart.");
        }

        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath =
            $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/reminders/{reminder.SyncId}";
        // Each value is wrapped as a Firestore typed value by the helpers at the end. A new
        // reminder always starts enabled and not deleted, with lastTriggeredAt and snoozedUntil
        // set to 0, and the monthly week-of-month and day-of-week fields always set to null.
        var fields = new Dictionary<string, object?>
        {
            ["syncId"] = Str(reminder.SyncId),
            ["title"] = Str(reminder.Title),
            ["description"] = Str(reminder.Description),
            ["startDate"] = Num(reminder.StartDate),
            ["hour"] = Num(reminder.Hour),
            ["minute"] = Num(reminder.Minute),
            ["repeatType"] = Str(reminder.RepeatType),
            ["repeatInterval"] = Num(reminder.RepeatInterval),
            ["repeatWeekdays"] = Str(reminder.RepeatWeekdays),
            ["repeatLastDayOfMonth"] = Bool(reminder.RepeatLastDayOfMonth),
            ["enabled"] = Bool(true),
            ["preReminderMinutes"] = Str(reminder.PreReminderMinutes),
            ["reminderType"] = Str(reminder.ReminderType),
            ["anniversaryTypeSyncId"] = reminder.AnniversaryTypeSyncId != null ? Str(reminder.AnniversaryTypeSyncId) : NullVal(),
            ["anniversaryYear"] = reminder.AnniversaryYear.HasValue ? Num(reminder.AnniversaryYear.Value) : NullVal(),
            ["anniversaryAllDay"] = Bool(reminder.AnniversaryAllDay),
            ["reminderAllDay"] = Bool(reminder.ReminderAllDay),
            ["repeatDayOfMonth"] = reminder.RepeatDayOfMonth.HasValue ? Num(reminder.RepeatDayOfMonth.Value) : NullVal(),
            ["repeatMonthlyWeekOfMonth"] = NullVal(),
            ["repeatMonthlyDayOfWeek"] = NullVal(),
            ["repeatMonthlyWeeks"] = Str(reminder.RepeatMonthlyWeeks),
            ["repeatMonthlyWeekdays"] = Str(reminder.RepeatMonthlyWeekdays),
            ["repeatMonthlyEverySecond"] = Bool(reminder.RepeatMonthlyEverySecond),
            ["repeatHourlyStartDate"] = reminder.RepeatHourlyStartDate.HasValue ? Num(reminder.RepeatHourlyStartDate.Value) : NullVal(),
            ["repeatHourlyLimitedWindow"] = Bool(reminder.RepeatHourlyLimitedWindow),
            ["repeatHourlyStartHour"] = Num(reminder.RepeatHourlyStartHour),
            ["repeatHourlyStartMinute"] = Num(reminder.RepeatHourlyStartMinute),
            ["repeatHourlyEndHour"] = Num(reminder.RepeatHourlyEndHour),
            ["repeatHourlyEndMinute"] = Num(reminder.RepeatHourlyEndMinute),
            ["updatedAt"] = Num(reminder.UpdatedAt),
            ["deleted"] = Bool(false),
            ["lastTriggeredAt"] = Num(0),
            ["snoozedUntil"] = Num(0)
        };
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    // The write replaces the whole document and then sets cloudModifiedAt to the
                    // server's request time in the same atomic commit.
                    update = new { name = documentPath, fields },
                    currentDocument = new { exists = false },
                    updateTransforms = new object[]
                    {
                        new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" }
                    }
                }
            }
        };

        // A commit with one write either applies completely or not at all.
        using var message = new HttpRequestMessage(
            HttpMethod.Post,
            $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(ct);
            // The failure message includes the status code and the raw response body.
            throw new HttpRequestException($"Firestore HTTP {(int)response.StatusCode}: {error}");
        }
        // The semaphore is taken only after the write succeeds, so a failed write leaves the cache
        // as it was.
        await _reminderLock.WaitAsync(ct);
        try
        {
            // In live mode the cache is left for ApplyLiveSnapshotAsync to replace; otherwise it
            // is dropped so the next read reloads.
            if (!_liveMode) _reminderCache = null;
            _lastReminderFetch = DateTimeOffset.MinValue;
        }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Overwrites a reminder's editable fields through a field mask. The SyncId must be non-blank
    /// and contain no slash so it stays a single path segment.
    /// </summary>
    public async Task UpdateReminderAsync(ReminderItem reminder, CancellationToken ct = default)
    {
        if (reminder == null) throw new ArgumentNullException(nameof(reminder));
        if (string.IsNullOrWhiteSpace(reminder.SyncId) || reminder.SyncId.Contains('/')) throw new ArgumentException(nameof(reminder.SyncId));
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath = $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/reminders/{reminder.SyncId}";
        // syncId, enabled, deleted, lastTriggeredAt and snoozedUntil are left out here. Because
        // the mask below lists only these keys, those stored fields keep their current values.
        var fields = new Dictionary<string, object?>
        {
            ["title"] = Str(reminder.Title), ["description"] = Str(reminder.Description),
            ["startDate"] = Num(reminder.StartDate), ["hour"] = Num(reminder.Hour),
            ["minute"] = Num(reminder.Minute), ["repeatType"] = Str(reminder.RepeatType),
            ["repeatInterval"] = Num(reminder.RepeatInterval), ["repeatWeekdays"] = Str(reminder.RepeatWeekdays),
            ["repeatLastDayOfMonth"] = Bool(reminder.RepeatLastDayOfMonth), ["preReminderMinutes"] = Str(reminder.PreReminderMinutes),
            ["reminderType"] = Str(reminder.ReminderType), ["anniversaryTypeSyncId"] = reminder.AnniversaryTypeSyncId != null ? Str(reminder.AnniversaryTypeSyncId) : NullVal(),
            ["anniversaryYear"] = reminder.AnniversaryYear.HasValue ? Num(reminder.AnniversaryYear.Value) : NullVal(),
            ["anniversaryAllDay"] = Bool(reminder.AnniversaryAllDay),
            ["reminderAllDay"] = Bool(reminder.ReminderAllDay),
            ["repeatDayOfMonth"] = reminder.RepeatDayOfMonth.HasValue ? Num(reminder.RepeatDayOfMonth.Value) : NullVal(),
            ["repeatMonthlyWeekOfMonth"] = NullVal(),
            ["repeatMonthlyDayOfWeek"] = NullVal(),
            ["repeatMonthlyWeeks"] = Str(reminder.RepeatMonthlyWeeks),
            ["repeatMonthlyWeekdays"] = Str(reminder.RepeatMonthlyWeekdays),
            ["repeatMonthlyEverySecond"] = Bool(reminder.RepeatMonthlyEverySecond),
            ["repeatHourlyStartDate"] = reminder.RepeatHourlyStartDate.HasValue ? Num(reminder.RepeatHourlyStartDate.Value) : NullVal(),
            ["repeatHourlyLimitedWindow"] = Bool(reminder.RepeatHourlyLimitedWindow),
            ["repeatHourlyStartHour"] = Num(reminder.RepeatHourlyStartHour),
            ["repeatHourlyStartMinute"] = Num(reminder.RepeatHourlyStartMinute),
            ["repeatHourlyEndHour"] = Num(reminder.RepeatHourlyEndHour),
            ["repeatHourlyEndMinute"] = Num(reminder.RepeatHourlyEndMinute),
            ["updatedAt"] = Num(reminder.UpdatedAt)
        };
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    // The mask is built from exactly the dictionary keys, and exists=true makes
                    // updating a missing document fail instead of creating one.
                    update = new { name = documentPath, fields },
                    updateMask = new { fieldPaths = fields.Keys.ToArray() },
                    currentDocument = new { exists = true },
                    updateTransforms = new object[]
                    {
                        new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" }
                    }
                }
            }
        };
        using var message = new HttpRequestMessage(HttpMethod.Post, $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        // The failure message includes the status code and the raw response body.
        if (!response.IsSuccessStatusCode) { string error = await response.Content.ReadAsStringAsync(ct); throw new HttpRequestException($"Firestore HTTP {(int)response.StatusCode}: {error}"); }
        // Cache invalidation works as in CreateReminderAsync: the cache is dropped only outside
        // live mode, and the fetch time is always reset.
        await _reminderLock.WaitAsync(ct);
        try { if (!_liveMode) _reminderCache = null; _lastReminderFetch = DateTimeOffset.MinValue; }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Creates a custom anniversary type unless one with this id is already listed. The id must
    /// parse as a GUID, and the name must not be blank.
    /// </summary>
    public async Task EnsureCustomAnniversaryTypeAsync(string syncId, string name, string emoji, int sortOrder, CancellationToken ct = default)
    {
        if (!Guid.TryParse(syncId, out _) || string.IsNullOrWhiteSpace(name)) throw new InvalidOperationException(LiveLanguageResources.Get("SyncInvalidAnniversary"));
        // This is a full read of all types, including ones marked deleted, so a soft-deleted type
        // with this id also counts as present and nothing is written.
        IReadOnlyList<FirestoreDocument> docs = await GetAnniversaryTypesAsync(ct);
        // The existence check and the write are separate requests. If another client creates the
        // type in between, the exists=false precondition makes this commit fail rather than
        // overwrite it.
        if (docs.Any(x => x.SyncId == syncId)) return;
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath = $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/anniversaryTypes/{syncId}";
        // Custom types are never marked default. updatedAt is the current time in Unix
        // milliseconds.
        var fields = new Dictionary<string, object?>
        {
            ["syncId"] = Str(syncId), ["name"] = Str(name), ["emoji"] = Str(emoji),
            ["isDefault"] = Bool(false), ["sortOrder"] = Num(sortOrder),
            ["updatedAt"] = Num(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()), ["deleted"] = Bool(false)
        };
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    update = new { name = documentPath, fields },
                    currentDocument = new { exists = false },
                    updateTransforms = new object[] { new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" } }
                }
            }
        };
        using var message = new HttpRequestMessage(HttpMethod.Post, $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(ct);
            // The failure message is the localized text with the status code, with the raw
            // response body appended.
            throw new HttpRequestException(string.Format(LiveLanguageResources.Get("SyncAnniversarySaveFailed"), (int)response.StatusCode) + error);
        }
    }

    /// <summary>
    /// Soft-deletes a custom anniversary type unless a reminder still uses it. Returns false when
    /// it is in use, and true when it was deleted or no type with this id exists.
    /// </summary>
    public async Task<bool> DeleteCustomAnniversaryTypeIfUnusedAsync(string syncId, CancellationToken ct = default)
    {
        if (!Guid.TryParse(syncId, out _)) throw new ArgumentException(LiveLanguageResources.Get("SyncInvalidCustomAnniversaryId"), nameof(syncId));
        IReadOnlyList<FirestoreDocument> docs = await GetAnniversaryTypesAsync(ct);
        FirestoreDocument? category = docs.FirstOrDefault(x => x.SyncId == syncId);
        // A type whose isDefault field is true cannot be removed. A missing or false flag allows
        // deletion.
        if (category != null && IsTrue(category.Fields, "isDefault"))
        {
            throw new InvalidOperationException(LiveLanguageResources.Get("SyncCannotDeleteDefaultAnniversary"));
        }
        // Scans the whole reminders collection. Only a reminder that is not deleted and whose
        // enabled flag is true blocks deletion. For example, a disabled reminder that references
        // the type does not block it.
        foreach (FirestoreDocument reminderDoc in await ReadCollectionAsync("reminders", ct))
        {
            JsonElement reminderFields = reminderDoc.Fields;
            if (!IsTrue(reminderFields, "deleted") && IsTrue(reminderFields, "enabled")
                && reminderFields.TryGetProperty("anniversaryTypeSyncId", out JsonElement typeField)
                && typeField.TryGetProperty("stringValue", out JsonElement typeId)
                && typeId.GetString() == syncId)
            {
                return false;
            }
        }
        // An unknown id counts as already gone, and nothing is written.
        if (category == null) return true;
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath = $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/anniversaryTypes/{syncId}";
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    // Only deleted and updatedAt are changed, so the type's name, emoji and order
                    // stay readable on the soft-deleted document.
                    update = new
                    {
                        name = documentPath,
                        fields = new Dictionary<string, object?>
                        {
                            ["deleted"] = new { booleanValue = true },
                            ["updatedAt"] = new { integerValue = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture) }
                        }
                    },
                    updateMask = new { fieldPaths = new[] { "deleted", "updatedAt" } },
                    currentDocument = new { exists = true },
                    updateTransforms = new object[] { new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" } }
                }
            }
        };
        using var message = new HttpRequestMessage(HttpMethod.Post, $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(ct);
            throw new HttpRequestException($"Firestore HTTP {(int)response.StatusCode}: " + error);
        }
        // Success means the soft delete was committed.
        return true;
    }

    /// <summary>
    /// Reads the type collection fresh on every call; nothing is cached, and soft-deleted types are
    /// included.
    /// </summary>
    public Task<IReadOnlyList<FirestoreDocument>> GetAnniversaryTypesAsync(CancellationToken cancellationToken = default)
        => ReadCollectionAsync("anniversaryTypes", cancellationToken);

    /// <summary>
    /// Moves a reminder's start to newStartDate, given in Unix milliseconds, and derives hour and
    /// minute in this machine's local time zone. For example, a start at 07:30 UTC on a machine at
    /// UTC+2 stores hour 9 and minute 30.
    /// </summary>
    public async Task CompleteReminderAsync(string syncId, long newStartDate, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(syncId) || syncId.Contains('/')) throw new ArgumentException(nameof(syncId));
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath = $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/reminders/{syncId}";
        DateTimeOffset start = DateTimeOffset.FromUnixTimeMilliseconds(newStartDate).ToLocalTime();
        // The mask covers only these four fields, so repeat settings and flags stay unchanged.
        // updatedAt is the current time, not the new start.
        var fields = new Dictionary<string, object?>
        {
            ["startDate"] = Num(newStartDate), ["hour"] = Num(start.Hour), ["minute"] = Num(start.Minute),
            ["updatedAt"] = Num(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
        };
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    update = new { name = documentPath, fields },
                    updateMask = new { fieldPaths = fields.Keys.ToArray() },
                    currentDocument = new { exists = true },
                    updateTransforms = new object[] { new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" } }
                }
            }
        };
        using var message = new HttpRequestMessage(HttpMethod.Post, $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(ct);
            throw new HttpRequestException($"Firestore HTTP {(int)response.StatusCode}: {error}");
        }
        // The cache is dropped only outside live mode; the fetch time is always reset.
        await _reminderLock.WaitAsync(ct);
        try
        {
            if (!_liveMode) _reminderCache = null;
            _lastReminderFetch = DateTimeOffset.MinValue;
        }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Marks a reminder as deleted instead of removing the document. Readers such as
    /// GetRemindersAsync still receive it, with its deleted field set to true.
    /// </summary>
    public async Task DeleteReminderAsync(string syncId, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(syncId) || syncId.Contains('/')) throw new ArgumentException(nameof(syncId));
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(ct);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        string documentPath = $"projects/{ProjectId}/databases/(default)/documents/syncGroups/{groupId}/reminders/{syncId}";
        var request = new
        {
            writes = new object[]
            {
                new
                {
                    // The values are built inline in the same typed-value shape that the Bool and
                    // Num helpers produce.
                    update = new
                    {
                        name = documentPath,
                        fields = new Dictionary<string, object?>
                        {
                            ["deleted"] = new { booleanValue = true },
                            ["updatedAt"] = new { integerValue = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture) }
                        }
                    },
                    updateMask = new { fieldPaths = new[] { "deleted", "updatedAt" } },
                    currentDocument = new { exists = true },
                    updateTransforms = new object[]
                    {
                        new { fieldPath = "cloudModifiedAt", setToServerValue = "REQUEST_TIME" }
                    }
                }
            }
        };
        using var message = new HttpRequestMessage(
            HttpMethod.Post,
            $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents:commit");
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
        message.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
        message.Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await Http.SendAsync(message, ct);
        if (!response.IsSuccessStatusCode)
        {
            string error = await response.Content.ReadAsStringAsync(ct);
            throw new HttpRequestException($"Firestore HTTP {(int)response.StatusCode}: " + error);
        }
        // The cache is dropped only outside live mode; the fetch time is always reset.
        await _reminderLock.WaitAsync(ct);
        try
        {
            if (!_liveMode) _reminderCache = null;
            _lastReminderFetch = DateTimeOffset.MinValue;
        }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Replaces the cache with a complete snapshot delivered from outside.
    /// </summary>
    public async Task ApplyLiveSnapshotAsync(IReadOnlyList<FirestoreDocument> documents, string groupId, CancellationToken ct = default)
    {
        await _reminderLock.WaitAsync(ct);
        try
        {
            // Cancellation is checked after the semaphore is acquired, so a cancelled call that
            // was waiting does not touch the cache.
            ct.ThrowIfCancellationRequested();
            // Snapshots are ignored unless live mode is on and the group still matches auth's
            // current group. This drops late snapshots from a previous group or from after live
            // mode was switched off.
            if (!_liveMode || _auth.GroupId != groupId) return;
            _cachedGroupId = groupId;
            // ToDictionary throws on duplicate SyncIds, leaving the previous cache in place.
            _reminderCache = documents.ToDictionary(d => d.SyncId, StringComparer.Ordinal);
            _lastReminderFetch = DateTimeOffset.UtcNow;
        }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Clears the cache and its group whether live mode is being switched on or off, and keeps the
    /// fetch times. After switching on, reads return empty until a snapshot arrives; after
    /// switching off, the next read reloads the collection.
    /// </summary>
    public async Task SetLiveModeAsync(bool enabled)
    {
        await _reminderLock.WaitAsync();
        try { _liveMode = enabled; _reminderCache = null; _cachedGroupId = null; }
        finally { _reminderLock.Release(); }
    }

    /// <summary>
    /// Lists the group's devices page by page, following nextPageToken, without caching and without
    /// taking the semaphore.
    /// </summary>
    public async Task<IReadOnlyList<SyncDevice>> GetDevicesAsync(
        CancellationToken cancellationToken = default)
    {
        (string idToken, string appCheckToken) =
            await _auth.GetTokensAsync(cancellationToken);
        string groupId = _auth.GroupId
            ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        var result = new List<SyncDevice>();
        string? nextPageToken = null;
        do
        {
            string url =
                $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents/" +
                $"syncGroups/{Uri.EscapeDataString(groupId)}/devices?pageSize=100";
            if (!string.IsNullOrEmpty(nextPageToken))
            {
                url += "&pageToken=" + Uri.EscapeDataString(nextPageToken);
            }
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization =
                new AuthenticationHeaderValue("Bearer", idToken);
            request.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
            using HttpResponseMessage response =
                await Http.SendAsync(request, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                // Unlike ReadChangedRemindersAsync, this failure message does not include the
                // response body; the status code is still carried on the exception.
                throw new HttpRequestException(
                    string.Format(
                        LiveLanguageResources.Get("SyncDeviceQueryFailed"),
                        (int)response.StatusCode),
                    null,
                    response.StatusCode);
            }
            await using var stream =
                await response.Content.ReadAsStreamAsync(cancellationToken);
            using var document = await JsonDocument.ParseAsync(
                stream,
                cancellationToken: cancellationToken);
            // A page without a "documents" property, as for an empty collection, adds nothing.
            if (document.RootElement.TryGetProperty("documents", out JsonElement docs))
            {
                foreach (JsonElement doc in docs.EnumerateArray())
                {
                    string docName = doc.GetProperty("name").GetString() ?? "";
                    // The device id is the last segment of the resource name, as with reminder
                    // SyncIds.
                    string deviceId = docName[(docName.LastIndexOf('/') + 1)..];
                    JsonElement fields = doc.GetProperty("fields");
                    // Every device must have a non-blank string name. One invalid record aborts
                    // the whole listing.
                    if (!fields.TryGetProperty("name", out JsonElement nameField)
                        || !nameField.TryGetProperty("stringValue", out JsonElement nameValue)
                        || string.IsNullOrWhiteSpace(nameValue.GetString()))
                    {
                        throw new InvalidOperationException(
                            string.Format(LiveLanguageResources.Get("SyncInvalidDeviceRecord"), deviceId));
                    }
                    result.Add(new SyncDevice(deviceId, nameValue.GetString()!));
                }
            }
            // The loop ends when the token is missing or empty, so a single page with no token
            // needs one request.
            nextPageToken = document.RootElement.TryGetProperty("nextPageToken", out JsonElement pageToken)
                ? pageToken.GetString()
                : null;
        }
        while (!string.IsNullOrEmpty(nextPageToken));
        return result;
    }

    /// <summary>
    /// Pages through one of the group's collections, 100 documents per request, reusing one token
    /// pair for all pages. For example, 250 documents take three requests returning 100, 100 and
    /// 50.
    /// </summary>
    private async Task<IReadOnlyList<FirestoreDocument>> ReadCollectionAsync(
        string collection,
        CancellationToken cancellationToken)
    {
        (string idToken, string appCheckToken) = await _auth.GetTokensAsync(cancellationToken);
        string groupId = _auth.GroupId ?? throw new InvalidOperationException(LiveLanguageResources.Get("SyncMissingGroup"));
        var result = new List<FirestoreDocument>();
        string? nextPageToken = null;
        do
        {
            string url = $"{FirestoreUrl}projects/{ProjectId}/databases/(default)/documents/" +
                         $"syncGroups/{Uri.EscapeDataString(groupId)}/{collection}?pageSize=100";
            if (!string.IsNullOrEmpty(nextPageToken)) url += "&pageToken=" + Uri.EscapeDataString(nextPageToken);
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
            request.Headers.TryAddWithoutValidation("X-Firebase-AppCheck", appCheckToken);
            using HttpResponseMessage response = await Http.SendAsync(request, cancellationToken);
            // Only the localized message and the status code are reported; the response body is
            // not read.
            if (!response.IsSuccessStatusCode) throw new HttpRequestException(string.Format(LiveLanguageResources.Get("SyncReadFailed"), (int)response.StatusCode), null, response.StatusCode);
            await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
            using var document = await JsonDocument.ParseAsync(stream, cancellationToken: cancellationToken);
            if (document.RootElement.TryGetProperty("documents", out JsonElement docs))
            {
                foreach (JsonElement doc in docs.EnumerateArray())
                {
                    string name = doc.GetProperty("name").GetString() ?? "";
                    string syncId = name[(name.LastIndexOf('/') + 1)..];
                    // Cloned so the fields survive disposal of the page's JsonDocument.
                    JsonElement fields = doc.GetProperty("fields").Clone();
                    // The same syncId consistency check as in the query path applies; one bad
                    // document aborts the entire read.
                    if (!fields.TryGetProperty("syncId", out JsonElement idField) || !idField.TryGetProperty("stringValue", out JsonElement id) || id.GetString() != syncId)
                    {
                        throw new InvalidOperationException(string.Format(LiveLanguageResources.Get("SyncInvalidDocumentId"), syncId));
                    }
                    result.Add(new FirestoreDocument(syncId, fields));
                }
            }
            nextPageToken = document.RootElement.TryGetProperty("nextPageToken", out JsonElement token) ? token.GetString() : null;
        } while (!string.IsNullOrEmpty(nextPageToken));
        return result;
    }

    /// <summary>
    /// Fields holds Firestore's typed-value map, for example {"title":{"stringValue":"..."}}, and
    /// must be read through those wrappers.
    /// </summary>
    public sealed record FirestoreDocument(string SyncId, JsonElement Fields);

    /// <summary>
    /// DeviceId is the document's last path segment; Name is its non-blank name field.
    /// </summary>
    public sealed record SyncDevice(string DeviceId, string Name);

    /// <summary>
    /// Wraps a string as a Firestore stringValue. A null string serializes to {"stringValue":null}.
    /// </summary>
    private static object Str(string value) => new { stringValue = value };
    /// <summary>
    /// Firestore's JSON form carries 64-bit integers as decimal strings, so Num(1500) gives
    /// {"integerValue":"1500"}. The invariant culture keeps digit grouping and signs out of local
    /// formats.
    /// </summary>
    private static object Num(long value) => new { integerValue = value.ToString(CultureInfo.InvariantCulture) };
    /// <summary>
    /// Wraps a flag as a Firestore booleanValue.
    /// </summary>
    private static object Bool(bool value) => new { booleanValue = value };
    /// <summary>
    /// Serializes to {"nullValue":null}, which stores an explicit null rather than omitting the
    /// field.
    /// </summary>
    private static object NullVal() => new { nullValue = (object?)null };

    /// <summary>
    /// True only when the key exists and holds a booleanValue that is true. A missing key or
    /// another value type gives false, but a booleanValue that is not a JSON boolean makes
    /// GetBoolean throw.
    /// </summary>
    private static bool IsTrue(JsonElement fields, string key) =>
        fields.TryGetProperty(key, out JsonElement v) && v.TryGetProperty("booleanValue", out JsonElement b) && b.GetBoolean();
}
