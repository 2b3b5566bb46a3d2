/*
 * Stores the chosen display language as a JSON string in a settings file under local application
 * data, and exposes the active culture through static properties that reminder items read when
 * they format dates. ReminderItem holds a reminder's stored fields along with computed display
 * text. Its NotifyLanguageChanged raises change events for the two language-dependent properties,
 * so bindings re-read them after SetActiveLanguage switches cultures. ReminderShareLink packs
 * reminder fields into a fixed-order JSON array, GZip-compresses it and appends it to a link as
 * URL-safe Base64. WeekGroup pairs a header string with a list of reminders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.System;

namespace SimpleReminder;

public partial class App
{
    private static readonly string LanguageSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "language_settings.json");

    /// <summary>
    /// Captured once during static initialization, so choosing "system" later restores the UI
    /// culture the process started with, even if other code changes CurrentUICulture in the
    /// meantime.
    /// </summary>
    private static readonly CultureInfo WindowsUICulture = CultureInfo.CurrentUICulture;

    public static CultureInfo WindowsCulture { get; } = CultureInfo.CurrentCulture;

    public static CultureInfo DateCulture { get; private set; } = WindowsCulture;

    public static string CurrentLanguage { get; private set; } = WindowsUICulture.Name;

    /// <summary>
    /// Falls back to "system" when the file is missing, is not valid JSON, or holds null or
    /// whitespace, because any read or parse exception is swallowed. For example, file content
    /// "\"de-DE\"" returns de-DE, while "null" returns "system".
    /// </summary>
    public static string GetLanguagePreference()
    {
        try
        {
            if (File.Exists(LanguageSettingsFile))
            {
                var saved = JsonSerializer.Deserialize<string>(File.ReadAllText(LanguageSettingsFile));

                if (!string.IsNullOrWhiteSpace(saved))
                {
                    return saved;
                }
            }
        }
        catch (Exception)
        {
        }

        return "system";
    }

    /// <summary>
    /// The directory is created first because WriteAllText fails when the folder does not exist.
    /// Unlike reading, any I/O exception here reaches the caller.
    /// </summary>
    public static void SaveLanguagePreference(string language)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LanguageSettingsFile)!);
        File.WriteAllText(LanguageSettingsFile, JsonSerializer.Serialize(language));
    }

    /// <summary>
    /// Only the exact string "system" resets to the startup cultures. Any other value goes through
    /// GetCultureInfo, which throws for an unknown name and leaves both properties unchanged. This
    /// method raises no change events itself, so NotifyLanguageChanged must be called on each item
    /// afterwards.
    /// </summary>
    public static void SetActiveLanguage(string language)
    {
        if (language == "system")
        {
            CurrentLanguage = WindowsUICulture.Name;
            DateCulture = WindowsCulture;
            return;
        }

        var culture = CultureInfo.GetCultureInfo(language);
        CurrentLanguage = culture.Name;
        DateCulture = culture;
    }
}

public class ReminderItem : System.ComponentModel.INotifyPropertyChanged
{
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Only DateText and DisplayTitle are announced. No other setter in this class raises
    /// PropertyChanged, so changing stored fields does not update bound views on its own.
    /// </summary>
    public void NotifyLanguageChanged()
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DateText)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DisplayTitle)));
    }

    public long Id { get; set; }
    public string SyncId { get; set; } = "";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    /// <summary>
    /// Computed on every read and never announced, so it reflects Description only when a binding
    /// is evaluated.
    /// </summary>
    public Microsoft.UI.Xaml.Visibility DescriptionVisibility =>
        !string.IsNullOrWhiteSpace(this.Description)
            ? Microsoft.UI.Xaml.Visibility.Visible
            : Microsoft.UI.Xaml.Visibility.Collapsed;
    public long StartDate { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }
    public string RepeatType { get; set; } = "NONE";
    public int RepeatInterval { get; set; } = 1;
    public string RepeatWeekdays { get; set; } = "";
    public bool RepeatLastDayOfMonth { get; set; }
    public int? RepeatDayOfMonth { get; set; }
    public string RepeatMonthlyWeeks { get; set; } = "";
    public string RepeatMonthlyWeekdays { get; set; } = "";
    public int? RepeatMonthlyWeekOfMonth { get; set; }
    public int? RepeatMonthlyDayOfWeek { get; set; }
    public bool RepeatMonthlyEverySecond { get; set; }
    public int RepeatHourlyStartHour { get; set; } = 8;
    public int RepeatHourlyEndHour { get; set; } = 20;
    public long? RepeatHourlyStartDate { get; set; }
    public bool RepeatHourlyLimitedWindow { get; set; }
    public int RepeatHourlyStartMinute { get; set; }
    public int RepeatHourlyEndMinute { get; set; }
    public bool ReminderAllDay { get; set; }
    public bool Enabled { get; set; } = true;
    public string PreReminderMinutes { get; set; } = "";
    public string ReminderType { get; set; } = "NORMAL";
    public string AnniversaryEmoji { get; set; } = "";
    public string? AnniversaryTypeSyncId { get; set; }
    public int? AnniversaryYear { get; set; }
    public bool AnniversaryAllDay { get; set; }
    public long UpdatedAt { get; set; }
    public bool Deleted { get; set; }
    public long LastTriggeredAt { get; set; }
    public long SnoozedUntil { get; set; }
    public string RepeatText { get; set; } = "";
    public string PreReminderText { get; set; } = "";
    public DateTime Date { get; set; }

    public string DisplayTitle
    {
        get
        {
            // Reminders that are not anniversaries show their plain title, with no emoji and no
            // year count.
            if (ReminderType != "ANNIVERSARY") return Title;
            string emoji = string.IsNullOrWhiteSpace(AnniversaryEmoji) ? "" : AnniversaryEmoji + " ";
            string suffix = "";
            // The suffix needs a positive year that is not after Date's year. For example,
            // AnniversaryYear 2000 and a Date in 2025 give "Title (25)". A null, zero or later
            // year shows no count.
            if (AnniversaryYear.HasValue && AnniversaryYear.Value > 0 && Date.Year >= AnniversaryYear.Value)
            {
                int years = Date.Year - AnniversaryYear.Value;
                suffix = " (" + years.ToString(System.Globalization.CultureInfo.CurrentCulture) + ")";
            }
            return emoji + Title + suffix;
        }
    }
    public string DateText
    {
        get
        {
            CultureInfo c = App.DateCulture;
            CultureInfo wc = App.WindowsCulture;
            // The time always uses the startup Windows culture, while the date part below uses
            // DateCulture, so switching language changes only weekday and date formatting.
            string timeStr = Date.ToString(wc.DateTimeFormat.ShortTimePattern, wc);
            DateTime today = DateTime.Today;
            // Compares calendar days against the local date. Today and tomorrow get a localized
            // resource label, and every other day gets an empty key, which leads to the full date
            // form.
            string dayKey = Date.Date == today ? "ReminderToday" : (Date.Date == today.AddDays(1) ? "ReminderTomorrow" : "");
            if (!string.IsNullOrEmpty(dayKey)) return LiveLanguageResources.Get(dayKey) + " · " + timeStr;
            // Produces the weekday name, a comma, the short date, a middle dot and the time, all
            // in DateCulture except the time.
            return Date.ToString("dddd, ", c) + Date.ToString(c.DateTimeFormat.ShortDatePattern, c) + " · " + timeStr;
        }
    }

    /// <summary>
    /// Visibility for the pre-reminder info item. Collapsed when there is no
    /// pre-reminder text.
    /// </summary>
    public Microsoft.UI.Xaml.Visibility PreReminderVisibility =>
        !string.IsNullOrWhiteSpace(this.PreReminderText)
            ? Microsoft.UI.Xaml.Visibility.Visible
            : Microsoft.UI.Xaml.Visibility.Collapsed;
}

/// <summary>Share link payload: array of fields, GZip-compressed, Base64 (URL-safe).</summary>
public static class ReminderShareLink
{
    /// <summary>
    /// The leading 5 and every position in the array form a fixed layout, so reordering, inserting
    /// or removing entries changes what each index means to a reader of the link. Null integers
    /// become JSON null. The anniversary type details come from the caller rather than the item.
    /// </summary>
    public static string Create(ReminderItem r, string? anniversaryTypeName = null, string? anniversaryTypeEmoji = null, bool anniversaryTypeIsDefault = false)
    {
        if (r == null) throw new ArgumentNullException(nameof(r));

        var payload = new object?[]
        {
            5,
            r.Title,
            r.Description,
            r.StartDate,
            r.Hour,
            r.Minute,
            r.RepeatType,
            r.RepeatInterval,
            r.RepeatWeekdays,
            r.RepeatLastDayOfMonth,
            r.RepeatDayOfMonth,
            r.PreReminderMinutes,
            r.ReminderType,
            r.AnniversaryYear,
            r.AnniversaryAllDay,
            anniversaryTypeName,
            anniversaryTypeEmoji,
            anniversaryTypeIsDefault,
            r.RepeatMonthlyWeeks,
            r.RepeatMonthlyWeekdays,
            r.RepeatMonthlyEverySecond,
            r.RepeatHourlyStartDate,
            r.RepeatHourlyLimitedWindow,
            r.RepeatHourlyStartHour,
            r.RepeatHourlyStartMinute,
            r.RepeatHourlyEndHour,
            r.RepeatHourlyEndMinute,
            r.ReminderAllDay
        };

        string json = JsonSerializer.Serialize(payload);
        byte[] jsonBytes = Encoding.UTF8.GetBytes(json);

        using var ms = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable, and the inner using block must end before
        // ToArray so that disposing the GZip stream flushes the final compressed data.
        using (var gz = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionLevel.Optimal, leaveOpen: true))
            gz.Write(jsonBytes, 0, jsonBytes.Length);

        // Converts standard Base64 to the URL-safe form: padding is removed, '+' becomes '-' and
        // '/' becomes '_', so the value needs no percent-encoding in a query string.
        string b64 = Convert.ToBase64String(ms.ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        return "https://links.example/share?data=" + b64;
    }
}

/// <summary>
/// Plain container pairing a header with the reminders shown under it.
/// </summary>
public class WeekGroup
{
    public string HeaderText { get; set; } = "";
    public System.Collections.Generic.List<ReminderItem> Reminders { get; set; } = new();
}
