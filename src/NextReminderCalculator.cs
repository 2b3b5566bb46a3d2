/*
 * Works out the next time a repeating reminder should fire, as Unix milliseconds. CalculateNext
 * starts at the reminder's start date and applies one step of the hourly, daily, weekly, monthly
 * or yearly rule at a time until the result passes the current local time. Weekday and week lists
 * arrive as comma-separated text and are read through Parse. The nth-weekday monthly rule builds
 * its candidate dates with AdvancedDates.
 */
namespace SimpleReminder;

internal static class NextReminderCalculator
{
    /// <summary>
    /// Turns comma-separated text into a set of integers. Null gives an empty set, entries that are
    /// not integers are dropped and repeats collapse, so "2, 4,x,2" gives {2, 4}.
    /// </summary>
    private static HashSet<int> Parse(string csv)
    {
        return (csv ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(x => int.TryParse(x, out var v) ? v : int.MinValue)
            .Where(x => x != int.MinValue)
            .ToHashSet();
    }

    /// <summary>
    /// Each pass advances from the previous occurrence rather than from now, so the result stays on
    /// the schedule set by the start date. The 100,000-step cap bounds the work for very old start
    /// dates or short intervals.
    /// </summary>
    public static long CalculateNext(ReminderItem reminder)
    {
        if (reminder.RepeatType == "NONE") throw new InvalidOperationException("No repetition");
        if (reminder.RepeatInterval < 1) throw new InvalidOperationException("Invalid repeat interval");

        // Converting to local time makes hours and calendar days count in the user's time zone;
        // the anchor also supplies the default day of month.
        var anchor = DateTimeOffset.FromUnixTimeMilliseconds(reminder.StartDate).LocalDateTime;
        var now = DateTime.Now;
        var current = anchor;

        for (var guard = 0; guard < 100_000; guard++)
        {
            var previous = current;
            switch (reminder.RepeatType)
            {
                case "HOURLY":
                    current = current.AddHours(reminder.RepeatInterval);
                    if (reminder.RepeatHourlyLimitedWindow)
                    {
                        // Window bounds and the candidate are minutes since midnight. When start
                        // is after end the window wraps past midnight, so with 22:00–06:00 a time
                        // of 23:00 (1380) is inside because it is at or after 1320.
                        var start = reminder.RepeatHourlyStartHour * 60 + reminder.RepeatHourlyStartMinute;
                        var end = reminder.RepeatHourlyEndHour * 60 + reminder.RepeatHourlyEndMinute;
                        var cur = current.Hour * 60 + current.Minute;
                        var inWindow = start <= end ? cur >= start && cur <= end : cur >= start || cur <= end;
                        if (!inWindow)
                        {
                            // Outside the window the step moves to the window start on the same
                            // date, then a day at a time until it is after the previous
                            // occurrence. With 09:00–17:00 and a 3-hour interval, 15:00 steps to
                            // 18:00, then to 09:00 that day, which is not later, so 09:00 the next
                            // day.
                            var day = current.Date;
                            current = day.AddMinutes(start);
                            while (current <= previous) current = current.AddDays(1);
                        }
                    }
                    break;
                case "DAILY":
                    current = current.AddDays(reminder.RepeatInterval);
                    break;
                case "WEEKLY":
                    {
                        var days = Parse(reminder.RepeatWeekdays);
                        // Stored weekdays use 1 for Sunday through 7 for Saturday; with none
                        // given, the current weekday is used, which makes this a plain weekly
                        // repeat.
                        if (days.Count == 0) days.Add((int)current.DayOfWeek + 1);
                        // Converts to Monday-first numbering (Monday 1, Sunday 7) so the week runs
                        // in sorted order.
                        var mondayBased = days.Select(d => d == 1 ? 7 : d - 1).Where(d => d >= 1 && d <= 7).Distinct().OrderBy(d => d).ToList();
                        if (mondayBased.Count == 0) throw new InvalidOperationException("Invalid weekdays");
                        var today = current.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)current.DayOfWeek;
                        var next = mondayBased.Where(d => d > today).Select(d => (int?)d).FirstOrDefault();
                        // A later chosen day this week is taken directly; otherwise the step wraps
                        // to the earliest chosen day and skips interval-1 extra weeks. With Monday
                        // and Thursday, interval 2, from a Thursday: 7-4+1+7 = 11 days, the Monday
                        // after next.
                        current = next.HasValue ? current.AddDays(next.Value - today) : current.AddDays(7 - today + mondayBased[0] + 7 * (reminder.RepeatInterval - 1));
                        break;
                    }
                case "MONTHLY":
                    if (!string.IsNullOrWhiteSpace(reminder.RepeatMonthlyWeeks) && !string.IsNullOrWhiteSpace(reminder.RepeatMonthlyWeekdays))
                    {
                        // Prefers a later matching date in the same month. The default value
                        // signals that none was found, and then the first match interval months
                        // ahead is used.
                        var candidate = AdvancedDates(current.Year, current.Month, reminder).FirstOrDefault(d => d > current);
                        if (candidate != default) current = candidate;
                        else
                        {
                            var monthStart = new DateTime(current.Year, current.Month, 1).AddMonths(reminder.RepeatInterval);
                            var dates = AdvancedDates(monthStart.Year, monthStart.Month, reminder);
                            if (dates.Count == 0) throw new InvalidOperationException("No matching monthly day");
                            current = dates[0];
                        }
                    }
                    else
                    {
                        // The target day comes from the reminder or the start date on every step
                        // and is clamped to the month length, so a 31st schedule gives 30 April
                        // and then 31 May again instead of drifting; time of day is kept.
                        var targetDay = reminder.RepeatDayOfMonth ?? anchor.Day;
                        var monthStart = new DateTime(current.Year, current.Month, 1).AddMonths(reminder.RepeatInterval);
                        var day = reminder.RepeatLastDayOfMonth ? DateTime.DaysInMonth(monthStart.Year, monthStart.Month) : Math.Min(targetDay, DateTime.DaysInMonth(monthStart.Year, monthStart.Month));
                        current = new DateTime(monthStart.Year, monthStart.Month, day, current.Hour, current.Minute, current.Second, current.Millisecond);
                    }
                    break;
                case "YEARLY":
                    current = current.AddYears(reminder.RepeatInterval);
                    break;
                default:
                    throw new InvalidOperationException("Unsupported repetition: " + reminder.RepeatType);
            }
            // A rule that failed to move forward would spin until the cap, so it is rejected at
            // once.
            if (current <= previous) throw new InvalidOperationException("Next date did not advance");
            if (current > now)
            {
                // Seconds and milliseconds are dropped so the result falls on a whole minute.
                current = new DateTime(current.Year, current.Month, current.Day, current.Hour, current.Minute, 0);
                return new DateTimeOffset(current).ToUnixTimeMilliseconds();
            }
        }
        throw new InvalidOperationException("Could not calculate next reminder");
    }

    /// <summary>
    /// Lists in order, without duplicates, each date in the month matching the nth-weekday rule, at
    /// the reminder's hour and minute. Weeks are 1-based occurrence numbers, -1 means the last one,
    /// and the every-second flag adds the 2nd and 4th.
    /// </summary>
    private static List<DateTime> AdvancedDates(int year, int month, ReminderItem reminder)
    {
        var weeks = Parse(reminder.RepeatMonthlyWeeks);
        var weekdays = Parse(reminder.RepeatMonthlyWeekdays);
        if (weeks.Count == 0 || weekdays.Count == 0) return new List<DateTime>();
        var positiveWeeks = weeks.Where(w => w != -1).ToHashSet();
        if (reminder.RepeatMonthlyEverySecond) { positiveWeeks.Add(2); positiveWeeks.Add(4); }
        var dates = new SortedSet<DateTime>();
        var daysInMonth = DateTime.DaysInMonth(year, month);

        foreach (var wd in weekdays)
        {
            if (wd < 1 || wd > 7) continue;
            var first = new DateTime(year, month, 1).DayOfWeek;
            var firstWeekday = (int)first + 1;
            // Offset is the number of days from the 1st to the first such weekday. A month
            // starting Wednesday (4) with Monday (2) gives (2-4+7)%7 = 5, so Mondays fall on 6,
            // 13, 20, 27; a 5th occurrence past the month end is skipped.
            var offset = (wd - firstWeekday + 7) % 7;
            foreach (var week in positiveWeeks)
            {
                if (week < 1) continue;
                var day = 1 + offset + (week - 1) * 7;
                if (day <= daysInMonth) dates.Add(new DateTime(year, month, day, reminder.Hour, reminder.Minute, 0));
            }
            if (weeks.Contains(-1))
            {
                // The last occurrence is found by walking back from the month's final day until
                // the weekday matches.
                var d = new DateTime(year, month, daysInMonth, reminder.Hour, reminder.Minute, 0);
                while ((((int)d.DayOfWeek) + 1) != wd) d = d.AddDays(-1);
                dates.Add(d);
            }
        }
        return dates.ToList();
    }
}
