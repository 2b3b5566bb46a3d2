/*
 * Edits one reminder through a form. The constructor localizes every label and builds the weekday
 * and pre-reminder check boxes. LoadExistingReminder copies a stored ReminderItem into the
 * controls, and CreateSimpleReminder reads them back into a new ReminderItem. Settings the form
 * has no control for, such as the monthly-week and hourly-window fields, are copied from the last
 * loaded reminder, so an edit keeps them. The anniversary type list holds three built-in entries
 * plus any added by MergeCloudAnniversaryTypes, and it ends with a "new type" item. Selection and
 * check-box handlers call UpdateVisibility, so only the panels for the chosen type and repeat mode
 * show.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace SimpleReminder;

public sealed partial class ReminderEditorDialog : UserControl
{
    /// <summary>
    /// The order matches RepeatBox's items, because the constructor adds one item per entry.
    /// SelectedRepeatType and LoadExistingReminder map between the two by index.
    /// </summary>
    private static readonly string[] RepeatTypes = ["NONE", "HOURLY", "DAILY", "WEEKLY", "MONTHLY", "YEARLY"];
    /// <summary>
    /// Offsets in minutes, one check box each: 1440 is one day, 2880 is two days and 10080 is one
    /// week. A stored offset not in this list gets no box, but CreateSimpleReminder still keeps it.
    /// </summary>
    private static readonly int[] PreReminderChoices = [5, 10, 15, 30, 60, 120, 1440, 2880, 10080];

    /// <summary>
    /// The built-ins have ids starting with "default-", which IsCustomAnniversary uses to tell them
    /// from user types. InCloud is false for them, so a merge never removes them and their delete
    /// button stays hidden.
    /// </summary>
    private readonly List<AnniversaryType> _anniversaryTypes =
    [
        new("default-birthday", LiveLanguageResources.Get("AnniversaryTypeBirthday"), "\U0001F382", 0, false),
        new("default-wedding", LiveLanguageResources.Get("AnniversaryTypeWedding"), "\U0001F48D", 1, false),
        new("default-memorial", LiveLanguageResources.Get("AnniversaryTypeMemorial"), "\U0001F56F\uFE0F", 2, false)
    ];
    /// <summary>
    /// Id of the trailing "new type" item, made once per dialog. A selected id equal to this means
    /// the user is defining a new type in the name and emoji boxes.
    /// </summary>
    private readonly string _newAnniversaryTypeId = Guid.NewGuid().ToString();
    /// <summary>
    /// Keyed 1 to 7, DayOfWeek plus one (Sunday is 1). These are the numbers read from and written
    /// to RepeatWeekdays.
    /// </summary>
    private readonly Dictionary<int, CheckBox> _weekdayBoxes = new();
    private readonly Dictionary<int, CheckBox> _preReminderBoxes = new();
    /// <summary>
    /// Starts as an empty item so that CreateSimpleReminder also works for a new reminder. It
    /// supplies the fields the form does not show.
    /// </summary>
    private ReminderItem _loaded = new();
    /// <summary>
    /// Type id of a loaded reminder that was not in the list when the list was filled. It is kept
    /// so a later MergeCloudAnniversaryTypes can still select it.
    /// </summary>
    private string? _pendingAnniversaryTypeId;

    public ReminderEditorDialog()
    {
        InitializeComponent();

        TitleBox.Header = LiveLanguageResources.Get("EditorTitleLabel");
        DescriptionBox.Header = LiveLanguageResources.Get("EditorDescriptionLabel");
        TypeBox.Header = LiveLanguageResources.Get("EditorTypeLabel");
        TypeBox.Items.Add(LiveLanguageResources.Get("EditorTypeNormal"));
        TypeBox.Items.Add(LiveLanguageResources.Get("EditorTypeAnniversary"));
        AnniversaryTypeBox.Header = LiveLanguageResources.Get("EditorAnniversaryTypeLabel");
        ToolTipService.SetToolTip(DeleteAnniversaryTypeButton, LiveLanguageResources.Get("EditorAnniversaryDeleteType"));
        NewAnniversaryTypeNameBox.Header = LiveLanguageResources.Get("EditorAnniversaryNewTypeName");
        NewAnniversaryTypeEmojiBox.Header = LiveLanguageResources.Get("EditorAnniversaryNewTypeEmoji");
        AnniversaryYearBox.Header = LiveLanguageResources.Get("EditorAnniversaryYearLabel");
        AllDayCheckBox.Content = LiveLanguageResources.Get("EditorAllDay");
        DateBox.Header = LiveLanguageResources.Get("EditorDateLabel");
        TimeBox.Header = LiveLanguageResources.Get("EditorTimeLabel");
        RepeatBox.Header = LiveLanguageResources.Get("EditorRepeatLabel");
        foreach (var repeatType in RepeatTypes)
        {
            // Builds the key from the name in title case, e.g. "WEEKLY" gives "RepeatWeekly".
            RepeatBox.Items.Add(LiveLanguageResources.Get("Repeat" + repeatType[0] + repeatType[1..].ToLowerInvariant()));
        }

        IntervalBox.Header = LiveLanguageResources.Get("EditorIntervalLabel");
        WeekdaysLabel.Text = LiveLanguageResources.Get("EditorWeekdaysLabel");
        var format = App.DateCulture.DateTimeFormat;
        for (var offset = 0; offset < 7; offset++)
        {
            // Starts from the culture's first weekday. For example, with Monday (1) first, offset
            // 6 gives (1 + 6) % 7 = 0, Sunday. The boxes thus follow local order while their keys
            // stay fixed.
            var day = (DayOfWeek)(((int)format.FirstDayOfWeek + offset) % 7);
            // Trailing periods are trimmed from abbreviated day names.
            var box = new CheckBox { Content = format.GetAbbreviatedDayName(day).TrimEnd('.'), MinWidth = 0 };
            _weekdayBoxes[(int)day + 1] = box;
            WeekdayBoxes.Children.Add(box);
        }

        MonthlyModeBox.Header = LiveLanguageResources.Get("EditorMonthlyLabel");
        PreRemindersLabel.Text = LiveLanguageResources.Get("EditorPreRemindersLabel");
        foreach (var minutes in PreReminderChoices)
        {
            // Each label comes from the same formatter used for stored lists, given a single
            // value.
            var box = new CheckBox { Content = ReminderDataService.FormatPreReminders(minutes.ToString()) };
            _preReminderBoxes[minutes] = box;
            PreReminderBoxes.Children.Add(box);
        }

        // Defaults to the next hour with the minutes dropped: at 14:37 the time is 15:00. At 23:30
        // the date moves to the next day and the time becomes 00:00.
        var next = DateTime.Now.AddHours(1);
        DateBox.Date = next.Date;
        TimeBox.Time = TimeSpan.FromHours(next.Hour);
        TypeBox.SelectedIndex = 0;
        RepeatBox.SelectedIndex = 0;
        FillAnniversaryTypes(_anniversaryTypes[0].Id);
        // Must run after DateBox is set, because the first monthly item shows the day of DateBox's
        // date.
        UpdateMonthlyModes(0);
        UpdateVisibility();
    }

    public Func<string, Task<bool>>? DeleteCloudAnniversaryTypeAsync { get; set; }

    /// <summary>
    /// Index 1 is the anniversary item, the second one the constructor adds.
    /// </summary>
    private bool IsAnniversary => TypeBox.SelectedIndex == 1;

    public string? SelectedAnniversaryTypeId => IsAnniversary ? AnniversaryTypeIdInBox : null;

    /// <summary>
    /// An index equal to the type count is the trailing new-type item. An index of -1 (nothing
    /// selected) falls back to the pending id from a loaded reminder, which may be null.
    /// </summary>
    private string? AnniversaryTypeIdInBox => AnniversaryTypeBox.SelectedIndex == _anniversaryTypes.Count
        ? _newAnniversaryTypeId
        : AnniversaryTypeBox.SelectedIndex >= 0
            ? _anniversaryTypes[AnniversaryTypeBox.SelectedIndex].Id
            : _pendingAnniversaryTypeId;

    /// <summary>
    /// True for any non-null id without the "default-" prefix, including the new-type id and ids
    /// merged from cloud documents.
    /// </summary>
    public bool IsCustomAnniversary => SelectedAnniversaryTypeId is { } id && !id.StartsWith("default-", StringComparison.Ordinal);

    public (string Id, string Name, string Emoji, int SortOrder)? SelectedCustomAnniversary
    {
        get
        {
            if (!IsCustomAnniversary)
            {
                return null;
            }

            // For a new type, name and emoji come from the text boxes. Its sort order is one above
            // the highest existing one, e.g. built-ins 0 to 2 give 3.
            if (SelectedAnniversaryTypeId == _newAnniversaryTypeId)
            {
                return (_newAnniversaryTypeId, NewAnniversaryTypeNameBox.Text.Trim(), NewAnniversaryTypeEmojiBox.Text.Trim(),
                    _anniversaryTypes.Max(type => type.SortOrder) + 1);
            }

            // Null when the selected id, such as a pending one, is not in the list.
            var type = _anniversaryTypes.FirstOrDefault(t => t.Id == SelectedAnniversaryTypeId);
            return type is null ? null : (type.Id, type.Name, type.Emoji, type.SortOrder);
        }
    }

    /// <summary>
    /// No selection (-1) is treated as NONE.
    /// </summary>
    private string SelectedRepeatType => RepeatTypes[Math.Max(0, RepeatBox.SelectedIndex)];

    public IReadOnlyList<int> SelectedPreReminderMinutes => _preReminderBoxes
        .Where(pair => pair.Value.IsChecked == true)
        .Select(pair => pair.Key)
        .ToList();

    public void LoadExistingReminder(ReminderItem reminder)
    {
        _loaded = reminder;
        TitleBox.Text = reminder.Title;
        DescriptionBox.Text = reminder.Description;
        TypeBox.SelectedIndex = reminder.ReminderType == "ANNIVERSARY" ? 1 : 0;
        if (reminder.ReminderType == "ANNIVERSARY")
        {
            // The id is stored before filling. If it is not in the list yet, FillAnniversaryTypes
            // leaves the box unselected and keeps the id pending, instead of falling back to the
            // first entry.
            _pendingAnniversaryTypeId = reminder.AnniversaryTypeSyncId;
            FillAnniversaryTypes(_pendingAnniversaryTypeId);
            // A missing year is set as NaN, which leaves the number box empty.
            AnniversaryYearBox.Value = reminder.AnniversaryYear ?? double.NaN;
        }

        // Anniversaries and normal reminders keep separate all-day flags.
        AllDayCheckBox.IsChecked = reminder.ReminderType == "ANNIVERSARY" ? reminder.AnniversaryAllDay : reminder.ReminderAllDay;
        DateBox.Date = reminder.Date.Date;
        TimeBox.Time = new TimeSpan(reminder.Hour, reminder.Minute, 0);
        // An interval below 1 is shown as 1.
        IntervalBox.Value = Math.Max(1, reminder.RepeatInterval);
        // Entries that do not parse, or have no box (outside 1 to 7), are ignored. Boxes are only
        // checked here, never cleared, so this expects a newly built dialog.
        foreach (var day in reminder.RepeatWeekdays.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            if (int.TryParse(day, out var value) && _weekdayBoxes.TryGetValue(value, out var box))
            {
                box.IsChecked = true;
            }
        }

        // An unknown repeat type gives IndexOf -1, which is clamped to 0 (NONE).
        RepeatBox.SelectedIndex = Math.Max(0, Array.IndexOf(RepeatTypes, reminder.RepeatType));

        // Rebuilt after DateBox is set, so the first item names the loaded date's day. Index 1 is
        // the last-day-of-month mode.
        UpdateMonthlyModes(reminder.RepeatLastDayOfMonth ? 1 : 0);
        // Values without a box are not shown, but CreateSimpleReminder keeps them from _loaded.
        foreach (var minutes in reminder.PreReminderMinutes.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            if (int.TryParse(minutes, out var value) && _preReminderBoxes.TryGetValue(value, out var box))
            {
                box.IsChecked = true;
            }
        }
    }

    /// <summary>
    /// Replaces all cloud-sourced types with the given documents, in sortOrder order. Deleted
    /// documents are skipped, as are ids already in the list, such as the built-ins. A document
    /// flagged isDefault gets InCloud false, so it survives later merges and shows no delete
    /// button. The selection is read before the list changes and reapplied after, so a refresh
    /// keeps the user's choice if that id is still present.
    /// </summary>
    public void MergeCloudAnniversaryTypes(IReadOnlyList<FirebaseSyncService.FirestoreDocument> documents)
    {
        var selected = AnniversaryTypeIdInBox;
        _anniversaryTypes.RemoveAll(type => type.InCloud);
        foreach (var document in documents.OrderBy(d => ReminderDataService.ReadInt(d.Fields, "sortOrder")))
        {
            var fields = document.Fields;
            if (ReminderDataService.ReadBool(fields, "deleted") || _anniversaryTypes.Any(type => type.Id == document.SyncId))
            {
                continue;
            }

            _anniversaryTypes.Add(new AnniversaryType(
                document.SyncId,
                ReminderDataService.ReadString(fields, "name"),
                ReminderDataService.ReadString(fields, "emoji"),
                ReminderDataService.ReadInt(fields, "sortOrder"),
                !ReminderDataService.ReadBool(fields, "isDefault")));
        }

        FillAnniversaryTypes(selected);
    }

    public void ShowSaveError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Throws InvalidOperationException with a localized message when the trimmed title is empty.
    /// </summary>
    public ReminderItem CreateSimpleReminder(bool editingExisting)
    {
        var title = TitleBox.Text.Trim();
        if (title.Length == 0)
        {
            throw new InvalidOperationException(LiveLanguageResources.Get("EditorTitleRequired"));
        }

        var allDay = AllDayCheckBox.IsChecked == true;
        // All-day dates are stored at midnight.
        var time = allDay ? TimeSpan.Zero : TimeBox.Time;
        // Seconds are dropped: a picked time of 09:30 gives that day at 09:30:00.
        var date = DateBox.Date.Date.Add(new TimeSpan(time.Hours, time.Minutes, 0));
        // Anniversaries always repeat yearly, whatever RepeatBox shows.
        var repeatType = IsAnniversary ? "YEARLY" : SelectedRepeatType;
        var monthly = repeatType == "MONTHLY";
        // Last-day mode counts only when the repeat is monthly.
        var lastDay = monthly && MonthlyModeBox.SelectedIndex == 1;
        // Checked boxes come first, then any stored values the form has no box for (unparsable, or
        // not in PreReminderChoices), with duplicates removed. For example, stored "5,45" with 5
        // unchecked and 10 checked gives "10,45".
        var preReminders = SelectedPreReminderMinutes.Select(minutes => minutes.ToString())
            .Concat(_loaded.PreReminderMinutes.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(value => !int.TryParse(value, out var minutes) || !_preReminderBoxes.ContainsKey(minutes)))
            .Distinct();
        // NaN when the year box is empty.
        var year = AnniversaryYearBox.Value;

        // SyncId is kept only when editing; otherwise a new Guid is made. StartDate converts the
        // unspecified-kind local date-time to Unix milliseconds using the local offset.
        // RepeatInterval is 1 for anniversaries or an empty box. RepeatWeekdays, set only for
        // weekly repeats, lists the checked keys in order, e.g. Monday and Friday give "2,6". In
        // day-of-month mode, a loaded monthly reminder whose date is unchanged keeps its stored
        // RepeatDayOfMonth; otherwise the picked date's day is used.
        return new ReminderItem
        {
            SyncId = editingExisting ? _loaded.SyncId : Guid.NewGuid().ToString(),
            Title = title,
            Description = DescriptionBox.Text.Trim(),
            StartDate = new DateTimeOffset(date).ToUnixTimeMilliseconds(),
            Hour = date.Hour,
            Minute = date.Minute,
            Date = date,
            RepeatType = repeatType,
            RepeatInterval = IsAnniversary || double.IsNaN(IntervalBox.Value) ? 1 : Math.Max(1, (int)IntervalBox.Value),
            RepeatWeekdays = repeatType == "WEEKLY"
                ? string.Join(",", _weekdayBoxes.Where(pair => pair.Value.IsChecked == true).Select(pair => pair.Key).Order())
                : "",
            RepeatLastDayOfMonth = lastDay,
            RepeatDayOfMonth = !monthly || lastDay ? null
                : _loaded.RepeatType == "MONTHLY" && date.Date == _loaded.Date.Date ? _loaded.RepeatDayOfMonth ?? date.Day : date.Day,
            RepeatMonthlyWeeks = _loaded.RepeatMonthlyWeeks,
            RepeatMonthlyWeekdays = _loaded.RepeatMonthlyWeekdays,
            RepeatMonthlyEverySecond = _loaded.RepeatMonthlyEverySecond,
            RepeatHourlyStartHour = _loaded.RepeatHourlyStartHour,
            RepeatHourlyEndHour = _loaded.RepeatHourlyEndHour,
            RepeatHourlyStartDate = _loaded.RepeatHourlyStartDate,
            RepeatHourlyLimitedWindow = _loaded.RepeatHourlyLimitedWindow,
            RepeatHourlyStartMinute = _loaded.RepeatHourlyStartMinute,
            RepeatHourlyEndMinute = _loaded.RepeatHourlyEndMinute,
            PreReminderMinutes = string.Join(",", preReminders),
            ReminderType = IsAnniversary ? "ANNIVERSARY" : "NORMAL",
            ReminderAllDay = !IsAnniversary && allDay,
            AnniversaryAllDay = IsAnniversary && allDay,
            AnniversaryTypeSyncId = SelectedAnniversaryTypeId,
            AnniversaryYear = IsAnniversary && !double.IsNaN(year) ? (int)year : null,
            UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
        };
    }

    /// <summary>
    /// Rebuilds the items as emoji plus name, trimmed so a missing emoji leaves just the name, then
    /// adds the new-type item. An id that is not found selects the first entry, unless a pending id
    /// exists; then index -1 leaves nothing selected. Any real selection clears the pending id.
    /// </summary>
    private void FillAnniversaryTypes(string? selectedId)
    {
        AnniversaryTypeBox.Items.Clear();
        foreach (var type in _anniversaryTypes)
        {
            AnniversaryTypeBox.Items.Add($"{type.Emoji} {type.Name}".Trim());
        }

        AnniversaryTypeBox.Items.Add(LiveLanguageResources.Get("EditorAnniversaryNewType"));
        var index = selectedId == _newAnniversaryTypeId
            ? _anniversaryTypes.Count
            : _anniversaryTypes.FindIndex(type => type.Id == selectedId);
        AnniversaryTypeBox.SelectedIndex = index < 0 && _pendingAnniversaryTypeId is null ? 0 : index;
        if (AnniversaryTypeBox.SelectedIndex >= 0)
        {
            _pendingAnniversaryTypeId = null;
        }
    }

    /// <summary>
    /// The item texts depend on DateBox's day, so they are rebuilt whenever the date changes; a
    /// date on the 31st puts 31 into the first item. Clearing the items drops the selection, which
    /// is why the index is passed in.
    /// </summary>
    private void UpdateMonthlyModes(int selectedIndex)
    {
        MonthlyModeBox.Items.Clear();
        MonthlyModeBox.Items.Add(string.Format(LiveLanguageResources.Get("EditorMonthlyDayOfDate"), DateBox.Date.Day));
        MonthlyModeBox.Items.Add(LiveLanguageResources.Get("EditorMonthlyLastDay"));
        MonthlyModeBox.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// The new-type fields show only for the trailing item, and the delete button only for a
    /// cloud-sourced type.
    /// </summary>
    private void UpdateVisibility()
    {
        var repeatType = SelectedRepeatType;
        AnniversaryPanel.Visibility = IsAnniversary ? Visibility.Visible : Visibility.Collapsed;
        RepeatPanel.Visibility = IsAnniversary ? Visibility.Collapsed : Visibility.Visible;
        TimeBox.Visibility = AllDayCheckBox.IsChecked == true ? Visibility.Collapsed : Visibility.Visible;
        IntervalBox.Visibility = repeatType == "NONE" ? Visibility.Collapsed : Visibility.Visible;
        WeekdaysPanel.Visibility = repeatType == "WEEKLY" ? Visibility.Visible : Visibility.Collapsed;
        MonthlyModeBox.Visibility = repeatType == "MONTHLY" ? Visibility.Visible : Visibility.Collapsed;
        NewAnniversaryTypePanel.Visibility = SelectedAnniversaryTypeId == _newAnniversaryTypeId
            ? Visibility.Visible
            : Visibility.Collapsed;
        DeleteAnniversaryTypeButton.Visibility = _anniversaryTypes.Any(type => type.InCloud && type.Id == SelectedAnniversaryTypeId)
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    private void DateBox_DateChanged(object? sender, DatePickerValueChangedEventArgs e)
        => UpdateMonthlyModes(Math.Max(0, MonthlyModeBox.SelectedIndex));

    private void TypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateVisibility();

    private void AnniversaryTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateVisibility();

    private void AllDayCheckBox_Changed(object sender, RoutedEventArgs e) => UpdateVisibility();

    private void RepeatBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Switching to weekly with no day checked checks the weekday of DateBox's date, using the
        // same DayOfWeek plus one key.
        if (SelectedRepeatType == "WEEKLY" && _weekdayBoxes.Values.All(box => box.IsChecked != true))
        {
            _weekdayBoxes[(int)DateBox.Date.DayOfWeek + 1].IsChecked = true;
        }

        if (SelectedRepeatType == "MONTHLY")
        {
            // Rebuilt so the first item names the current date's day.
            UpdateMonthlyModes(Math.Max(0, MonthlyModeBox.SelectedIndex));
        }

        UpdateVisibility();
    }

    /// <summary>
    /// Asks the delegate set by the caller to delete the selected type, and returns early when no
    /// type is selected or no delegate is set. On true, the type is removed locally and the first
    /// entry is selected. On false, the localized in-use message shows. An exception shows its
    /// message. The button stays disabled while the call runs.
    /// </summary>
    private async void DeleteAnniversaryTypeButton_Click(object sender, RoutedEventArgs e)
    {
        var id = SelectedAnniversaryTypeId;
        if (id is null || DeleteCloudAnniversaryTypeAsync is not { } delete)
        {
            return;
        }

        DeleteAnniversaryTypeButton.IsEnabled = false;
        try
        {
            if (await delete(id))
            {
                _anniversaryTypes.RemoveAll(type => type.Id == id);
                FillAnniversaryTypes(_anniversaryTypes[0].Id);
                ErrorText.Visibility = Visibility.Collapsed;
            }
            else
            {
                ShowSaveError(LiveLanguageResources.Get("EditorAnniversaryTypeInUse"));
            }
        }
        catch (Exception exception)
        {
            ShowSaveError(exception.Message);
        }
        finally
        {
            DeleteAnniversaryTypeButton.IsEnabled = true;
        }
    }

    /// <summary>
    /// InCloud marks types merged from cloud documents not flagged isDefault. Only these are
    /// replaced on merge and offered for deletion.
    /// </summary>
    private sealed record AnniversaryType(string Id, string Name, string Emoji, int SortOrder, bool InCloud);
}
