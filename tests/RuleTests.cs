using System.Globalization;
using System.IO.Compression;
using System.Text.Json;

namespace SimpleReminder.Tests;

/// <summary>The rules the jobs rest on: next dates, list filters, week grouping, display texts, share link, language.</summary>
public class RuleTests
{
    private static long Ms(DateTime local) => new DateTimeOffset(local).ToUnixTimeMilliseconds();

    private static DateTime Next(ReminderItem reminder)
        => DateTimeOffset.FromUnixTimeMilliseconds(NextReminderCalculator.CalculateNext(reminder)).LocalDateTime;

    private static ReminderItem Repeating(string type, DateTime start, int interval = 1) => new()
    {
        RepeatType = type,
        RepeatInterval = interval,
        StartDate = Ms(start),
        Hour = start.Hour,
        Minute = start.Minute
    };

    [Fact]
    public void NextDateFollowsEachRepeatType()
    {
        var start = new DateTime(2041, 3, 4, 10, 15, 0);
        Assert.Equal(start.AddHours(3), Next(Repeating("HOURLY", start, 3)));
        Assert.Equal(start.AddDays(2), Next(Repeating("DAILY", start, 2)));
        Assert.Equal(start.AddYears(1), Next(Repeating("YEARLY", start)));

        var weekly = Repeating("WEEKLY", new DateTime(2041, 1, 7, 8, 0, 0), 2);
        weekly.RepeatWeekdays = "2,6";
        // Weekday numbers start at 1 for Sunday, so "2,6" means Monday and Friday. From a Monday
        // start, the next date is the Friday 4 days later.
        Assert.Equal(new DateTime(2041, 1, 11, 8, 0, 0), Next(weekly));
        weekly.StartDate = Ms(new DateTime(2041, 1, 11, 8, 0, 0));
        // From the Friday, interval 2 skips one week, so the next date is the Monday 10 days
        // later.
        Assert.Equal(new DateTime(2041, 1, 21, 8, 0, 0), Next(weekly));
    }

    [Fact]
    public void MonthlyNextDateKeepsTheDayOrTheLastDay()
    {
        var dayOfMonth = Repeating("MONTHLY", new DateTime(2041, 1, 31, 9, 0, 0));
        dayOfMonth.RepeatDayOfMonth = 31;
        // Day 31 is clamped to the last day of a shorter month, so February gives day 28.
        Assert.Equal(new DateTime(2041, 2, 28, 9, 0, 0), Next(dayOfMonth));

        // The start is relative to the current year, so the check compares against whichever month
        // results rather than a fixed date.
        var startedOnThe31st = Next(Repeating("MONTHLY", new DateTime(DateTime.Now.Year - 2, 1, 31, 9, 0, 0), 13));
        Assert.Equal(DateTime.DaysInMonth(startedOnThe31st.Year, startedOnThe31st.Month), startedOnThe31st.Day);

        var lastDay = Repeating("MONTHLY", new DateTime(2041, 4, 30, 9, 0, 0));
        lastDay.RepeatLastDayOfMonth = true;
        Assert.Equal(new DateTime(2041, 5, 31, 9, 0, 0), Next(lastDay));
    }

    [Fact]
    public void MonthlyWeekPatternsPickTheMatchingWeekday()
    {
        var secondTuesday = Repeating("MONTHLY", new DateTime(2041, 1, 1, 9, 0, 0));
        secondTuesday.RepeatMonthlyWeeks = "2";
        secondTuesday.RepeatMonthlyWeekdays = "3";
        // Weekday 3 is Tuesday. The month starts on a Tuesday, so the second one is 7 days in.
        Assert.Equal(new DateTime(2041, 1, 8, 9, 0, 0), Next(secondTuesday));

        var lastFriday = Repeating("MONTHLY", new DateTime(2041, 1, 1, 9, 0, 0));
        // Week "-1" means the last occurrence of that weekday in the month.
        lastFriday.RepeatMonthlyWeeks = "-1";
        lastFriday.RepeatMonthlyWeekdays = "6";
        Assert.Equal(new DateTime(2041, 1, 25, 9, 0, 0), Next(lastFriday));
        lastFriday.StartDate = Ms(new DateTime(2041, 1, 25, 9, 0, 0));
        Assert.Equal(new DateTime(2041, 2, 22, 9, 0, 0), Next(lastFriday));
    }

    [Fact]
    public void HourlyWindowJumpsToTheNextWindowStart()
    {
        var hourly = Repeating("HOURLY", new DateTime(2041, 3, 4, 19, 30, 0));
        hourly.RepeatHourlyLimitedWindow = true;
        hourly.RepeatHourlyStartHour = 8;
        hourly.RepeatHourlyEndHour = 20;
        // At 19:30 plus one hour gives 20:30, which is past the end hour 20, so the date moves to
        // 8:00 the next day.
        Assert.Equal(new DateTime(2041, 3, 5, 8, 0, 0), Next(hourly));
        hourly.StartDate = Ms(new DateTime(2041, 3, 4, 18, 30, 0));
        // 19:30 is still inside the window, so the plain one-hour step applies.
        Assert.Equal(new DateTime(2041, 3, 4, 19, 30, 0), Next(hourly));
    }

    [Fact]
    public void NextDateRefusesWhatCannotRepeat()
    {
        var start = new DateTime(2041, 3, 4, 10, 0, 0);
        Assert.Throws<InvalidOperationException>(() => NextReminderCalculator.CalculateNext(Repeating("NONE", start)));
        Assert.Throws<InvalidOperationException>(() => NextReminderCalculator.CalculateNext(Repeating("DAILY", start, 0)));
        Assert.Throws<InvalidOperationException>(() => NextReminderCalculator.CalculateNext(Repeating("SECONDLY", start)));
    }

    [Fact]
    public void ActiveAndArchiveSplitByDateStateAndAllDayTrigger()
    {
        var now = DateTime.Now;
        var future = new ReminderItem { SyncId = "future", StartDate = Ms(now.AddDays(2)) };
        var sooner = new ReminderItem { SyncId = "sooner", StartDate = Ms(now.AddDays(1)) };
        var past = new ReminderItem { SyncId = "past", StartDate = Ms(now.AddDays(-2)) };
        var older = new ReminderItem { SyncId = "older", StartDate = Ms(now.AddDays(-3)) };
        var disabled = new ReminderItem { SyncId = "disabled", StartDate = Ms(now.AddDays(-1)), Enabled = false };
        var deleted = new ReminderItem { SyncId = "deleted", StartDate = Ms(now.AddDays(1)), Deleted = true };
        var allDayToday = new ReminderItem
        {
            SyncId = "allday", StartDate = Ms(now.AddHours(-1)), ReminderAllDay = true, LastTriggeredAt = Ms(now)
        };
        var all = new[] { future, past, disabled, deleted, allDayToday, sooner, older };

        // Active holds upcoming reminders soonest first, then disabled ones. An all-day reminder
        // triggered today stays active even though it started an hour ago.
        Assert.Equal(new[] { "allday", "sooner", "future", "disabled" },
            ReminderDataService.FilterActiveReminders(all).Select(r => r.SyncId));
        // Archive holds past enabled reminders, newest first. Deleted ones appear in neither list.
        Assert.Equal(new[] { "past", "older" },
            ReminderDataService.FilterArchivedReminders(all).Select(r => r.SyncId));
    }

    [Fact]
    public void WeeksStartOnTheLanguagesFirstDay()
    {
        var service = new ReminderDataService(new FirebaseSyncService(new FirebaseAuthService()));
        var sunday = new ReminderItem { SyncId = "sun", Date = new DateTime(2041, 1, 6, 9, 0, 0) };
        var monday = new ReminderItem { SyncId = "mon", Date = new DateTime(2041, 1, 7, 9, 0, 0) };
        try
        {
            App.SetActiveLanguage("en-US");
            var week = Assert.Single(service.GroupRemindersByWeek([monday, sunday]));
            // en-US weeks start on Sunday; in de-DE below they start on Monday, so the same two
            // dates fall into two weeks.
            Assert.Equal("1/6/2041 – 1/12/2041", week.HeaderText);
            Assert.Equal(new[] { "sun", "mon" }, week.Reminders.Select(r => r.SyncId));

            App.SetActiveLanguage("de-DE");
            var weeks = service.GroupRemindersByWeek([sunday, monday], descending: true);
            Assert.Equal(new[] { "07.01.2041 – 13.01.2041", "31.12.2040 – 06.01.2041" }, weeks.Select(w => w.HeaderText));
        }
        finally
        {
            // The active language is shared state, so it is reset even when an assertion fails.
            App.SetActiveLanguage("system");
        }
    }

    [Fact]
    public void DisplayTextsFollowRepeatAndPreReminderBranches()
    {
        var service = new ReminderDataService(new FirebaseSyncService(new FirebaseAuthService()));
        App.SetActiveLanguage("en-US");
        try
        {
            var reminders = new[] { "1", "15", "60", "120", "1440", "2880", "5,10", "abc", "" }
                .Select(minutes => new ReminderItem { PreReminderMinutes = minutes })
                .ToList();
            reminders.Add(new ReminderItem { RepeatType = "WEEKLY", RepeatInterval = 2, RepeatWeekdays = "2,3,4" });
            reminders.Add(new ReminderItem { RepeatType = "WEEKLY", RepeatWeekdays = "2,6" });
            reminders.Add(new ReminderItem { RepeatType = "MONTHLY", RepeatMonthlyWeeks = "2", RepeatMonthlyWeekdays = "3" });

            service.RefreshLocalizedDisplayTexts(reminders);

            // The expected texts are resource key names, so each one shows which branch was taken.
            // Unparsable minutes pass through unchanged, and an empty value gives no bell.
            Assert.Equal(
                new[] { "PreReminderOneMinute", "PreReminderMinutes", "PreReminderOneHour", "PreReminderHours",
                        "PreReminderOneDay", "PreReminderDays", "PreReminderCount", "abc" }.Select(text => "🔔 " + text).Append(""),
                reminders.Take(9).Select(r => r.PreReminderText));
            // Consecutive weekdays collapse into a range, while non-consecutive ones are listed.
            Assert.Equal(
                new[] { "RepeatEveryNWeeks Mon–Wed", "RepeatWeekly Mon, Fri", "RepeatMonthly RepeatAdvancedSuffix" },
                reminders.Skip(9).Select(r => r.RepeatText));
        }
        finally
        {
            App.SetActiveLanguage("system");
        }
    }

    [Fact]
    public void ShareLinkCarriesTheReminderFields()
    {
        var reminder = new ReminderItem
        {
            Title = "Anna", Description = "Cake", StartDate = 2_000_000_000_000, Hour = 9, Minute = 5,
            RepeatType = "YEARLY", ReminderType = "ANNIVERSARY", AnniversaryYear = 1990, AnniversaryAllDay = true,
            PreReminderMinutes = "1440"
        };

        string link = ReminderShareLink.Create(reminder, "Birthday", "🎂", true);

        Assert.StartsWith("https://links.example/share?data=", link);
        // The link data is URL-safe base64 with padding stripped. A length of 10 needs 2 '='
        // restored.
        string data = link[(link.IndexOf('=') + 1)..].Replace('-', '+').Replace('_', '/');
        byte[] packed = Convert.FromBase64String(data.PadRight(data.Length + (4 - data.Length % 4) % 4, '='));
        using var gzip = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress);
        // The payload is a gzip-compressed JSON array whose positions are fixed: field 0 must be
        // 5, fields 1–6 and 11–14 come from the reminder, and fields 15–17 are the extra
        // arguments.
        JsonElement[] fields = JsonSerializer.Deserialize<JsonElement[]>(gzip)!;
        Assert.Equal(28, fields.Length);
        Assert.Equal(5, fields[0].GetInt32());
        Assert.Equal(("Anna", "Cake", 2_000_000_000_000L, 9, 5, "YEARLY"),
            (fields[1].GetString(), fields[2].GetString(), fields[3].GetInt64(), fields[4].GetInt32(), fields[5].GetInt32(), fields[6].GetString()));
        Assert.Equal(("1440", "ANNIVERSARY", 1990, true), (fields[11].GetString(), fields[12].GetString(), fields[13].GetInt32(), fields[14].GetBoolean()));
        Assert.Equal(("Birthday", "🎂", true), (fields[15].GetString(), fields[16].GetString(), fields[17].GetBoolean()));
        Assert.Throws<ArgumentNullException>(() => ReminderShareLink.Create(null!));
    }

    [Fact]
    public void LanguagePreferenceIsSavedAndSetsTheCultures()
    {
        try
        {
            // This assumes the stored preference starts as "system", and the finally block
            // restores it for the next run.
            Assert.Equal("system", App.GetLanguagePreference());
            App.SaveLanguagePreference("fr-FR");
            Assert.Equal("fr-FR", App.GetLanguagePreference());

            App.SetActiveLanguage("fr-FR");
            Assert.Equal(("fr-FR", "fr-FR"), (App.CurrentLanguage, App.DateCulture.Name));
            App.SetActiveLanguage("system");
            // "system" takes the UI culture for the language and WindowsCulture for dates.
            Assert.Equal((CultureInfo.CurrentUICulture.Name, App.WindowsCulture), (App.CurrentLanguage, App.DateCulture));
        }
        finally
        {
            App.SaveLanguagePreference("system");
        }
    }
}
