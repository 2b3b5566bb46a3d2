/*
 * Exercises the reminder sync path end to end: each test joins a group under a new device id,
 * builds a FirebaseSyncService over the joined FirebaseAuthService, and reads back through a
 * ReminderDataService built over that sync service. Writes go through the sync service and reads
 * through the data service, so each test checks a write as the lists later see it. A new
 * FirebaseAuthService picks up the saved membership of the last join, which is why several tests
 * construct fresh instances to check what was kept. Reminders are looked up by their random SyncId
 * rather than by position.
 */
using System.Net;
using System.Text.Json;

namespace SimpleReminder.Tests;

/// <summary>The sync jobs, through FirebaseAuthService → FirebaseSyncService → ReminderDataService as MainWindow joins them.</summary>
public class SyncJobTests
{
    /// <summary>
    /// Bundles one joined device: the three services wired as JoinAsync wires them, plus the device
    /// id, which tests need to find or remove that device.
    /// </summary>
    private sealed record Pc(FirebaseAuthService Auth, FirebaseSyncService Sync, ReminderDataService Data, string DeviceId);

    /// <summary>
    /// The sync service is built only after the join, from the auth service that holds the
    /// membership; each call joins under a new Guid, so two calls give two devices.
    /// </summary>
    private static async Task<Pc> JoinAsync()
    {
        var auth = new FirebaseAuthService();
        string deviceId = Guid.NewGuid().ToString();
        await auth.JoinGroupAsync(StandInServer.JoinCode, deviceId, "Test PC");
        var sync = new FirebaseSyncService(auth);
        return new Pc(auth, sync, new ReminderDataService(sync), deviceId);
    }

    /// <summary>
    /// StartDate is the local start in Unix milliseconds and Hour and Minute repeat its clock time,
    /// so a 9:30 start gives Hour 9 and Minute 30; the new Guid SyncId keeps reminders from
    /// separate tests apart.
    /// </summary>
    private static ReminderItem NewReminder(string title, DateTime start) => new()
    {
        SyncId = Guid.NewGuid().ToString(),
        Title = title,
        Description = "Bring the forms",
        StartDate = new DateTimeOffset(start).ToUnixTimeMilliseconds(),
        Hour = start.Hour,
        Minute = start.Minute,
        RepeatType = "WEEKLY",
        RepeatInterval = 2,
        RepeatWeekdays = "2,6",
        PreReminderMinutes = "15,1440",
        UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
    };

    /// <summary>
    /// Single throws if the id is missing or stored twice, so every read-back also checks for
    /// exactly one stored copy.
    /// </summary>
    private static async Task<ReminderItem> ReadBackAsync(Pc pc, string syncId)
        => (await pc.Data.GetAllRemindersAsync()).Single(r => r.SyncId == syncId);

    [Fact]
    public async Task JoinWithCodeKeepsTheMembershipAndRefusesAWrongCode()
    {
        var auth = new FirebaseAuthService();
        var result = await auth.JoinGroupAsync(StandInServer.JoinCode, Guid.NewGuid().ToString(), "Test PC");

        Assert.Equal("Family", result.GroupName);
        // A fresh instance loads the saved membership, so its GroupId must equal the one that just
        // joined.
        Assert.Equal(auth.GroupId, new FirebaseAuthService().GroupId);
        Assert.True(new FirebaseAuthService().HasSavedMembership);
        // A code with no group is refused as an HttpRequestException carrying 404 Not Found.
        var refused = await Assert.ThrowsAsync<HttpRequestException>(
            () => new FirebaseAuthService().JoinGroupAsync("000000", Guid.NewGuid().ToString(), "Test PC"));
        Assert.Equal(HttpStatusCode.NotFound, refused.StatusCode);
    }

    [Fact]
    public async Task CreatedReminderReadsBackAsReminderItem()
    {
        var pc = await JoinAsync();
        var start = DateTime.Today.AddDays(3).AddHours(9).AddMinutes(30);
        var reminder = NewReminder("Dentist", start);

        await pc.Sync.CreateReminderAsync(reminder);

        var read = await ReadBackAsync(pc, reminder.SyncId);
        // Tuples compare several fields in one assertion, so a failure shows all of them together.
        Assert.Equal(("Dentist", "Bring the forms", reminder.StartDate, 9, 30), (read.Title, read.Description, read.StartDate, read.Hour, read.Minute));
        Assert.Equal(("WEEKLY", 2, "2,6", "15,1440"), (read.RepeatType, read.RepeatInterval, read.RepeatWeekdays, read.PreReminderMinutes));
        // Date must rebuild the local start from the stored fields, here three days ahead at 9:30.
        Assert.Equal(start, read.Date);
        Assert.True(read.Enabled);
        Assert.Contains(await pc.Data.GetActiveRemindersAsync(), r => r.SyncId == reminder.SyncId);
        // A second create with the same SyncId is refused as an HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => pc.Sync.CreateReminderAsync(reminder));
        // An ANNIVERSARY reminder with no AnniversaryTypeSyncId set is refused with
        // InvalidOperationException instead.
        await Assert.ThrowsAsync<InvalidOperationException>(
            () => pc.Sync.CreateReminderAsync(new ReminderItem { SyncId = Guid.NewGuid().ToString(), ReminderType = "ANNIVERSARY" }));
    }

    [Fact]
    public async Task ListingReadsEveryPage()
    {
        var pc = await JoinAsync();
        // 101 reminders are created concurrently; every id must come back, so a listing that
        // stopped after its first page would fail.
        var created = Enumerable.Range(0, 101).Select(i => NewReminder("Page " + i, DateTime.Today.AddDays(1))).ToList();
        await Task.WhenAll(created.Select(reminder => pc.Sync.CreateReminderAsync(reminder)));

        var ids = (await pc.Data.GetAllRemindersAsync()).Select(r => r.SyncId).ToHashSet();
        Assert.All(created, reminder => Assert.Contains(reminder.SyncId, ids));
    }

    [Fact]
    public async Task UpdateChangesTheStoredReminder()
    {
        var pc = await JoinAsync();
        var reminder = NewReminder("Dentist", DateTime.Today.AddDays(2).AddHours(8));
        await pc.Sync.CreateReminderAsync(reminder);

        reminder.Title = "Dentist (moved)";
        reminder.RepeatType = "MONTHLY";
        reminder.RepeatLastDayOfMonth = true;
        await pc.Sync.UpdateReminderAsync(reminder);

        var read = await ReadBackAsync(pc, reminder.SyncId);
        Assert.Equal(("Dentist (moved)", "MONTHLY", true), (read.Title, read.RepeatType, read.RepeatLastDayOfMonth));
        // Updating a SyncId that was never created is refused, so update does not create.
        await Assert.ThrowsAsync<HttpRequestException>(
            () => pc.Sync.UpdateReminderAsync(NewReminder("Never created", DateTime.Today.AddDays(1))));
    }

    [Fact]
    public async Task CompleteMovesTheReminderToItsNextDate()
    {
        var pc = await JoinAsync();
        var reminder = NewReminder("Water plants", DateTime.Today.AddDays(1).AddHours(7));
        await pc.Sync.CreateReminderAsync(reminder);
        var stored = await ReadBackAsync(pc, reminder.SyncId);

        // The next date is computed from the stored copy, so it follows what the server holds.
        long next = NextReminderCalculator.CalculateNext(stored);
        await pc.Sync.CompleteReminderAsync(reminder.SyncId, next);

        var read = await ReadBackAsync(pc, reminder.SyncId);
        var local = DateTimeOffset.FromUnixTimeMilliseconds(next).ToLocalTime();
        // Completion must move StartDate and also reset Hour and Minute to the local clock time of
        // the new date.
        Assert.Equal((next, local.Hour, local.Minute), (read.StartDate, read.Hour, read.Minute));
    }

    [Fact]
    public async Task DeletedReminderLeavesBothLists()
    {
        var pc = await JoinAsync();
        var reminder = NewReminder("Old task", DateTime.Today.AddDays(1));
        await pc.Sync.CreateReminderAsync(reminder);

        await pc.Sync.DeleteReminderAsync(reminder.SyncId);

        // Deletion keeps the record readable with Deleted set, yet it must leave both the active
        // and archived lists.
        Assert.True((await ReadBackAsync(pc, reminder.SyncId)).Deleted);
        Assert.DoesNotContain(await pc.Data.GetActiveRemindersAsync(), r => r.SyncId == reminder.SyncId);
        Assert.DoesNotContain(await pc.Data.GetArchivedRemindersAsync(), r => r.SyncId == reminder.SyncId);
    }

    [Fact]
    public async Task CustomAnniversaryTypeIsDeletedOnlyWhileUnused()
    {
        var pc = await JoinAsync();
        string typeId = Guid.NewGuid().ToString();
        await pc.Sync.EnsureCustomAnniversaryTypeAsync(typeId, "Name day", "🎉", 4);
        // The second ensure with the same id and values must succeed, so repeating it is harmless.
        await pc.Sync.EnsureCustomAnniversaryTypeAsync(typeId, "Name day", "🎉", 4);
        var anniversary = NewReminder("Anna", DateTime.Today.AddDays(5));
        anniversary.ReminderType = "ANNIVERSARY";
        anniversary.RepeatType = "YEARLY";
        anniversary.AnniversaryTypeSyncId = typeId;
        await pc.Sync.CreateReminderAsync(anniversary);

        // The type is refused for deletion while a reminder still refers to it, and freed once
        // that reminder is deleted.
        Assert.False(await pc.Sync.DeleteCustomAnniversaryTypeIfUnusedAsync(typeId));
        await pc.Sync.DeleteReminderAsync(anniversary.SyncId);
        Assert.True(await pc.Sync.DeleteCustomAnniversaryTypeIfUnusedAsync(typeId));

        // Types come back as raw Firestore field maps, values under typed keys such as stringValue
        // and booleanValue; deleting the type only sets its deleted flag.
        var type = (await pc.Sync.GetAnniversaryTypesAsync()).Single(t => t.SyncId == typeId);
        Assert.Equal("Name day", type.Fields.GetProperty("name").GetProperty("stringValue").GetString());
        Assert.True(type.Fields.GetProperty("deleted").GetProperty("booleanValue").GetBoolean());
        // An id that is not a Guid is refused with InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => pc.Sync.EnsureCustomAnniversaryTypeAsync("not-a-guid", "X", "", 1));
    }

    [Fact]
    public async Task DevicesListTheNewNameAfterRename()
    {
        var pc = await JoinAsync();

        await pc.Auth.RenameWindowsDeviceAsync("Office PC");

        var devices = await pc.Sync.GetDevicesAsync();
        // SyncDevice is compared by value, so Contains needs both the device id and the new name.
        Assert.Contains(new FirebaseSyncService.SyncDevice(pc.DeviceId, "Office PC"), devices);
        // An empty name is refused as an HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => pc.Auth.RenameWindowsDeviceAsync(""));
    }

    [Fact]
    public async Task LeaveGroupRemovesDeviceAndMembership()
    {
        var leaving = await JoinAsync();
        var staying = await JoinAsync();

        await leaving.Auth.LeaveGroupWindowsAsync();

        // Leaving clears the saved membership, drops the device from the other device's list, and
        // leaves the sync service refusing calls with InvalidOperationException.
        Assert.False(leaving.Auth.HasSavedMembership);
        Assert.DoesNotContain(await staying.Sync.GetDevicesAsync(), d => d.DeviceId == leaving.DeviceId);
        await Assert.ThrowsAsync<InvalidOperationException>(() => leaving.Sync.GetRemindersAsync());
    }

    [Fact]
    public async Task DeviceRemovedByThePhoneIsNoticed()
    {
        var pc = await JoinAsync();
        // While the device is still registered the check must report false and keep the
        // membership.
        Assert.False(await pc.Auth.ClearMembershipIfRemovedAsync());

        using var http = new HttpClient();
        // Removes the device record directly over HTTP, as the phone would, so the next check must
        // notice it.
        var removal = await http.DeleteAsync($"{StandInServer.BaseUrl}/stand-in/groups/{pc.Auth.GroupId}/devices/{pc.DeviceId}");
        removal.EnsureSuccessStatusCode();

        Assert.True(await pc.Auth.ClearMembershipIfRemovedAsync());
        Assert.False(pc.Auth.HasSavedMembership);
        Assert.False(new FirebaseAuthService().HasSavedMembership);
    }

    [Fact]
    public async Task RefusedRefreshIsUnauthorizedAndClearsTheMembership()
    {
        var pc = await JoinAsync();
        // Membership is saved as membership.json under LocalApplicationData in a SimpleReminder
        // folder; swapping the refresh token text in place makes the restarted instance present
        // "revoked".
        string file = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SimpleReminder", "membership.json");
        File.WriteAllText(file, File.ReadAllText(file).Replace(
            JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("refreshToken").GetString()!, "revoked"));

        var restarted = new FirebaseAuthService();
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => restarted.GetTokensAsync());
        // A refused refresh surfaces as 401 Unauthorized, which ClearMembershipIfRemovedAsync then
        // treats as removal and clears the saved membership.
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        Assert.True(await restarted.ClearMembershipIfRemovedAsync());
        Assert.False(restarted.HasSavedMembership);
    }

    [Fact]
    public async Task LiveSnapshotIsWhatTheListsRead()
    {
        var pc = await JoinAsync();
        await pc.Sync.CreateReminderAsync(NewReminder("Only on the server", DateTime.Today.AddDays(1)));
        // In live mode the lists read the applied snapshot, not the server, so the reminder
        // created just before must not appear.
        await pc.Sync.SetLiveModeAsync(true);
        string syncId = Guid.NewGuid().ToString();
        // The fields use Firestore typed values, with integerValue written as a string; Clone
        // gives an element that outlives the JsonDocument disposed at the end of the method.
        using var fields = JsonDocument.Parse(
            $$$"""{"syncId":{"stringValue":"{{{syncId}}}"},"title":{"stringValue":"From the phone"},"startDate":{"integerValue":"4102444800000"},"enabled":{"booleanValue":true}}""");
        var snapshot = new[] { new FirebaseSyncService.FirestoreDocument(syncId, fields.RootElement.Clone()) };

        // A snapshot tagged with another group id is ignored, and the list stays empty.
        await pc.Sync.ApplyLiveSnapshotAsync(snapshot, "another-group");
        Assert.Empty(await pc.Sync.GetRemindersAsync());
        await pc.Sync.ApplyLiveSnapshotAsync(snapshot, pc.Auth.GroupId!);

        // Single shows the snapshot replaced the list, holding just the phone's reminder.
        var reminder = Assert.Single(await pc.Data.GetActiveRemindersAsync());
        Assert.Equal((syncId, "From the phone", 4102444800000L), (reminder.SyncId, reminder.Title, reminder.StartDate));
    }
}
