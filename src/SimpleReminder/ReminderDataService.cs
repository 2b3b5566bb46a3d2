/*
 * Loads reminder documents from the sync service and turns each document's typed field map into a
 * ReminderItem. It then splits the reminders into active and archived lists by comparing start
 * dates with the current time and checking whether an all-day reminder fired today. Field values
 * go through one decoder that accepts only string, integer, boolean or null wrappers; numbers
 * arrive as strings and are parsed with the invariant culture, and any unreadable field falls back
 * to a default. Repeat and pre-reminder display texts are built from localized resources at load
 * time and can be rebuilt later by RefreshLocalizedDisplayTexts. GroupRemindersByWeek buckets
 * reminders that are already loaded into calendar weeks with localized headers.
 */
using System.Text.Json;

namespace SimpleReminder;

public class ReminderDataService
{
    private readonly FirebaseSyncService _syncService;

    public ReminderDataService(FirebaseSyncService syncService)
        => _syncService = syncService ?? throw new ArgumentNullException(nameof(syncService));

    /// <summary>
    /// Completes at once without touching any state, since the class holds nothing but the sync
    /// service.
    /// </summary>
    public Task ResetCacheAsync() => Task.CompletedTask;

    /// <summary>
    /// The phoneIp overloads ignore their argument and delegate to the parameterless versions.
    /// </summary>
    public Task<List<ReminderItem>> GetActiveRemindersAsync(string phoneIp)
        => GetActiveRemindersAsync();

    public Task<List<ReminderItem>> GetArchivedRemindersAsync(string phoneIp)
        => GetArchivedRemindersAsync();

    public async Task<List<ReminderItem>> GetActiveRemindersAsync()
        => FilterActiveReminders(await GetAllRemindersAsync());

    /// <summary>
    /// Keeps a non-deleted reminder if it is still in the future, is disabled, or is an all-day
    /// reminder that fired today. Sorting descending on a bool puts enabled reminders first, and
    /// each part is then ordered by ascending start. Example with now=1000: A enabled at 2000 and B
    /// disabled at 500 are kept in that order, while C enabled at 500 and not all-day goes to the
    /// archive.
    /// </summary>
    internal static List<ReminderItem> FilterActiveReminders(IEnumerable<ReminderItem> reminders)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return reminders
            .Where(r => !r.Deleted && (r.StartDate > now || !r.Enabled || IsAllDayTriggeredToday(r)))
            .OrderByDescending(r => r.Enabled)
            .ThenBy(r => r.StartDate)
            .ToList();
    }

    public async Task<List<ReminderItem>> GetArchivedRemindersAsync()
        => FilterArchivedReminders(await GetAllRemindersAsync());

    /// <summary>
    /// Selects the non-deleted reminders that the active filter rejects: enabled, already started,
    /// and not an all-day reminder that fired today. A disabled past reminder therefore stays
    /// active. Results are newest first.
    /// </summary>
    internal static List<ReminderItem> FilterArchivedReminders(IEnumerable<ReminderItem> reminders)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return reminders
            .Where(r => !r.Deleted && r.Enabled && r.StartDate <= now && !IsAllDayTriggeredToday(r))
            .OrderByDescending(r => r.StartDate)
            .ToList();
    }

    private static bool IsAllDayTriggeredToday(ReminderItem reminder)
    {
        // Only NORMAL and ANNIVERSARY types can be all-day, and each type reads its own flag; any
        // other type is never treated as all-day.
        bool isAllDay = (reminder.ReminderType == "NORMAL" && reminder.ReminderAllDay)
            || (reminder.ReminderType == "ANNIVERSARY" && reminder.AnniversaryAllDay);
        if (!reminder.Enabled || !isAllDay || reminder.LastTriggeredAt <= 0) return false;
        try
        {
            // Compares the local calendar date of the last trigger with today's local date, so a
            // trigger at 23:59 local no longer counts after midnight.
            return DateTimeOffset.FromUnixTimeMilliseconds(reminder.LastTriggeredAt)
                .ToLocalTime()
                .Date == DateTime.Today;
        }
        catch (ArgumentOutOfRangeException)
        {
            // Raised when the timestamp lies outside the range DateTimeOffset supports; such a
            // value is treated as not triggered today.
            return false;
        }
    }

    public async Task<List<ReminderItem>> GetAllRemindersAsync()
    {
        var documents = await _syncService.GetRemindersAsync();
        var reminders = new List<ReminderItem>();
        foreach (var document in documents)
        {
            var f = document.Fields;
            var syncId = ReadString(f, "syncId");
            // The id inside the fields must be non-blank and must match the document's own SyncId.
            // One mismatching document throws and aborts the whole load, so no partial list is
            // returned.
            if (string.IsNullOrWhiteSpace(syncId) || syncId != document.SyncId)
                throw new InvalidOperationException(
                    string.Format(LiveLanguageResources.Get("DataInvalidSyncId"), document.SyncId));
            // Read once because it feeds both the raw StartDate and the local Date used for week
            // grouping and ordering.
            var startDate = ReadLong(f, "startDate");
            var item = new ReminderItem
            {
                SyncId = syncId,
                Title = ReadString(f, "title"),
                Description = ReadString(f, "description"),
                StartDate = startDate,
                Hour = ReadInt(f, "hour"),
                Minute = ReadInt(f, "minute"),
                RepeatType = ReadString(f, "repeatType", "NONE"),
                RepeatInterval = ReadInt(f, "repeatInterval", 1),
                RepeatWeekdays = ReadString(f, "repeatWeekdays"),
                RepeatLastDayOfMonth = ReadBool(f, "repeatLastDayOfMonth"),
                RepeatDayOfMonth = ReadNullableInt(f, "repeatDayOfMonth"),
                RepeatMonthlyWeekOfMonth = ReadNullableInt(f, "repeatMonthlyWeekOfMonth"),
                RepeatMonthlyDayOfWeek = ReadNullableInt(f, "repeatMonthlyDayOfWeek"),
                RepeatMonthlyWeeks = ReadString(f, "repeatMonthlyWeeks"),
                RepeatMonthlyWeekdays = ReadString(f, "repeatMonthlyWeekdays"),
                RepeatMonthlyEverySecond = ReadBool(f, "repeatMonthlyEverySecond"),
                RepeatHourlyStartDate = ReadNullableLong(f, "repeatHourlyStartDate"),
                RepeatHourlyLimitedWindow = ReadBool(f, "repeatHourlyLimitedWindow"),
                RepeatHourlyStartHour = ReadInt(f, "repeatHourlyStartHour", 8),
                RepeatHourlyStartMinute = ReadInt(f, "repeatHourlyStartMinute"),
                RepeatHourlyEndHour = ReadInt(f, "repeatHourlyEndHour", 20),
                RepeatHourlyEndMinute = ReadInt(f, "repeatHourlyEndMinute"),
                Enabled = ReadBool(f, "enabled", true),
                PreReminderMinutes = ReadString(f, "preReminderMinutes"),
                ReminderType = ReadString(f, "reminderType", "NORMAL"),
                ReminderAllDay = ReadBool(f, "reminderAllDay"),
                AnniversaryTypeSyncId = ReadNullableString(f, "anniversaryTypeSyncId"),
                AnniversaryYear = ReadNullableInt(f, "anniversaryYear"),
                AnniversaryAllDay = ReadBool(f, "anniversaryAllDay"),
                UpdatedAt = ReadLong(f, "updatedAt"),
                Deleted = ReadBool(f, "deleted"),
                LastTriggeredAt = ReadLong(f, "lastTriggeredAt"),
                SnoozedUntil = ReadLong(f, "snoozedUntil"),
                Date = DateTimeOffset.FromUnixTimeMilliseconds(startDate).LocalDateTime,
                RepeatText = FormatRepeatType(ReadString(f, "repeatType", "NONE")),
                PreReminderText = FormatPreReminders(ReadString(f, "preReminderMinutes"))
            };
            // RepeatText already holds the short localized name, which FormatRepeatDisplay uses as
            // its base text.
            try
            {
                item.RepeatText = FormatRepeatDisplay(item);
            }
            catch (Exception)
            {
                // Keep the localized short name if detail formatting is unavailable.
            }
            reminders.Add(item);
        }
        return reminders;
    }

    private static JsonElement ReadValue(JsonElement fields, string key)
    {
        // A missing key or a non-object value yields a default JsonElement whose ValueKind is
        // Undefined, so every reader below falls through to its fallback.
        if (!fields.TryGetProperty(key, out var encoded) || encoded.ValueKind != JsonValueKind.Object)
            return default;
        // The first wrapper found in this order wins; any other wrapper also yields Undefined.
        foreach (var name in new[] { "stringValue", "integerValue", "booleanValue", "nullValue" })
            if (encoded.TryGetProperty(name, out var value)) return value;
        return default;
    }
    internal static string ReadString(JsonElement fields, string key, string fallback = "")
    {
        var value = ReadValue(fields, key);
        // A nullValue wrapper, a missing field or a non-string value all return the fallback.
        return value.ValueKind == JsonValueKind.String ? value.GetString() ?? fallback : fallback;
    }
    private static string? ReadNullableString(JsonElement fields, string key)
    {
        var value = ReadValue(fields, key);
        return value.ValueKind == JsonValueKind.String ? value.GetString() : null;
    }
    /// <summary>
    /// Numbers must be JSON strings, as in {"integerValue":"1700"}, which gives 1700. A raw JSON
    /// number such as {"integerValue":1700} has ValueKind Number and returns the fallback.
    /// </summary>
    private static long ReadLong(JsonElement fields, string key, long fallback = 0)
    {
        var value = ReadValue(fields, key);
        return value.ValueKind == JsonValueKind.String
            && long.TryParse(value.GetString(), System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : fallback;
    }
    private static long? ReadNullableLong(JsonElement fields, string key)
    {
        var value = ReadValue(fields, key);
        return value.ValueKind == JsonValueKind.String
            && long.TryParse(value.GetString(), System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : null;
    }
    /// <summary>
    /// Values outside the int range fall back instead of wrapping: "3000000000" parses as a long
    /// but returns the fallback.
    /// </summary>
    internal static int ReadInt(JsonElement fields, string key, int fallback = 0)
    {
        var value = ReadNullableLong(fields, key);
        return value is >= int.MinValue and <= int.MaxValue ? (int)value.Value : fallback;
    }
    private static int? ReadNullableInt(JsonElement fields, string key)
    {
        var value = ReadNullableLong(fields, key);
        return value is >= int.MinValue and <= int.MaxValue ? (int)value.Value : null;
    }
    /// <summary>
    /// Only JSON true and false are accepted; a string "true" returns the fallback.
    /// </summary>
    internal static bool ReadBool(JsonElement fields, string key, bool fallback = false)
    {
        var value = ReadValue(fields, key);
        return value.ValueKind switch { JsonValueKind.True => true, JsonValueKind.False => false, _ => fallback };
    }
    /// <summary>
    /// Groups and the reminders inside each group are ordered in the same direction. The week
    /// number comes from the culture's calendar rule applied to the computed week start.
    /// </summary>
    public List<WeekGroup> GroupRemindersByWeek(List<ReminderItem> reminders, bool descending = false)
    {
        var culture = App.DateCulture;
        var calendar = culture.Calendar;
        var format = culture.DateTimeFormat;
        var grouped = reminders
            .GroupBy(reminder => GetWeekStart(reminder.Date, culture));
        var orderedGroups = descending
            ? grouped.OrderByDescending(g => g.Key)
            : grouped.OrderBy(g => g.Key);
        return orderedGroups
            .Select(group =>
            {
                var weekStart = group.Key;
                var weekEnd = weekStart.AddDays(6);
                var weekNumber = calendar.GetWeekOfYear(
                    weekStart,
                    format.CalendarWeekRule,
                    format.FirstDayOfWeek);

                return new WeekGroup
                {
                    HeaderText = FormatWeekHeader(weekNumber, weekStart, weekEnd, culture),
                    Reminders = descending
                        ? group.OrderByDescending(r => r.Date).ToList()
                        : group.OrderBy(r => r.Date).ToList()
                };
            })
            .ToList();
    }

    /// <summary>
    /// Example with Monday as first day: a Wednesday gives (3-1+7)%7=2, so the result is two days
    /// earlier. Adding 7 keeps the operand non-negative before the modulo. Using date.Date strips
    /// the time, so every reminder in a week shares one key.
    /// </summary>
    internal static DateTime GetWeekStart(DateTime date, System.Globalization.CultureInfo culture)
    {
        var firstDay = App.CurrentLanguage == "en-US" || culture.Name == "en-US"
            ? DayOfWeek.Sunday
            : culture.DateTimeFormat.FirstDayOfWeek;
        var daysFromFirstDay = ((int)date.DayOfWeek - (int)firstDay + 7) % 7;
        return date.Date.AddDays(-daysFromFirstDay);
    }

    /// <summary>
    /// en-US never shows week numbers. Otherwise a missing or unparsable resource value counts as
    /// false.
    /// </summary>
    internal static bool ShowWeekNumber(System.Globalization.CultureInfo culture)
    {
        if (App.CurrentLanguage == "en-US" || culture.Name == "en-US")
            return false;
        return bool.TryParse(LiveLanguageResources.Get("ShowWeekNumber"), out var value) && value;
    }

    private static string FormatWeekHeader(
        int weekNumber, DateTime weekStart, DateTime weekEnd, System.Globalization.CultureInfo culture)
    {
        // Both ends use the culture's short date pattern.
        var range = $"{weekStart.ToString("d", culture)} – {weekEnd.ToString("d", culture)}";
        if (!ShowWeekNumber(culture))
            return range;
        return $"{LiveLanguageResources.Get("WeekLabel")} {weekNumber} · {range}";
    }

    /// <summary>
    /// An unknown repeat type is shown as its raw code.
    /// </summary>
    private static string FormatRepeatType(string repeatType) => repeatType switch
    {
        "NONE" => LiveLanguageResources.Get("RepeatNone"),
        "DAILY" => LiveLanguageResources.Get("RepeatDaily"),
        "WEEKLY" => LiveLanguageResources.Get("RepeatWeekly"),
        "MONTHLY" => LiveLanguageResources.Get("RepeatMonthly"),
        "YEARLY" => LiveLanguageResources.Get("RepeatYearly"),
        "HOURLY" => LiveLanguageResources.Get("RepeatHourly"),
        _ => repeatType
    };

    public void RefreshLocalizedDisplayTexts(IEnumerable<ReminderItem> reminders)
    {
        foreach (var reminder in reminders)
        {
            // Resetting to the short name first matters, because FormatRepeatDisplay builds on
            // RepeatText; without this step, detail text from an earlier call would be extended
            // again. Unlike the load path, an exception here propagates.
            reminder.RepeatText = FormatRepeatType(reminder.RepeatType);
            reminder.RepeatText = FormatRepeatDisplay(reminder);
            reminder.PreReminderText = FormatPreReminders(reminder.PreReminderMinutes);
        }
    }

    private static string FormatRepeatDisplay(ReminderItem item)
    {
        if (item.RepeatType != "WEEKLY" && item.RepeatType != "MONTHLY")
            return item.RepeatText;

        // An interval below 1 is clamped to 1, so it shows the plain repeat name.
        var interval = Math.Max(1, item.RepeatInterval);
        // Example: WEEKLY with interval 2 and weekdays "2,3,4" becomes the formatted
        // RepeatEveryNWeeks text with 2, followed by a Monday-to-Wednesday range.
        var result = item.RepeatType == "WEEKLY"
            ? interval == 1
                ? item.RepeatText
                : string.Format(System.Globalization.CultureInfo.CurrentCulture,
                LiveLanguageResources.Get("RepeatEveryNWeeks"), interval)
            : interval == 1
                ? item.RepeatText
                : string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    LiveLanguageResources.Get("RepeatEveryNMonths"), interval);

        if (item.RepeatType == "WEEKLY")
        {
            var days = FormatRepeatWeekdays(item.RepeatWeekdays);
            if (!string.IsNullOrEmpty(days)) result = $"{result} {days}";
        }
        else if (!string.IsNullOrWhiteSpace(item.RepeatMonthlyWeeks)
            || !string.IsNullOrWhiteSpace(item.RepeatMonthlyWeekdays)
            || item.RepeatMonthlyWeekOfMonth.HasValue
            || item.RepeatMonthlyDayOfWeek.HasValue
            || item.RepeatMonthlyEverySecond)
        {
            // A MONTHLY rule gets only this generic suffix when any week-based field is set; a
            // plain day-of-month rule shows just the base text.
            result = $"{result} {LiveLanguageResources.Get("RepeatAdvancedSuffix")}";
        }

        return result;
    }

    private static string FormatRepeatWeekdays(string? raw)
    {
        // Entries that are not numbers or fall outside 1 to 7 are dropped, and duplicates collapse
        // in the set.
        var selected = new HashSet<int>();
        foreach (var part in (raw ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            if (int.TryParse(part.Trim(), out var day) && day >= 1 && day <= 7) selected.Add(day);
        if (selected.Count == 0) return "";

        // Codes map to DayOfWeek by subtracting 1, so 1 is Sunday; this order lists Monday first
        // and Sunday last.
        var order = new[] { 2, 3, 4, 5, 6, 7, 1 };
        var culture = App.DateCulture;
        var format = culture.DateTimeFormat;
        var names = new List<string>();
        foreach (var day in order)
        {
            if (!selected.Contains(day)) continue;
            // Some cultures end abbreviated day names with a period, which is removed.
            names.Add(format.GetAbbreviatedDayName((DayOfWeek)(day - 1)).TrimEnd('.'));
        }

        var first = Array.FindIndex(order, selected.Contains);
        var last = Array.FindLastIndex(order, selected.Contains);
        // Contiguity is measured in the Monday-first order. "2,3,4,5,6" gives a range from the
        // first to the last name, and "1,2" spans the whole order and is listed. Two adjacent days
        // such as "7,1" are listed as well because a range needs at least three.
        var contiguous = last - first + 1 == selected.Count;
        return selected.Count >= 3 && contiguous
            ? $"{names[0]}–{names[^1]}"
            : string.Join(", ", names);
    }

    internal static string FormatPreReminders(string? preReminderMinutes)
    {
        if (string.IsNullOrWhiteSpace(preReminderMinutes)) return "";
        
        // A string of only commas passes the whitespace check but yields no entries.
        var minutes = preReminderMinutes.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (minutes.Length == 0) return "";
        // With several offsets only their count is shown.
        if (minutes.Length > 1)
            return $"🔔 {string.Format(LiveLanguageResources.Get("PreReminderCount"), minutes.Length)}";

        // A non-numeric single entry is shown as written after the bell.
        if (!int.TryParse(minutes[0], out var total)) return $"🔔 {minutes[0]}";
        // Whole days are tested before hours: 2880 gives 2 days, 120 gives 2 hours, and 90 or 0
        // falls through to minutes.
        if (total != 0 && total % 1440 == 0)
        {
            var days = total / 1440;
            return days == 1
                ? $"🔔 {LiveLanguageResources.Get("PreReminderOneDay")}"
                : $"🔔 {string.Format(LiveLanguageResources.Get("PreReminderDays"), days)}";
        }
        if (total != 0 && total % 60 == 0)
        {
            var hours = total / 60;
            return hours == 1
                ? $"🔔 {LiveLanguageResources.Get("PreReminderOneHour")}"
                : $"🔔 {string.Format(LiveLanguageResources.Get("PreReminderHours"), hours)}";
        }
        return total == 1
            ? $"🔔 {LiveLanguageResources.Get("PreReminderOneMinute")}"
            : $"🔔 {string.Format(LiveLanguageResources.Get("PreReminderMinutes"), total)}";
    }

}
