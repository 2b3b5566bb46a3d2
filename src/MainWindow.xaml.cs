/*
 * Runs the main window of a reminder app that syncs reminders with a device group and keeps its
 * local preferences as small JSON files under the user's local application data folder. The
 * constructor loads those preferences and the Run-key autostart state. It starts a one-minute
 * reminder refresh timer and a two-second live-sync supervisor timer, then queues widget
 * restoration and the first live-sync start. StartLiveAsync builds a FirestoreLiveBridge inside a
 * WebView, and LiveRetryTimer_Tick watches it, retries with doubling delays and triggers
 * membership checks. Join, rename, leave, membership removal and the in-window reminder editor
 * overlay all work through shared busy flags such as _groupActionRunning, _editorSaveRunning,
 * _liveStartRunning and _firebaseLoadRunning, which keep overlapping operations out of each
 * other's way. Closing the window either hides it to the tray or shuts the timers, widget, tray
 * icon and bridge down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.Win32;
using Windows.Storage;
using WinRT.Interop;
using Windows.Graphics;
using Microsoft.UI.Windowing;

namespace SimpleReminder;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Starts as true so that the SelectionChanged event raised while the constructor sets the
    /// saved index is ignored. The language handler also sets it briefly while it puts the previous
    /// selection back, so that revert does not re-enter the handler.
    /// </summary>
    private bool _initializingLanguageSelection = true;

    /// <summary>
    /// Holds a single JSON boolean. SaveMinimizedStartupSetting writes it and
    /// LoadMinimizedStartupSetting reads it.
    /// </summary>
    private static readonly string MinimizedStartupSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "minimized_startup_settings.json");

    /// <summary>
    /// Per-user Run key under HKEY_CURRENT_USER. The autostart handler writes a value here when
    /// autostart is checked and deletes it when unchecked.
    /// </summary>
    private const string AutostartRegistryPath =
        @"Software\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// Value name inside the Run key. LiveSyncLog also reuses it as the name of the log folder
    /// under local application data.
    /// </summary>
    private const string AutostartRegistryName = "SimpleReminder";

    /// <summary>
    /// True only while LoadAutostartSetting sets the checkbox from the registry, so the Changed
    /// handler does not write back the value it just read.
    /// </summary>
    private bool _loadingAutostartSetting;

    /// <summary>
    /// Set while one startup checkbox is changed in code from another handler or from the loader.
    /// The Changed handlers it triggers then return early instead of saving or cascading again.
    /// </summary>
    private bool _updatingStartupCheckBoxes;

    private static readonly string WidgetVisibilityFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "widget_visibility.json");

    private static readonly string BackgroundSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "background_settings.json");

    /// <summary>
    /// Stays false until RestoreWidgetVisibility runs from the dispatcher queue. Until then
    /// WidgetCheckBox_Changed ignores every event, so no widget opens and nothing is persisted
    /// during construction.
    /// </summary>
    private bool _widgetSettingsReady;

    /// <summary>
    /// Set by the Closed handler. The widget's Closed callback then skips persisting "hidden", and
    /// the live-sync, load and membership paths stop early.
    /// </summary>
    private bool _mainWindowClosing;

    private WidgetWindow? _widgetWindow;

    /// <summary>
    /// Active reminders from the last successful load. They are handed to the widget window and
    /// searched by SyncId when the widget asks to edit a reminder.
    /// </summary>
    private List<ReminderItem> _widgetReminders = new();

    /// <summary>
    /// When true, MainAppWindow_Closing cancels the close and hides the window into the tray
    /// instead.
    /// </summary>
    private bool _backgroundEnabled;

    /// <summary>
    /// Set only by ExitFromTray, so a tray exit closes the window even while background mode is on.
    /// </summary>
    private bool _exitRequested;

    private NativeTrayIcon? _trayIcon;

    /// <summary>
    /// Win32 ShowWindow command values used with the window handle: 0 hides the window, 9 restores
    /// it.
    /// </summary>
    private const int SW_HIDE = 0;
    private const int SW_RESTORE = 9;

    /// <summary>
    /// Array positions must match the order of the LanguageComboBox items, because selection is
    /// mapped by index in both directions. Index 0, "system", is also the fallback when a saved
    /// preference is not found here.
    /// </summary>
    private static readonly string[] LanguageOptions =
    [
        "system",
        "de-DE",
        "en-GB",
        "en-US",
        "es-ES",
        "fr-FR",
        "it-IT",
        "nl-NL",
        "hi-IN",
        "tr-TR",
        "sk-SK"
    ];

    /// <summary>
    /// Maps an element's XAML Name to a resource id prefix. ApplyLocalizedControls appends ".Text",
    /// ".Content", ".PlaceholderText" or ".Header" to the id, depending on the control type, before
    /// looking up the string.
    /// </summary>
    private static readonly Dictionary<string, string> LocalizedElementIds =
        new(StringComparer.Ordinal)
        {
            ["LanguageSystemText"] = "LanguageSystem",
            ["LanguageGermanText"] = "LanguageGerman",
            ["LanguageEnglishUKText"] = "LanguageEnglishUK",
            ["LanguageEnglishUSText"] = "LanguageEnglishUS",
            ["LanguageSpanishText"] = "LanguageSpanish",
            ["LanguageFrenchText"] = "LanguageFrench",
            ["LanguageItalianText"] = "LanguageItalian",
            ["LanguageDutchText"] = "LanguageDutch",
            ["LanguageHindiText"] = "LanguageHindi",
            ["SettingsButton"] = "SettingsButton",
            ["AddReminderButton"] = "AddReminderButton",
            ["ArchiveButton"] = "ArchiveButton",
            ["SettingsTitleText"] = "SettingsTitle",
            ["SyncHeadingText"] = "MainSettingsSyncHeading",
            ["DeviceNameLabelText"] = "WindowsDeviceNameLabel",
            ["PcDisplayNameTextBox"] = "WindowsDeviceNameInput",
            ["RenamePcButton"] = "WindowsDeviceRenameButton",
            ["LeaveGroupDescriptionText"] = "WindowsDeviceLeaveDescription",
            ["LeaveGroupButton"] = "WindowsDeviceLeaveButton",
            ["SyncDescriptionText"] = "SyncSettingsDescription",
            ["JoinCodeLabelText"] = "SyncJoinCodeLabel",
            ["JoinCodeTextBox"] = "SyncJoinCodeInput",
            ["JoinGroupButton"] = "SyncJoinGroupButton",
            ["WindowsHeadingText"] = "MainSettingsWindowsHeading",
            ["StartupHeadingText"] = "MainSettingsStartupHeading",
            ["StartupDescriptionText"] = "MainSettingsStartupDescription",
            ["BackgroundHeadingText"] = "MainSettingsBackgroundHeading",
            ["BackgroundDescriptionText"] = "MainSettingsBackgroundDescription",
            ["MinimizedStartupHeadingText"] = "MainSettingsMinimizedStartupHeading",
            ["MinimizedStartupDescriptionText"] = "MainSettingsMinimizedStartupDescription",
            ["WidgetCheckBox"] = "MainSettingsWidget",
            ["EditorHeaderText"] = "EditorHeader",
            ["EditorDragHintText"] = "EditorDragHint",
            ["EditorCancelButton"] = "EditorCancelButton",
            ["EditorSaveButton"] = "EditorSaveButton"
        };

    private static readonly string ThemeSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "theme_settings.json");

    private static readonly string PcDisplayNameSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "pc_display_name.json");

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool ShowWindow(nint hWnd, int nCmdShow);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(nint hWnd);

    /// <summary>
    /// Checks the autostart box only when the Run value exists, whatever it contains. If the
    /// registry read throws, the checkbox keeps its previous state, and the finally block always
    /// lowers the loading guard.
    /// </summary>
    private void LoadAutostartSetting()
    {
        _loadingAutostartSetting = true;

        try
        {
            using var runKey =
                Registry.CurrentUser.OpenSubKey(AutostartRegistryPath);

            var enabled =
                runKey?.GetValue(AutostartRegistryName) != null;

            AutostartCheckBox.IsChecked = enabled;
        }
        catch (Exception)
        {
        }
        finally
        {
            _loadingAutostartSetting = false;
        }
    }

    /// <summary>
    /// Keeps the Run value in step with the checkbox. Minimized start is only kept while autostart
    /// is on, so unchecking autostart also unchecks and persists minimized start. Registry errors
    /// are swallowed, which leaves the checkbox and the registry possibly out of step.
    /// </summary>
    private void AutostartCheckBox_Changed(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (AutostartCheckBox is null ||
            _loadingAutostartSetting ||
            _updatingStartupCheckBoxes)
        {
            return;
        }

        // The guard flag stops MinimizedStartupCheckBox_Changed from reacting to this programmatic
        // uncheck. The setting is saved explicitly right afterwards instead.
        if (AutostartCheckBox.IsChecked != true &&
            MinimizedStartupCheckBox?.IsChecked == true)
        {
            _updatingStartupCheckBoxes = true;
            try
            {
                MinimizedStartupCheckBox.IsChecked = false;
            }
            finally
            {
                _updatingStartupCheckBoxes = false;
            }

            SaveMinimizedStartupSetting();
        }

        try
        {
            if (AutostartCheckBox.IsChecked == true)
            {
                // A null ProcessPath throws straight into the catch below, so no Run value is
                // written in that case.
                var exePath =
                    Environment.ProcessPath ??
                    throw new InvalidOperationException(
                        "EXE-Pfad nicht gefunden.");

                using var runKey =
                    Registry.CurrentUser.CreateSubKey(AutostartRegistryPath);

                // Stores the executable path in quotes so a path with spaces stays a single
                // argument, followed by the --autostart flag.
                runKey.SetValue(
                    AutostartRegistryName,
                    $"\"{exePath}\" --autostart");
            }
            else
            {
                using var runKey =
                    Registry.CurrentUser.OpenSubKey(
                        AutostartRegistryPath,
                        true);

                // The key is opened writable. A missing key gives null and skips the call, and the
                // false argument makes a missing value no error.
                runKey?.DeleteValue(
                    AutostartRegistryName,
                    false);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Internal so other code in the assembly can read it. It is true only when the saved file says
    /// so and autostart is currently checked.
    /// </summary>
    internal bool StartMinimizedWithWindows { get; private set; }

    /// <summary>
    /// Must run after LoadAutostartSetting, as the constructor orders it, because the saved value
    /// is cleared whenever autostart is not checked. An unreadable or malformed file leaves the
    /// property false.
    /// </summary>
    private void LoadMinimizedStartupSetting()
    {
        try
        {
            if (File.Exists(MinimizedStartupSettingsFile))
            {
                StartMinimizedWithWindows =
                    JsonSerializer.Deserialize<bool>(
                        File.ReadAllText(MinimizedStartupSettingsFile));
            }
        }
        catch (Exception)
        {
        }

        // Forces the value off without rewriting the file. The file is only corrected the next
        // time SaveMinimizedStartupSetting runs.
        if (AutostartCheckBox.IsChecked != true)
        {
            StartMinimizedWithWindows = false;
        }

        _updatingStartupCheckBoxes = true;
        try
        {
            MinimizedStartupCheckBox.IsChecked = StartMinimizedWithWindows;
        }
        finally
        {
            _updatingStartupCheckBoxes = false;
        }
    }

    /// <summary>
    /// Takes the value from the checkbox, not from a parameter, so callers must set IsChecked
    /// first. File errors are ignored, but the in-memory property is still updated.
    /// </summary>
    private void SaveMinimizedStartupSetting()
    {
        StartMinimizedWithWindows = MinimizedStartupCheckBox.IsChecked == true;

        try
        {
            Directory.CreateDirectory(
                Path.GetDirectoryName(MinimizedStartupSettingsFile)!);

            File.WriteAllText(
                MinimizedStartupSettingsFile,
                JsonSerializer.Serialize(StartMinimizedWithWindows));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Checking minimized start turns autostart on. That assignment raises
    /// AutostartCheckBox_Changed, which is not blocked here and so writes the Run value. Unchecking
    /// minimized start leaves autostart alone.
    /// </summary>
    private void MinimizedStartupCheckBox_Changed(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (MinimizedStartupCheckBox is null || _updatingStartupCheckBoxes)
        {
            return;
        }

        if (MinimizedStartupCheckBox.IsChecked == true)
        {
            if (AutostartCheckBox.IsChecked != true)
            {
                AutostartCheckBox.IsChecked = true;
            }
        }

        SaveMinimizedStartupSetting();
    }

    /// <summary>
    /// Queued from the constructor so it runs after construction finishes. It marks widget settings
    /// as ready before setting IsChecked, so that a saved true raises WidgetCheckBox_Changed and
    /// opens the widget. A saved false on an already unchecked box raises nothing.
    /// </summary>
    private void RestoreWidgetVisibility()
    {
        if (_mainWindowClosing)
        {
            return;
        }

        var widgetWasEnabled = false;

        try
        {
            if (File.Exists(WidgetVisibilityFile))
            {
                widgetWasEnabled = JsonSerializer.Deserialize<bool>(
                    File.ReadAllText(WidgetVisibilityFile));
            }
        }
        catch (Exception)
        {
        }

        _widgetSettingsReady = true;
        WidgetCheckBox.IsChecked = widgetWasEnabled;
    }

    /// <summary>
    /// Static because it only touches the settings file. Failures are ignored, so the visibility
    /// may be forgotten at the next start.
    /// </summary>
    private static void SaveWidgetVisibility(bool enabled)
    {
        try
        {
            Directory.CreateDirectory(
                Path.GetDirectoryName(WidgetVisibilityFile)!);

            File.WriteAllText(
                WidgetVisibilityFile,
                JsonSerializer.Serialize(enabled));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Opens at most one widget, since a second check with a widget already open returns. The new
    /// widget receives the current theme and reminders before Activate. Unchecking saves false
    /// first and then closes the widget, and the widget's own Closed callback finishes the cleanup.
    /// </summary>
    private void WidgetCheckBox_Changed(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (WidgetCheckBox is null || !_widgetSettingsReady || _mainWindowClosing)
        {
            return;
        }

        if (WidgetCheckBox.IsChecked == true)
        {
            if (_widgetWindow is not null)
            {
                return;
            }

            var widget = new WidgetWindow();

            _widgetWindow = widget;

            widget.AddReminderRequested += OpenEditorFromWidget;
            widget.EditReminderRequested += EditReminderFromWidget;

            widget.ApplyTheme(_themePreference);
            widget.SetReminders(_widgetReminders);

            // Detaches both request handlers and clears the field. If the user closed the widget
            // itself, the box is unchecked and false is saved. During main-window shutdown this is
            // skipped so the saved visibility survives to the next start.
            widget.Closed += (_, _) =>
            {
                widget.AddReminderRequested -= OpenEditorFromWidget;
                widget.EditReminderRequested -= EditReminderFromWidget;

                _widgetWindow = null;

                if (!_mainWindowClosing)
                {
                    // This raises WidgetCheckBox_Changed with the box unchecked. _widgetWindow is
                    // already null by then, so that handler only saves false again.
                    WidgetCheckBox.IsChecked = false;
                    SaveWidgetVisibility(false);
                }
            };

            widget.Activate();

            SaveWidgetVisibility(true);
        }
        else
        {
            SaveWidgetVisibility(false);
            _widgetWindow?.Close();
        }
    }

    /// <summary>
    /// Reads the background flag; a missing or bad file keeps the current value, false at startup.
    /// Setting the checkbox afterwards raises BackgroundCheckBox_Changed, which writes the same
    /// value back to the file.
    /// </summary>
    private void LoadBackgroundSetting()
    {
        try
        {
            if (File.Exists(BackgroundSettingsFile))
            {
                _backgroundEnabled = JsonSerializer.Deserialize<bool>(
                    File.ReadAllText(BackgroundSettingsFile));
            }
        }
        catch (Exception)
        {
        }

        BackgroundCheckBox.IsChecked = _backgroundEnabled;
    }

    /// <summary>
    /// Persists on every change, including the one raised by LoadBackgroundSetting.
    /// </summary>
    private void BackgroundCheckBox_Changed(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (BackgroundCheckBox is null)
        {
            return;
        }

        _backgroundEnabled = BackgroundCheckBox.IsChecked == true;

        try
        {
            Directory.CreateDirectory(
                Path.GetDirectoryName(BackgroundSettingsFile)!);

            File.WriteAllText(
                BackgroundSettingsFile,
                JsonSerializer.Serialize(_backgroundEnabled));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The tray icon's restore and exit callbacks are queued on this window's dispatcher rather
    /// than run inline. Hooking AppWindow.Closing here is what makes hide-to-tray work.
    /// </summary>
    private void InitializeTray()
    {
        _trayIcon = new NativeTrayIcon(
            WindowNative.GetWindowHandle(this),
            () => DispatcherQueue.TryEnqueue(RestoreFromTray),
            () => DispatcherQueue.TryEnqueue(ExitFromTray));

        AppWindow.Closing += MainAppWindow_Closing;
    }

    /// <summary>
    /// Shows the tray icon before hiding the window, so the hidden window can be restored from the
    /// tray.
    /// </summary>
    internal void HideForAutostart()
    {
        _trayIcon?.Show();

        ShowWindow(
            WindowNative.GetWindowHandle(this),
            SW_HIDE);
    }

    /// <summary>
    /// Lets the close proceed when an exit was requested or background mode is off. Otherwise it
    /// cancels the close, shows the tray icon and hides the window, and the Closed cleanup in the
    /// constructor does not run.
    /// </summary>
    private void MainAppWindow_Closing(
        Microsoft.UI.Windowing.AppWindow sender,
        Microsoft.UI.Windowing.AppWindowClosingEventArgs args)
    {
        if (_exitRequested || !_backgroundEnabled)
        {
            return;
        }

        args.Cancel = true;

        _trayIcon?.Show();

        ShowWindow(
            WindowNative.GetWindowHandle(this),
            SW_HIDE);
    }

    /// <summary>
    /// Restores and activates the window, then asks Windows to bring it to the foreground, and
    /// finally removes the tray icon.
    /// </summary>
    private void RestoreFromTray()
    {
        var hwnd = WindowNative.GetWindowHandle(this);

        ShowWindow(hwnd, SW_RESTORE);
        Activate();
        SetForegroundWindow(hwnd);

        _trayIcon?.Hide();
    }

    /// <summary>
    /// Always brings the window back first, even when the guard then refuses. The guard requires no
    /// open editor, no running save or group action, a saved membership, and an enabled Add button,
    /// which is enabled only after a successful live load.
    /// </summary>
    private void OpenEditorFromWidget()
    {
        RestoreFromTray();

        if (_activeEditor is not null ||
            _editorSaveRunning ||
            _groupActionRunning ||
            _groupLeaveCompleted ||
            !_firebaseAuthService.HasSavedMembership ||
            !AddReminderButton.IsEnabled)
        {
            return;
        }

        // SettingsButton_Click toggles the view, so it is called only when the settings view is
        // showing, to switch back to the reminder list.
        if (_isSettingsView)
        {
            SettingsButton_Click(
                SettingsButton,
                new Microsoft.UI.Xaml.RoutedEventArgs());
        }

        OpenReminderEditor(null);
    }

    /// <summary>
    /// Same guard as OpenEditorFromWidget. The id is looked up only among the cached active
    /// reminders that are enabled and not deleted. An unknown id returns silently after the window
    /// has been restored.
    /// </summary>
    private void EditReminderFromWidget(string syncId)
    {
        RestoreFromTray();

        if (_activeEditor is not null ||
            _editorSaveRunning ||
            _groupActionRunning ||
            _groupLeaveCompleted ||
            !_firebaseAuthService.HasSavedMembership ||
            !AddReminderButton.IsEnabled)
        {
            return;
        }

        var reminder = _widgetReminders.FirstOrDefault(r =>
            r.SyncId == syncId &&
            r.Enabled &&
            !r.Deleted);

        if (reminder is null)
        {
            return;
        }

        if (_isSettingsView)
        {
            SettingsButton_Click(
                SettingsButton,
                new Microsoft.UI.Xaml.RoutedEventArgs());
        }

        OpenReminderEditor(reminder);
    }

    /// <summary>
    /// Raises the exit flag before Close so that MainAppWindow_Closing does not turn the close into
    /// a hide.
    /// </summary>
    private void ExitFromTray()
    {
        _exitRequested = true;
        Close();
    }

    /// <summary>
    /// Disposes the tray icon and clears the field, so later calls that use the null-conditional
    /// operator do nothing.
    /// </summary>
    private void CleanupTray()
    {
        _trayIcon?.Dispose();
        _trayIcon = null;
    }

    /// <summary>
    /// Ignores events raised during initialisation or with an index outside LanguageOptions, and
    /// does nothing when the selection equals the saved preference.
    /// </summary>
    private void LanguageComboBox_SelectionChanged(
        object sender,
        SelectionChangedEventArgs e)
    {
        if (_initializingLanguageSelection ||
            LanguageComboBox.SelectedIndex < 0 ||
            LanguageComboBox.SelectedIndex >= LanguageOptions.Length)
        {
            return;
        }

        var selected = LanguageOptions[LanguageComboBox.SelectedIndex];
        var current = App.GetLanguagePreference();

        if (selected == current)
        {
            return;
        }

        // A language switch is refused while an editor is open or a save or group action runs, and
        // the combo box is put back. For example, a saved "fr-FR" selects index 5, while a
        // preference not in the array gives IndexOf -1, which Math.Max turns into 0.
        if (_activeEditor is not null || _editorSaveRunning || _groupActionRunning)
        {
            _initializingLanguageSelection = true;
            LanguageComboBox.SelectedIndex =
                Math.Max(0, Array.IndexOf(LanguageOptions, current));
            _initializingLanguageSelection = false;
            return;
        }

        try
        {
            App.SaveLanguagePreference(selected);
            App.SetActiveLanguage(selected);
            ApplyLiveLanguage();
        }
        catch (Exception)
        {
            // Tries to restore the previous language in both the saved preference and the active
            // language. Errors during that restore are swallowed, and the combo box is then
            // reverted.
            try
            {
                App.SaveLanguagePreference(current);
                App.SetActiveLanguage(current);
            }
            catch
            {
            }

            _initializingLanguageSelection = true;
            LanguageComboBox.SelectedIndex =
                Math.Max(0, Array.IndexOf(LanguageOptions, current));
            _initializingLanguageSelection = false;
        }
    }

    /// <summary>
    /// Relocalises the whole visual tree, then the settings controls and each combo box item. It
    /// then rewrites every text that is built in code rather than looked up by element name.
    /// </summary>
    private void ApplyLiveLanguage()
    {
        ApplyLocalizedControls(AppRoot);
        ApplyLocalizedSettings();

        foreach (var item in LanguageComboBox.Items)
        {
            if (item is DependencyObject dependencyObject)
            {
                ApplyLocalizedControls(dependencyObject);
            }
        }

        if (LanguageComboBox.Items.Count > 0)
        {
            if (LanguageComboBox.Items[0] is ComboBoxItem systemItem &&
                systemItem.Content is TextBlock text)
            {
                text.Text = GetString("LanguageSystem");
            }
        }

        ToolTipService.SetToolTip(
            ThemeButton,
            GetString("MainThemeButtonTooltip"));

        CurrentViewText.Text = GetString(
            _isSettingsView ? "ViewSettings" :
            _isArchiveView ? "ViewArchive" : "ViewActive");

        SettingsButton.Content = GetString(
            _isSettingsView ? "BackButton/Content" : "SettingsButton/Content");

        ArchiveButton.Content = GetString(
            _isArchiveView ? "BackButton/Content" : "ArchiveButton/Content");

        UpdateConnectionSettings();

        if (_isConnectedToGroup)
        {
            // Connection text: "SyncActive" when the bridge is ready. "SyncUnavailable" when no
            // start is running and there is either no bridge or a failed one. Otherwise
            // "SyncChecking".
            ConnectionStatusText.Text = GetString(
                _liveBridge?.IsReady == true
                    ? "SyncActive"
                    : !_liveStartRunning && (_liveBridge is null || _liveBridge.HasFailed)
                        ? "SyncUnavailable"
                        : "SyncChecking");
        }
        else
        {
            ConnectionStatusText.Text = GetString(
                _removedNotice ? "WindowsDeviceRemoved" : "MainSettingsNotConnected");
        }

        if (_removedNotice)
        {
            JoinStatusText.Text = GetString("WindowsDeviceRemoved");
        }

        // Date texts, the device list and the widget each depend on the active language, so they
        // are rebuilt too.
        RefreshLoadedReminderDates();
        RefreshCachedDeviceLabels();
        _widgetWindow?.SetReminders(_widgetReminders);
    }

    /// <summary>
    /// Collects the reminders from the WeekGroup items currently bound to the list, recomputes
    /// their localized display texts, and regroups them for the current view. An empty or unbound
    /// list is left as it is.
    /// </summary>
    private void RefreshLoadedReminderDates()
    {
        if (ReminderList.ItemsSource is not System.Collections.IEnumerable loadedGroups)
        {
            return;
        }

        var reminders = new List<ReminderItem>();

        foreach (var item in loadedGroups)
        {
            if (item is WeekGroup group)
            {
                reminders.AddRange(group.Reminders);
            }
        }

        if (reminders.Count == 0)
        {
            return;
        }

        _reminderDataService.RefreshLocalizedDisplayTexts(reminders);

        ReminderList.ItemsSource = _reminderDataService.GroupRemindersByWeek(
            reminders,
            _isArchiveView);
    }

    /// <summary>
    /// Display state codes: 1 shows the cached names in "CloudDevicesFormat", 2 means the group has
    /// no devices, 3 means the lookup is unavailable, and anything else, including 0, shows the
    /// loading text. When not connected, both labels are empty.
    /// </summary>
    private void RefreshCachedDeviceLabels()
    {
        CloudDevicesText.Text = _isConnectedToGroup
            ? _deviceNamesDisplayState switch
            {
                1 => string.Format(GetString("CloudDevicesFormat"), _cachedDeviceNames ?? ""),
                2 => GetString("CloudDevicesEmpty"),
                3 => GetString("CloudDevicesUnavailable"),
                _ => GetString("CloudDevicesLoading/Text")
            }
            : "";

        SettingsDevicesText.Text = _isConnectedToGroup ? CloudDevicesText.Text : "";
    }

    /// <summary>
    /// Recursive. When the element's Name is mapped, the first branch that matches its type and
    /// finds a resource wins. A TextBlock tries "id.Text" first and then the bare id, and a TextBox
    /// takes its placeholder and header independently. Children are visited whether or not the
    /// element itself matched.
    /// </summary>
    private static void ApplyLocalizedControls(DependencyObject root)
    {
        if (root is FrameworkElement element &&
            LocalizedElementIds.TryGetValue(element.Name, out var id))
        {
            if (root is TextBlock text &&
                (LiveLanguageResources.TryGet(id + ".Text", out var value) ||
                 LiveLanguageResources.TryGet(id, out value)))
            {
                text.Text = value;
            }
            else if (root is Button button &&
                     LiveLanguageResources.TryGet(id + ".Content", out var buttonContent))
            {
                button.Content = buttonContent;
            }
            else if (root is CheckBox checkBox &&
                     LiveLanguageResources.TryGet(id + ".Content", out var checkContent))
            {
                checkBox.Content = checkContent;
            }
            else if (root is TextBox box)
            {
                if (LiveLanguageResources.TryGet(id + ".PlaceholderText", out var placeholder))
                {
                    box.PlaceholderText = placeholder;
                }

                if (LiveLanguageResources.TryGet(id + ".Header", out var header))
                {
                    box.Header = header;
                }
            }
        }

        var count = VisualTreeHelper.GetChildrenCount(root);
        for (var index = 0; index < count; index++)
        {
            ApplyLocalizedControls(VisualTreeHelper.GetChild(root, index));
        }
    }

    /// <summary>
    /// Localizes the settings controls named in the list in addition to the tree walk. A control
    /// that appears in both passes is simply assigned the same text twice.
    /// </summary>
    private void ApplyLocalizedSettings()
    {
        var controls = new FrameworkElement[]
        {
            SettingsTitleText, SyncHeadingText, DeviceNameLabelText, PcDisplayNameTextBox,
            RenamePcButton, LeaveGroupDescriptionText, LeaveGroupButton, SyncDescriptionText,
            JoinCodeLabelText, JoinCodeTextBox, JoinGroupButton, WindowsHeadingText,
            StartupHeadingText, StartupDescriptionText, MinimizedStartupHeadingText,
            MinimizedStartupDescriptionText,
            BackgroundHeadingText, BackgroundDescriptionText, WidgetCheckBox
        };

        foreach (var control in controls)
        {
            ApplyLocalizedControls(control);
        }
    }

    /// <summary>
    /// Returns the saved name if it is non-blank. A missing, blank or unreadable file falls back to
    /// the name reported by PcIdentityService.
    /// </summary>
    private static string LoadPcDisplayName()
    {
        try
        {
            if (File.Exists(PcDisplayNameSettingsFile))
            {
                var value = JsonSerializer.Deserialize<string>(
                    File.ReadAllText(PcDisplayNameSettingsFile));

                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }
        }
        catch (Exception)
        {
        }

        return new PcIdentityService().GetPcName();
    }

    /// <summary>
    /// Only called after a successful remote rename. A failed write leaves the old local name for
    /// the next start.
    /// </summary>
    private static void SavePcDisplayName(string name)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PcDisplayNameSettingsFile)!);

            File.WriteAllText(
                PcDisplayNameSettingsFile,
                JsonSerializer.Serialize(name));
        }
        catch (Exception)
        {
        }
    }

    public MainWindow()
    {
        // The order of the following steps matters. The language index is set while
        // _initializingLanguageSelection is still true, and the guard is lowered before any user
        // interaction can happen.
        InitializeComponent();
        AppWindow.Title = "SimpleReminder Plus";

        var savedLanguage = App.GetLanguagePreference();
        var selectedIndex = Array.IndexOf(LanguageOptions, savedLanguage);
        LanguageComboBox.SelectedIndex = selectedIndex >= 0 ? selectedIndex : 0;
        _initializingLanguageSelection = false;
        ApplyLocalizedControls(LanguageComboBox);
        foreach (var item in LanguageComboBox.Items)
        {
            if (item is DependencyObject dependencyObject)
            {
                ApplyLocalizedControls(dependencyObject);
            }
        }

        if (LanguageComboBox.Items.Count > 0 &&
            LanguageComboBox.Items[0] is ComboBoxItem systemItem &&
            systemItem.Content is TextBlock systemText)
        {
            systemText.Text = GetString("LanguageSystem");
        }
        // LoadAutostartSetting must run before LoadMinimizedStartupSetting, which depends on
        // AutostartCheckBox.IsChecked.
        LoadAutostartSetting();
        LoadMinimizedStartupSetting();
        LoadBackgroundSetting();
        LoadThemePreference();
        // Recolours the title bar when the resolved theme changes, for example under the "system"
        // preference, and once more after the root has loaded.
        AppRoot.ActualThemeChanged += (_, _) => UpdateTitleBar();
        AppRoot.Loaded += (_, _) => UpdateTitleBar();
        ApplyTheme();
        ToolTipService.SetToolTip(ThemeButton, GetString("MainThemeButtonTooltip"));

        // Connection is assumed from the saved membership until live sync proves or disproves it.
        // The sync services are created after this, with the sync service wrapping the auth
        // service.
        _isConnectedToGroup = _firebaseAuthService.HasSavedMembership;
        PcDisplayNameTextBox.Text = LoadPcDisplayName();
        UpdateConnectionSettings();
        _firebaseSyncService = new FirebaseSyncService(_firebaseAuthService);
        _reminderDataService = new ReminderDataService(_firebaseSyncService);

        var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "SimpleReminderPlus.ico");

        if (File.Exists(iconPath))
        {
            AppWindow.SetIcon(iconPath);
        }

        AppWindow.Resize(new global::Windows.Graphics.SizeInt32(1000, 700));

        CurrentViewText.Text = GetString("ViewActive");
        ConnectionStatusText.Text = GetString(_isConnectedToGroup ? "SyncChecking" : "MainSettingsNotConnected");
        RefreshCachedDeviceLabels();
        // Without a saved membership, adding and archive browsing stay disabled until a successful
        // join and load enable them.
        if (!_isConnectedToGroup)
        {
            AddReminderButton.IsEnabled = false;
            ArchiveButton.IsEnabled = false;
        }
        ApplyLocalizedControls(AppRoot);
        ApplyLocalizedSettings();

        // The one-minute timer reloads reminders while the bridge is ready. The two-second timer
        // supervises live sync.
        _refreshTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMinutes(1)
        };

        _refreshTimer.Tick += RefreshTimer_Tick;
        _refreshTimer.Start();

        _liveRetryTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        _liveRetryTimer.Tick += LiveRetryTimer_Tick;
        _liveRetryTimer.Start();

        InitializeTray();

        // Runs only for a real close, not for a hide to the tray. The closing flag is set first so
        // that the widget's Closed callback and any pending async work see the shutdown.
        Closed += (_, _) =>
        {
            _mainWindowClosing = true;
            _widgetWindow?.Close();
            CleanupTray();
            _refreshTimer.Stop();
            _liveRetryTimer.Stop();
            _liveStartCancellation?.Cancel();
            StopLiveBridge();
        };

        // Both actions run after the constructor returns. The returned task of StartLiveAsync is
        // discarded because that method catches its own exceptions.
        DispatcherQueue.TryEnqueue(RestoreWidgetVisibility);
        DispatcherQueue.TryEnqueue(() => _ = StartLiveAsync());
    }
    
    /// <summary>
    /// Created at field initialisation, so it already exists when the constructor reads
    /// HasSavedMembership before the sync services are built.
    /// </summary>
    private FirebaseAuthService _firebaseAuthService = new FirebaseAuthService();
    
    private FirebaseSyncService _firebaseSyncService;
    private ReminderDataService _reminderDataService;
    private readonly DispatcherTimer _refreshTimer;
    private FirestoreLiveBridge? _liveBridge;
    private readonly DispatcherTimer _liveRetryTimer;
    private CancellationTokenSource? _liveStartCancellation;
    /// <summary>
    /// Kept across attempts. A retry that timed out while the WebView was still starting waits on
    /// the same task instead of starting a second initialisation.
    /// </summary>
    private Task? _webViewInitializationTask;
    private bool _liveStartRunning;
    private bool _liveModePrepared;
    /// <summary>
    /// Environment.TickCount64 milliseconds at which the next live start may run; 0 means
    /// immediately.
    /// </summary>
    private long _nextLiveAttemptAt;
    /// <summary>
    /// Tick count by which the new bridge must report ready; 0 means no deadline is pending.
    /// </summary>
    private long _firstSnapshotDeadline;
    /// <summary>
    /// Current live retry delay in seconds. ScheduleLiveRetry doubles it up to 120, and a ready
    /// bridge resets it to 5.
    /// </summary>
    private int _liveRetryDelaySeconds = 5;
    private bool _isConnectedToGroup;
    private bool _groupActionRunning;
    private bool _groupLeaveCompleted;
    private string? _cachedDeviceNames;
    /// <summary>
    /// Which device text RefreshCachedDeviceLabels shows: 0 loading, 1 names, 2 empty, 3
    /// unavailable.
    /// </summary>
    private int _deviceNamesDisplayState;

    private async Task EnsureLiveWebViewAsync()
    {
        await LiveWebView.EnsureCoreWebView2Async();
    }

    /// <summary>
    /// Runs at most one start at a time and never while a bridge already exists, a membership check
    /// or group action runs, or no membership is saved. The stage variable records how far the
    /// start got, for the log and for the retry reason.
    /// </summary>
    private async Task StartLiveAsync()
    {
        if (_mainWindowClosing || _groupActionRunning || _groupLeaveCompleted ||
            _membershipCheckRunning || _liveStartRunning || _liveBridge is not null ||
            !_firebaseAuthService.HasSavedMembership)
        {
            return;
        }

        _liveStartRunning = true;
        // One 75-second budget covers the token fetch, the live-mode switch and WebView
        // initialisation. The using declaration disposes it only after the finally block has
        // already cleared the field, so nothing cancels a disposed source.
        using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(75));
        _liveStartCancellation = cancellation;
        var ct = cancellation.Token;
        var stage = "auth";
        try
        {
            ConnectionStatusText.Text = GetString("SyncChecking");
            LiveSyncLog("Start: auth");
            // A successful token fetch counts as verified membership, so any pending verification
            // is cleared.
            await _firebaseAuthService.GetTokensAsync(ct);
            _membershipVerificationPending = false;
            ct.ThrowIfCancellationRequested();

            stage = "live mode";
            if (!_liveModePrepared)
            {
                // The switch to live mode takes no token, so cancellation is checked right after
                // it. It is skipped on later attempts until ResetDisconnectedUiAsync clears
                // _liveModePrepared.
                await _firebaseSyncService.SetLiveModeAsync(true);
                _liveModePrepared = true;
            }
            ct.ThrowIfCancellationRequested();

            stage = "WebView initialization";
            if (_webViewInitializationTask is null || _webViewInitializationTask.IsCompleted)
            {
                _webViewInitializationTask = EnsureLiveWebViewAsync();
            }
            // WaitAsync stops waiting when the token fires, but the initialisation task itself
            // keeps running and is reused by the next attempt.
            await _webViewInitializationTask.WaitAsync(ct);
            ct.ThrowIfCancellationRequested();
            // State can change during the awaits above, so the conditions are checked again before
            // a bridge is created. This return is no failure and schedules no retry.
            if (_mainWindowClosing || _groupActionRunning || _groupLeaveCompleted ||
                !_firebaseAuthService.HasSavedMembership)
            {
                return;
            }

            stage = "navigation";
            // The bridge's update callback queues LoadRemindersAsync on the dispatcher, so every
            // snapshot reloads reminders through the usual guards.
            var bridge = new FirestoreLiveBridge(
                LiveWebView,
                _firebaseAuthService,
                _firebaseSyncService,
                () => DispatcherQueue.TryEnqueue(() => LoadRemindersAsync()));

            _liveBridge = bridge;
            // Gives the bridge 90 seconds to report ready. For example, starting at tick 1,000,000
            // gives a deadline of 1,090,000, which LiveRetryTimer_Tick compares against the
            // current tick.
            _firstSnapshotDeadline = Environment.TickCount64 + 90_000;
            bridge.Start();
            LiveSyncLog("Navigation started; waiting for first snapshot");
        }
        catch (Exception ex)
        {
            // A 401 or 403 during the token fetch marks membership as needing verification, and
            // the supervisor timer then runs CheckMembershipAsync.
            if (stage == "auth" && ex is HttpRequestException authEx &&
                authEx.StatusCode is System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden)
            {
                _membershipVerificationPending = true;
            }
            // Disposes any bridge created before the failure and schedules a backed-off retry,
            // unless the window is closing or the group is being left.
            StopLiveBridge();
            if (!_mainWindowClosing && !_groupActionRunning && !_groupLeaveCompleted)
            {
                ScheduleLiveRetry(stage + ": " + ex.GetType().Name);
            }
        }
        finally
        {
            _liveStartCancellation = null;
            _liveStartRunning = false;
        }
    }

    /// <summary>
    /// Runs every two seconds and does nothing while closing, leaving, running a group action or
    /// starting, or when not connected. It first decides whether to verify membership, then
    /// supervises an existing bridge, and otherwise starts one when the backoff has expired.
    /// </summary>
    private void LiveRetryTimer_Tick(object? sender, object e)
    {
        if (_mainWindowClosing || _groupActionRunning || _groupLeaveCompleted ||
            _liveStartRunning)
        {
            return;
        }
        if (!_isConnectedToGroup)
        {
            return;
        }
        var now = Environment.TickCount64;

        // Membership is checked when the bridge reports missing membership or failure, or when no
        // bridge exists, verification is pending and the backoff has passed. Checks are spaced at
        // least 15 seconds apart and never overlap an editor save.
        if (_liveBridge?.MembershipMissing == true ||
            _liveBridge?.HasFailed == true ||
            (_liveBridge is null && _membershipVerificationPending && now >= _nextLiveAttemptAt))
        {
            if (now >= _nextMembershipCheck && !_membershipCheckRunning && !_editorSaveRunning)
            {
                _nextMembershipCheck = now + 15_000;
                // Not awaited. CheckMembershipAsync sets _membershipCheckRunning before its first
                // await, so the flag read right after the call shows whether a check really
                // started, and this tick then leaves the bridge alone.
                CheckMembershipAsync();
                if (_membershipCheckRunning)
                {
                    return;
                }
            }
        }
        if (_membershipCheckRunning)
        {
            return;
        }

        var bridge = _liveBridge;
        if (bridge is not null)
        {
            // A failed bridge, or one not ready by the first-snapshot deadline, is torn down and
            // retried after the current backoff. The failure stage or progress stage goes into the
            // log.
            if (bridge.HasFailed || (!bridge.IsReady && now >= _firstSnapshotDeadline))
            {
                var reason = bridge.HasFailed
                    ? bridge.FailureStage
                    : "First snapshot timeout (" + bridge.ProgressStage + ")";
                StopLiveBridge();
                ScheduleLiveRetry(reason);
            }
            else if (bridge.IsReady)
            {
                // A non-zero deadline means this is the first ready tick since Start, so "First
                // snapshot received" is logged once before the deadline is cleared.
                if (_firstSnapshotDeadline != 0)
                {
                    LiveSyncLog("First snapshot received");
                }
                _firstSnapshotDeadline = 0;
                _liveRetryDelaySeconds = 5;

                // Device names are refetched here only after an earlier failure, and only once its
                // backoff time has passed.
                if (_deviceNamesFailureCount > 0 && !_deviceNamesLoading && DateTime.UtcNow >= _nextDeviceRefresh)
                {
                    LoadCloudDeviceNamesAsync();
                }
            }
            return;
        }

        // A new start waits for the backoff and for no reminder load or device lookup to be
        // running.
        if (now >= _nextLiveAttemptAt && !_firebaseLoadRunning && !_deviceNamesLoading)
        {
            _ = StartLiveAsync();
        }
    }

    /// <summary>
    /// The field is cleared before Dispose, so anything that reads _liveBridge during or after
    /// disposal sees no bridge. The snapshot deadline is dropped together with it.
    /// </summary>
    private void StopLiveBridge()
    {
        var bridge = _liveBridge;
        _liveBridge = null;
        _firstSnapshotDeadline = 0;
        bridge?.Dispose();
    }

    /// <summary>
    /// Uses the current delay and then doubles it, with a limit of 120 seconds. Successive failures
    /// wait 5, 10, 20, 40, 80, 120, 120 seconds. It also shows the status as unavailable and
    /// disables adding and archive browsing.
    /// </summary>
    private void ScheduleLiveRetry(string reason)
    {
        var current = _liveRetryDelaySeconds;
        _nextLiveAttemptAt = Environment.TickCount64 + current * 1000;
        _liveRetryDelaySeconds = Math.Min(120, current * 2);
        LiveSyncLog($"{reason}; retry in {current} s");
        ConnectionStatusText.Text = GetString("SyncUnavailable");
        AddReminderButton.IsEnabled = false;
        ArchiveButton.IsEnabled = false;
    }

    /// <summary>
    /// Appends one line per message, made of an ISO 8601 round-trip timestamp and the text. When
    /// the file has grown beyond 128 KiB (131,072 bytes), it is emptied before the append. Any I/O
    /// error is swallowed.
    /// </summary>
    private static void LiveSyncLog(string message)
    {
        try
        {
            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                AutostartRegistryName);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "live_sync.log");
            if (File.Exists(path) && new FileInfo(path).Length > 128 * 1024)
            {
                File.WriteAllText(path, "");
            }
            File.AppendAllText(path, $"{DateTimeOffset.Now:O} {message}{Environment.NewLine}");
        }
        catch { }
    }

    private static string GetString(string key)
    {
        return LiveLanguageResources.Get(key);
    }

    /// <summary>
    /// Async void because it is called from timers, the bridge callback and view switches. It
    /// returns early unless the bridge is ready, no other load runs and no group change is in
    /// progress. A missing saved membership also flips the UI to disconnected.
    /// </summary>
    private async void LoadRemindersAsync()
    {
        if (_mainWindowClosing || _liveBridge?.IsReady != true || _firebaseLoadRunning ||
            _groupActionRunning || _groupLeaveCompleted ||
            !_firebaseAuthService.HasSavedMembership)
        {
            if (!_firebaseAuthService.HasSavedMembership)
            {
                _isConnectedToGroup = false;
                AddReminderButton.IsEnabled = false;
                ArchiveButton.IsEnabled = false;
                UpdateConnectionSettings();
            }

            return;
        }

        _firebaseLoadRunning = true;

        try
        {
            var allReminders = await _reminderDataService.GetAllRemindersAsync();

            // Anniversary types are fetched only once, and only when some non-deleted reminder is
            // an anniversary. Each type's emoji is read from fields.emoji.stringValue and stored
            // by type SyncId, and a null string becomes "".
            if (!_anniversaryTypesLoaded)
            {
                var needsTypes = allReminders.Any(r => !r.Deleted && r.ReminderType == "ANNIVERSARY");
                if (needsTypes)
                {
                    try
                    {
                        var types = await _firebaseSyncService.GetAnniversaryTypesAsync();
                        foreach (var type in types)
                        {
                            var fields = type.Fields;
                            if (fields.TryGetProperty("emoji", out var emojiValue) &&
                                emojiValue.TryGetProperty("stringValue", out var emoji))
                            {
                                _anniversaryEmojis[type.SyncId] = emoji.GetString() ?? "";
                            }
                        }
                        // Set only after a fully successful fetch, so a failed fetch is retried on
                        // the next load.
                        _anniversaryTypesLoaded = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Every reminder with a known type id gets its emoji, including types added locally by
            // the editor.
            foreach (var reminder in allReminders)
            {
                if (reminder.ReminderType == "ANNIVERSARY" &&
                    reminder.AnniversaryTypeSyncId is not null &&
                    _anniversaryEmojis.TryGetValue(reminder.AnniversaryTypeSyncId, out var emoji))
                {
                    reminder.AnniversaryEmoji = emoji;
                }
            }

            // A leave or membership removal may have started during the awaits, so nothing is
            // shown in that case.
            if (_groupLeaveCompleted || !_firebaseAuthService.HasSavedMembership)
            {
                return;
            }

            // The widget always gets the active list. The main list shows either the archived or
            // the active reminders, depending on the current view.
            _widgetReminders = ReminderDataService.FilterActiveReminders(allReminders);
            _widgetWindow?.SetReminders(_widgetReminders);

            var reminders = _isArchiveView
                ? ReminderDataService.FilterArchivedReminders(allReminders)
                : _widgetReminders;
            var state = CreateReminderState(reminders);

            // The list is rebuilt only when the state string changed, which avoids resetting
            // ItemsSource on every one-minute refresh when nothing changed.
            if (state != _lastReminderState)
            {
                _lastReminderState = state;
                ReminderList.ItemsSource = _reminderDataService.GroupRemindersByWeek(
                    reminders,
                    _isArchiveView);
            }

            // Connection is marked active and the buttons are enabled only if the bridge is still
            // ready and no group change started during the load.
            if (_mainWindowClosing || _groupLeaveCompleted || _groupActionRunning ||
                _liveBridge?.IsReady != true || !_firebaseAuthService.HasSavedMembership)
            {
                return;
            }

            _isConnectedToGroup = true;
            ConnectionStatusText.Text = GetString("SyncActive");
            UpdateConnectionSettings();
            ArchiveButton.IsEnabled = true;
            AddReminderButton.IsEnabled = true;

            // The task is discarded. LoadCloudDeviceNamesAsync's own two-minute throttle keeps
            // frequent reloads from repeating the lookup.
            _ = LoadCloudDeviceNamesAsync();
        }
        catch (Exception)
        {
            // The group stays "connected" after a load error as long as membership is saved and no
            // leave has completed, but adding and archive browsing are disabled.
            _isConnectedToGroup = _firebaseAuthService.HasSavedMembership && !_groupLeaveCompleted;
            ConnectionStatusText.Text = GetString("SyncUnavailable");
            UpdateConnectionSettings();
            AddReminderButton.IsEnabled = false;
            ArchiveButton.IsEnabled = false;
        }
        finally
        {
            _firebaseLoadRunning = false;
        }
    }

    /// <summary>
    /// Joins each reminder's SyncId, UpdatedAt, date ticks, title, description, Enabled flag,
    /// repeat text and pre-reminder text with ";", and the reminders with "|". For two reminders
    /// the result has the form "id1;...|id2;...". The same reminders in a different order therefore
    /// give a different string.
    /// </summary>
    private static string CreateReminderState(IEnumerable<ReminderItem> reminders)
    {
        return string.Join(
            "|",
            reminders.Select(reminder =>
                $"{reminder.SyncId};{reminder.UpdatedAt};{reminder.Date.Ticks};" +
                $"{reminder.DisplayTitle};{reminder.Description};{reminder.Enabled};{reminder.RepeatText};" +
                $"{reminder.PreReminderText}"));
    }

    /// <summary>
    /// afterRename skips the group-action and bridge-ready checks, because RenamePcButton_Click
    /// calls this while its own group action is running. The next refresh is set two minutes ahead
    /// before the await, so calls in that window return at once.
    /// </summary>
    private async Task LoadCloudDeviceNamesAsync(bool afterRename = false)
    {
        if (_mainWindowClosing || _groupLeaveCompleted || !_isConnectedToGroup ||
            (!afterRename && (_groupActionRunning || _liveBridge?.IsReady != true)) ||
            _deviceNamesLoading || DateTime.UtcNow < _nextDeviceRefresh)
        {
            return;
        }
        _deviceNamesLoading = true;
        _nextDeviceRefresh = DateTime.UtcNow.AddMinutes(2);

        try
        {
            var devices = await _firebaseSyncService.GetDevicesAsync();
            if (_mainWindowClosing)
            {
                return;
            }

            // Names are deduplicated case-insensitively under the current culture, keeping the
            // first spelling. For example, "Laptop" and "laptop" become just "Laptop". The empty
            // state depends on the raw device count.
            _cachedDeviceNames = string.Join(
                ", ",
                devices.Select(device => device.Name).Distinct(
                    StringComparer.CurrentCultureIgnoreCase));
            _deviceNamesDisplayState = devices.Count == 0 ? 2 : 1;
            if (_deviceNamesFailureCount > 0)
            {
                LiveSyncLog("Device lookup recovered");
            }
            _deviceNamesFailureCount = 0;
            RefreshCachedDeviceLabels();
            UpdateConnectionSettings();
        }
        catch (Exception ex)
        {
            if (_mainWindowClosing)
            {
                return;
            }

            // Failures are counted up to 4 and back off 5, 10 and 20 seconds, then 120 seconds
            // from the fourth failure onwards.
            _deviceNamesFailureCount = Math.Min(4, _deviceNamesFailureCount + 1);
            var delaySeconds = _deviceNamesFailureCount switch
            {
                1 => 5,
                2 => 10,
                3 => 20,
                _ => 120
            };
            _nextDeviceRefresh = DateTime.UtcNow.AddSeconds(delaySeconds);
            // Names already fetched stay visible after a failure. Without cached names, the label
            // shows loading for the first three failures and unavailable from the fourth.
            if (_cachedDeviceNames is null)
            {
                _deviceNamesDisplayState = _deviceNamesFailureCount < 4 ? 0 : 3;
            }
            RefreshCachedDeviceLabels();
            UpdateConnectionSettings();
            // The HTTP status code is added to the log line when the exception carries one, for
            // example " HTTP 503".
            var status = ex is HttpRequestException http && http.StatusCode.HasValue
                ? " HTTP " + (int)http.StatusCode.Value
                : "";
            LiveSyncLog($"Device lookup failed: {ex.GetType().Name}{status}; retry in {delaySeconds} s");
        }
        finally
        {
            _deviceNamesLoading = false;
        }
    }

    /// <summary>
    /// Reloads only while the bridge is ready. LoadRemindersAsync still applies its own guards.
    /// </summary>
    private void RefreshTimer_Tick(object? sender, object e)
    {
        if (_liveBridge?.IsReady == true)
        {
            LoadRemindersAsync();
        }
    }

    /// <summary>
    /// Flips between the active and archived views and clears the stored list state so the next
    /// load compares against an empty state. The list itself changes only when LoadRemindersAsync
    /// is allowed to run.
    /// </summary>
    private void ArchiveButton_Click(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        _isArchiveView = !_isArchiveView;
        _lastReminderState = "";

        CurrentViewText.Text = GetString(
            _isArchiveView ? "ViewArchive" : "ViewActive");

        ArchiveButton.Content = GetString(
            _isArchiveView ? "BackButton/Content" : "ArchiveButton/Content");

        LoadRemindersAsync();
    }

    private bool _isArchiveView;

    private bool _isSettingsView;

    /// <summary>
    /// Switches between the reminder area and the settings panel by toggling the visibility of the
    /// list, the view bar, the status bar, the settings view and both action buttons. It then
    /// refreshes the labels and the connection section.
    /// </summary>
    private void SettingsButton_Click(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        _isSettingsView = !_isSettingsView;

        ReminderView.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;

        CurrentViewBar.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;

        ConnectionStatusBar.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;

        SettingsView.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Visible
                : Microsoft.UI.Xaml.Visibility.Collapsed;

        AddReminderButton.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;

        ArchiveButton.Visibility =
            _isSettingsView
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;

        CurrentViewText.Text = GetString(
            _isSettingsView ? "ViewSettings" :
            _isArchiveView ? "ViewArchive" : "ViewActive");

        SettingsButton.Content = GetString(
            _isSettingsView ? "BackButton/Content" : "SettingsButton/Content");

        UpdateConnectionSettings();
    }

    /// <summary>
    /// The code must be exactly six characters after trimming, all of them decimal digits by
    /// char.IsDigit. For example, " 123456 " passes, while "12345a" or "1234567" show the
    /// invalid-code message. Any earlier "device removed" notice is cleared first.
    /// </summary>
    private async void JoinGroupButton_Click(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (_membershipCheckRunning || _groupActionRunning)
        {
            return;
        }
        _removedNotice = false;
        var code = JoinCodeTextBox.Text.Trim();
        if (code.Length != 6 ||
            !code.All(char.IsDigit))
        {
            JoinStatusText.Text = GetString("SyncJoinInvalidCode");
            return;
        }

        JoinGroupButton.IsEnabled = false;
        JoinStatusText.Text = GetString("SyncJoinConnecting");

        try
        {
            var identityService = new PcIdentityService();
            // The device id comes from PcIdentityService, and the name sent is the system PC name,
            // not the saved display name.
            var pcId = await identityService.GetOrCreatePcIdAsync();
            var pcName = identityService.GetPcName();
            var result = await _firebaseAuthService.JoinGroupAsync(
                code,
                pcId,
                pcName);

            JoinStatusText.Text = string.Format(
                GetString("SyncJoinSuccess"),
                result.GroupName);

            // After a successful join, the device-lookup throttle and the live backoff are reset
            // so that sync and the device list start immediately. StartLiveAsync is awaited, but
            // it handles its own failures.
            _isConnectedToGroup = true;
            RefreshCachedDeviceLabels();
            UpdateConnectionSettings();
            _deviceNamesFailureCount = 0;
            _nextDeviceRefresh = DateTime.MinValue;
            _nextLiveAttemptAt = 0;
            _liveRetryDelaySeconds = 5;
            await StartLiveAsync();
        }
        catch (Exception exception)
        {
            JoinStatusText.Text = string.Format(
                GetString("SyncJoinFailed"),
                exception.Message);
        }
        finally
        {
            JoinGroupButton.IsEnabled = true;
        }
    }

    /// <summary>
    /// Derives the settings section from two flags. Rename and leave are enabled only while
    /// connected and no group action runs. The device text is copied from the main view's label.
    /// </summary>
    private void UpdateConnectionSettings()
    {
        ManageGroupPanel.Visibility = _isConnectedToGroup
            ? Microsoft.UI.Xaml.Visibility.Visible
            : Microsoft.UI.Xaml.Visibility.Collapsed;
        RenamePcButton.IsEnabled = _isConnectedToGroup && !_groupActionRunning;
        LeaveGroupButton.IsEnabled = _isConnectedToGroup && !_groupActionRunning;

        JoinGroupPanel.Visibility = _isConnectedToGroup
            ? Microsoft.UI.Xaml.Visibility.Collapsed
            : Microsoft.UI.Xaml.Visibility.Visible;

        SettingsConnectionText.Text = _isConnectedToGroup
            ? GetString("MainSettingsConnected")
            : GetString("MainSettingsNotConnected");

        SettingsDevicesText.Text = _isConnectedToGroup
            ? CloudDevicesText.Text
            : "";
    }

    /// <summary>
    /// The new name must be 1 to 80 characters after trimming and contain no control characters.
    /// The running group action disables the rename and leave buttons through
    /// UpdateConnectionSettings and blocks concurrent group, language and editor actions.
    /// </summary>
    private async void RenamePcButton_Click(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (_membershipCheckRunning || _groupActionRunning || !_firebaseAuthService.HasSavedMembership)
        {
            return;
        }

        var newName = PcDisplayNameTextBox.Text.Trim();
        if (newName.Length == 0 || newName.Length > 80 || newName.Any(char.IsControl))
        {
            DeviceActionStatusText.Text = GetString("WindowsDeviceNameInvalid");
            return;
        }

        _groupActionRunning = true;
        UpdateConnectionSettings();

        try
        {
            // The name is stored locally only after the remote rename succeeded, so a failure
            // keeps the old local name.
            await _firebaseAuthService.RenameWindowsDeviceAsync(newName);
            SavePcDisplayName(newName);
            PcDisplayNameTextBox.Text = newName;
            DeviceActionStatusText.Text = GetString("WindowsDeviceRenameSuccess");

            // Waits in 100 ms steps for any device lookup already running, then clears the
            // throttle so the following lookup actually runs and shows the new name.
            while (_deviceNamesLoading && !_mainWindowClosing)
            {
                await Task.Delay(100);
            }
            _nextDeviceRefresh = DateTime.MinValue;
            await LoadCloudDeviceNamesAsync(afterRename: true);
        }
        catch (Exception exception)
        {
            DeviceActionStatusText.Text = string.Format(
                GetString("WindowsDeviceRenameFailed"),
                exception.Message);
        }
        finally
        {
            _groupActionRunning = false;
            UpdateConnectionSettings();
        }
    }

    /// <summary>
    /// Does nothing while another check, a group action, an editor save or a live start runs, or
    /// when no membership is saved. When the service reports that this device was removed, it tears
    /// down sync and resets the UI to the disconnected state.
    /// </summary>
    private async Task CheckMembershipAsync()
    {
        if (_membershipCheckRunning || _mainWindowClosing || _groupActionRunning ||
            _editorSaveRunning || _liveStartRunning ||
            !_firebaseAuthService.HasSavedMembership)
        {
            return;
        }
        _membershipCheckRunning = true;
        _membershipVerificationPending = false;
        var removed = false;
        try
        {
            removed = await _firebaseAuthService.ClearMembershipIfRemovedAsync();
            if (!removed || _mainWindowClosing)
            {
                return;
            }
            // Takes over as the running group action and marks the leave as completed, so that
            // loads, live starts and editor actions stop. It then stops the refresh timer, cancels
            // a pending start and drops the bridge.
            _groupActionRunning = true;
            _groupLeaveCompleted = true;
            _refreshTimer.Stop();
            _liveStartCancellation?.Cancel();
            StopLiveBridge();
            // Polls every 100 ms until the in-flight start, load, device lookup and editor save
            // have finished, and gives up if the window is closing.
            while ((_liveStartRunning || _firebaseLoadRunning || _deviceNamesLoading ||
                    _editorSaveRunning) && !_mainWindowClosing)
            {
                await Task.Delay(100);
            }
            if (_mainWindowClosing)
            {
                return;
            }
            if (_activeEditor is not null)
            {
                CloseEditor();
            }
            await ResetDisconnectedUiAsync(true);
        }
        catch (Exception ex)
        {
            LiveSyncLog("Membership check: " + ex.GetType().Name);
        }
        finally
        {
            _membershipCheckRunning = false;
            // After a removal the group flags are released and the refresh timer is restarted,
            // unless the window is closing. A check that found no removal only lowers its own
            // flag.
            if (removed)
            {
                _groupActionRunning = false;
                _groupLeaveCompleted = false;
                if (!_mainWindowClosing)
                {
                    _refreshTimer.Start();
                    UpdateConnectionSettings();
                }
            }
        }
    }

    /// <summary>
    /// Raises _groupLeaveCompleted first, so that loads starting during the cache-reset awaits bail
    /// out. It then clears the live-sync preparation and backoff, every cached reminder and device
    /// value, and the join inputs. The flag is lowered again at the end.
    /// </summary>
    private async Task ResetDisconnectedUiAsync(bool removed)
    {
        _groupLeaveCompleted = true;
        _liveModePrepared = false;
        _nextLiveAttemptAt = 0;
        _liveRetryDelaySeconds = 5;
        await _firebaseSyncService.ResetCacheAsync();
        await _reminderDataService.ResetCacheAsync();
        ReminderList.ItemsSource = null;
        _widgetReminders.Clear();
        _widgetWindow?.SetReminders(_widgetReminders);
        _lastReminderState = "";
        _anniversaryEmojis.Clear();
        _anniversaryTypesLoaded = false;
        CurrentViewText.Text = GetString(_isSettingsView ? "ViewSettings" : "ViewActive");
        ArchiveButton.Content = GetString("ArchiveButton/Content");
        _isConnectedToGroup = false;
        _isArchiveView = false;
        ArchiveButton.IsEnabled = false;
        AddReminderButton.IsEnabled = false;
        _cachedDeviceNames = null;
        _deviceNamesDisplayState = 0;
        _deviceNamesFailureCount = 0;
        _nextDeviceRefresh = DateTime.MinValue;
        CloudDevicesText.Text = "";
        SettingsDevicesText.Text = "";
        ConnectionStatusText.Text = GetString("MainSettingsNotConnected");
        JoinCodeTextBox.Text = "";
        // Shows "removed" after a membership check and "left" after a voluntary leave.
        // _removedNotice keeps the removed text in use when ApplyLiveLanguage relabels the window
        // later.
        JoinStatusText.Text = GetString(removed ? "WindowsDeviceRemoved" : "WindowsDeviceLeaveSuccess");
        DeviceActionStatusText.Text = "";
        UpdateConnectionSettings();
        _groupLeaveCompleted = false;
        _removedNotice = removed;
        if (removed)
        {
            ConnectionStatusText.Text = GetString("WindowsDeviceRemoved");
        }
    }

    /// <summary>
    /// Asks for confirmation, with Cancel as the default button. The membership and check flags are
    /// read again after the dialog, because they may have changed while it was open.
    /// </summary>
    private async void LeaveGroupButton_Click(
        object sender,
        Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        if (_membershipCheckRunning || _groupActionRunning || !_firebaseAuthService.HasSavedMembership)
        {
            return;
        }

        var confirmation = new ContentDialog
        {
            XamlRoot = AppRoot.XamlRoot,
            RequestedTheme = AppRoot.ActualTheme,
            Title = GetString("WindowsDeviceLeaveConfirmTitle"),
            Content = GetString("WindowsDeviceLeaveConfirmBody"),
            PrimaryButtonText = GetString("WindowsDeviceLeaveConfirmButton"),
            CloseButtonText = GetString("WindowsDeviceCancelButton"),
            DefaultButton = ContentDialogButton.Close
        };

        var result = await confirmation.ShowAsync();
        if (result != ContentDialogResult.Primary || _membershipCheckRunning ||
            !_firebaseAuthService.HasSavedMembership)
        {
            return;
        }

        _groupActionRunning = true;
        UpdateConnectionSettings();
        DeviceActionStatusText.Text = GetString("WindowsDeviceLeaveInProgress");

        try
        {
            // Stops refreshes and live sync, then waits in 100 ms steps for a running start, load
            // or device lookup before leaving the group remotely.
            _refreshTimer.Stop();
            _liveStartCancellation?.Cancel();
            StopLiveBridge();
            while (_liveStartRunning || _firebaseLoadRunning || _deviceNamesLoading)
            {
                await Task.Delay(100);
            }

            await _firebaseAuthService.LeaveGroupWindowsAsync();
            await ResetDisconnectedUiAsync(false);
        }
        catch (Exception exception)
        {
            DeviceActionStatusText.Text = string.Format(
                GetString("WindowsDeviceLeaveFailed"),
                exception.Message);

            // When the leave fails, the connection state goes back to whatever the saved
            // membership says.
            _isConnectedToGroup = _firebaseAuthService.HasSavedMembership;
        }
        finally
        {
            // The refresh timer is restarted in every case. If membership is still saved and no
            // bridge exists, as after a failed leave, the backoff is cleared and live sync is
            // restarted.
            _groupActionRunning = false;
            _refreshTimer.Start();
            if (_firebaseAuthService.HasSavedMembership && _liveBridge is null)
            {
                _nextLiveAttemptAt = 0;
                _ = StartLiveAsync();
            }
            UpdateConnectionSettings();
        }
    }

    /// <summary>
    /// One of "system", "light" or "dark"; LoadThemePreference accepts nothing else.
    /// </summary>
    private string _themePreference = "system";

    /// <summary>
    /// Only the three known values are accepted. A missing, unreadable or unknown value leaves
    /// "system".
    /// </summary>
    private void LoadThemePreference()
    {
        try
        {
            if (File.Exists(ThemeSettingsFile))
            {
                var saved = JsonSerializer.Deserialize<string>(File.ReadAllText(ThemeSettingsFile));

                if (saved is "light" or "dark" or "system")
                {
                    _themePreference = saved;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// "system", or any other value, maps to ElementTheme.Default, which follows the app's theme.
    /// The widget receives the raw preference string.
    /// </summary>
    private void ApplyTheme()
    {
        AppRoot.RequestedTheme = _themePreference switch
        {
            "light" => ElementTheme.Light,
            "dark" => ElementTheme.Dark,
            _ => ElementTheme.Default
        };

        UpdateTitleBar();
        _widgetWindow?.ApplyTheme(_themePreference);
    }

    /// <summary>
    /// Uses the resolved ActualTheme, so the "system" preference still gets a concrete colour set.
    /// Dark uses RGB 32 for the background and 55 for hover and pressed buttons. Light uses 243 and
    /// 225. The inactive button foreground copies the inactive title foreground.
    /// </summary>
    private void UpdateTitleBar()
    {
        if (!AppWindowTitleBar.IsCustomizationSupported())
        {
            return;
        }

        var actualDark = AppRoot.ActualTheme == ElementTheme.Dark;
        var backgroundColor = actualDark
            ? Windows.UI.Color.FromArgb(255, 32, 32, 32)
            : Windows.UI.Color.FromArgb(255, 243, 243, 243);
        var foregroundColor = actualDark
            ? Microsoft.UI.Colors.White
            : Microsoft.UI.Colors.Black;
        var buttonHoverColor = actualDark
            ? Windows.UI.Color.FromArgb(255, 55, 55, 55)
            : Windows.UI.Color.FromArgb(255, 225, 225, 225);

        var titleBar = AppWindow.TitleBar;

        titleBar.BackgroundColor = backgroundColor;
        titleBar.ForegroundColor = foregroundColor;
        titleBar.InactiveBackgroundColor = backgroundColor;
        titleBar.InactiveForegroundColor = actualDark
            ? Microsoft.UI.Colors.LightGray
            : Microsoft.UI.Colors.DimGray;

        titleBar.ButtonBackgroundColor = backgroundColor;
        titleBar.ButtonForegroundColor = foregroundColor;
        titleBar.ButtonInactiveBackgroundColor = backgroundColor;
        titleBar.ButtonInactiveForegroundColor = titleBar.InactiveForegroundColor;
        titleBar.ButtonHoverBackgroundColor = buttonHoverColor;
        titleBar.ButtonHoverForegroundColor = foregroundColor;
        titleBar.ButtonPressedBackgroundColor = buttonHoverColor;
        titleBar.ButtonPressedForegroundColor = foregroundColor;
    }

    /// <summary>
    /// The theme is applied before it is saved, so a failed write still changes the theme for this
    /// session.
    /// </summary>
    private void SetTheme(string preference)
    {
        _themePreference = preference;
        ApplyTheme();

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ThemeSettingsFile)!);
            File.WriteAllText(ThemeSettingsFile, JsonSerializer.Serialize(preference));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds the flyout anew on every click, so labels follow the current language and the check
    /// mark follows the current preference.
    /// </summary>
    private void ThemeButton_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        var menu = new MenuFlyout();

        foreach (var (value, label) in new[]
        {
            ("system", "MainThemeSystem"),
            ("light", "MainThemeLight"),
            ("dark", "MainThemeDark")
        })
        {
            var item = new ToggleMenuFlyoutItem
            {
                Text = GetString(label),
                IsChecked = _themePreference == value
            };

            // Each handler captures its own iteration's value, so each item sets its own theme.
            item.Click += (_, _) => SetTheme(value);

            menu.Items.Add(item);
        }

        menu.ShowAt(ThemeButton);
    }

    /// <summary>
    /// Busy flag for every editor action that writes to the cloud: save, complete and delete.
    /// Cancel, other editor actions, language switches and membership checks respect it.
    /// </summary>
    private bool _editorSaveRunning;
    private bool _editingExistingReminder;
    private ReminderEditorDialog? _activeEditor;
    /// <summary>
    /// The reminder the editor was opened with, or null for a new one. The complete, delete and
    /// share actions compare its SyncId after awaits to confirm the same reminder is still open.
    /// </summary>
    private ReminderItem? _existingEditorReminder;
    private bool _firebaseLoadRunning;
    private bool _deviceNamesLoading;
    private int _deviceNamesFailureCount;
    /// <summary>
    /// DateTime.MinValue lets the next device lookup run immediately.
    /// </summary>
    private DateTime _nextDeviceRefresh = DateTime.MinValue;
    private string _lastReminderState = "";
    private bool _anniversaryTypesLoaded;
    /// <summary>
    /// Type SyncId to emoji, seeded with entries for the three "default-" ids. Loaded cloud types
    /// and saved custom types add or overwrite entries, and deleting a custom type removes its
    /// entry.
    /// </summary>
    private readonly Dictionary<string, string> _anniversaryEmojis =
        new(StringComparer.Ordinal)
        {
            ["default-birthday"] = "\U0001F382",
            ["default-wedding"] = "\U0001F48D",
            ["default-memorial"] = "\U0001F56F\uFE0F"
        };
    private bool _membershipCheckRunning;
    private bool _removedNotice;
    /// <summary>
    /// Environment.TickCount64 milliseconds before which LiveRetryTimer_Tick will not start another
    /// membership check.
    /// </summary>
    private long _nextMembershipCheck;
    /// <summary>
    /// Set when the token fetch returns 401 or 403, and cleared by a successful fetch or when a
    /// membership check starts.
    /// </summary>
    private bool _membershipVerificationPending;
private void ReminderCard_Tapped(
    object sender,
    Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
{
    // Taps are ignored while an editor is open or a save or group action runs. Otherwise the
    // tapped card's DataContext supplies the reminder to edit.
    if (_activeEditor is not null ||
        _editorSaveRunning ||
        _groupActionRunning)
    {
        return;
    }

    if (sender is not FrameworkElement card)
    {
        return;
    }

    if (card.DataContext is not ReminderItem reminder)
    {
        return;
    }

    OpenReminderEditor(reminder);
}

/// <summary>
/// Opens an empty editor. OpenReminderEditor only refuses when an editor or overlay is already
/// showing.
/// </summary>
private void AddReminderButton_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
{
    OpenReminderEditor(null);
}

/// <summary>
/// Refuses a second editor while one is active or the overlay is visible. Delete, complete and
/// share are shown only when an existing reminder is being edited. The overlay is made visible
/// before PositionEditorInitially so that its measured size is available.
/// </summary>
private async void OpenReminderEditor(ReminderItem? existing)
{
    if (_activeEditor is not null || EditorOverlay.Visibility == Microsoft.UI.Xaml.Visibility.Visible)
    {
        return;
    }

    var dialog = new ReminderEditorDialog();
    _editingExistingReminder = existing is not null;
    _existingEditorReminder = existing;
    EditorHeaderText.Text = GetString(existing is null ? "EditorHeader.Text" : "EditorEditHeader");
    if (existing is not null)
    {
        dialog.LoadExistingReminder(existing);
    }
    _activeEditor = dialog;

    EditorHost.Children.Clear();
    EditorHost.Children.Add(dialog);
    EditorSaveButton.IsEnabled = true;

    EditorDeleteButton.Visibility = existing is null
        ? Microsoft.UI.Xaml.Visibility.Collapsed
        : Microsoft.UI.Xaml.Visibility.Visible;
    EditorCompleteButton.Visibility = existing is null
        ? Microsoft.UI.Xaml.Visibility.Collapsed
        : Microsoft.UI.Xaml.Visibility.Visible;
    EditorShareButton.Visibility = existing is null
        ? Microsoft.UI.Xaml.Visibility.Collapsed
        : Microsoft.UI.Xaml.Visibility.Visible;
    ToolTipService.SetToolTip(EditorShareButton, GetString("ReminderShareAction"));
    ToolTipService.SetToolTip(EditorCompleteButton, GetString("ReminderCompleteAction"));
    ToolTipService.SetToolTip(EditorDeleteButton, GetString("ReminderDeleteAction"));

    EditorOverlay.Visibility = Microsoft.UI.Xaml.Visibility.Visible;

    PositionEditorInitially();
    // The dialog calls this to delete a custom anniversary type. On success, the cached emoji is
    // removed and the types are marked for reload on the next reminder load.
    dialog.DeleteCloudAnniversaryTypeAsync = async customId =>
    {
        var deleted = await _firebaseSyncService.DeleteCustomAnniversaryTypeIfUnusedAsync(customId);
        if (deleted)
        {
            _anniversaryEmojis.Remove(customId);
            _anniversaryTypesLoaded = false;
        }

        return deleted;
    };

    try
    {
        var cloudTypes = await _firebaseSyncService.GetAnniversaryTypesAsync();

        // The user may have closed or replaced the editor during the fetch, so results and errors
        // are applied only to the dialog that is still active.
        if (_activeEditor == dialog)
        {
            dialog.MergeCloudAnniversaryTypes(cloudTypes);
        }
    }
    catch (Exception exception)
    {
        if (_activeEditor == dialog)
        {
            dialog.ShowSaveError(string.Format(
                GetString("MainAnniversaryTypesLoadFailed"),
                exception.Message));
        }
    }
}

/// <summary>
/// Save and cancel are disabled while the write runs. An error leaves the editor open with the
/// message shown in it, and the finally block re-enables the buttons.
/// </summary>
private async void EditorSaveButton_Click(
    object sender,
    Microsoft.UI.Xaml.RoutedEventArgs e)
{
    var dialog = _activeEditor;
    if (dialog is null || _editorSaveRunning)
    {
        return;
    }

    _editorSaveRunning = true;
    EditorSaveButton.IsEnabled = false;
    EditorCancelButton.IsEnabled = false;

    try
    {
        var reminder = dialog.CreateSimpleReminder(_editingExistingReminder);
        // The dialog builds a fresh item, so the sync id, enabled flag, last trigger time and
        // snooze time are copied from the original so an update does not reset them.
        if (_existingEditorReminder is not null)
        {
            reminder.SyncId = _existingEditorReminder.SyncId;
            reminder.Enabled = _existingEditorReminder.Enabled;
            reminder.LastTriggeredAt = _existingEditorReminder.LastTriggeredAt;
            reminder.SnoozedUntil = _existingEditorReminder.SnoozedUntil;
        }
        var custom = dialog.SelectedCustomAnniversary;
        if (custom is not null)
        {
            // A selected custom anniversary type is created or updated in the cloud before the
            // reminder that refers to it is written.
            await _firebaseSyncService.EnsureCustomAnniversaryTypeAsync(
                custom.Value.Id,
                custom.Value.Name,
                custom.Value.Emoji,
                custom.Value.SortOrder);
        }

        if (_editingExistingReminder)
        {
            await _firebaseSyncService.UpdateReminderAsync(reminder);
        }
        else
        {
            await _firebaseSyncService.CreateReminderAsync(reminder);
        }

        // The new emoji is cached right away and the types are marked for reload, so the next load
        // shows it even before the cloud types are fetched again.
        if (custom is not null)
        {
            _anniversaryEmojis[custom.Value.Id] = custom.Value.Emoji;
            _anniversaryTypesLoaded = false;
        }
        CloseEditor();
    }
    catch (Exception exception)
    {
        dialog.ShowSaveError(exception.Message);
    }
    finally
    {
        _editorSaveRunning = false;
        EditorSaveButton.IsEnabled = true;
        EditorCancelButton.IsEnabled = true;
    }
}

/// <summary>
/// Completes the reminder after a confirmation. After the dialog, it goes ahead only if the same
/// editor and the same reminder are still open, and while it runs it disables every editor button.
/// </summary>
private async void EditorCompleteButton_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
{
    var reminder = _existingEditorReminder;
    if (reminder is null ||
        _activeEditor is not { } dialog ||
        _editorSaveRunning || _groupActionRunning)
    {
        return;
    }

    var confirmation = new ContentDialog
    {
        XamlRoot = AppRoot.XamlRoot,
        RequestedTheme = AppRoot.ActualTheme,
        Title = GetString("ReminderCompleteConfirmTitle"),
        Content = string.Format(
            GetString("ReminderCompleteConfirmBody"),
            reminder.Title),
        PrimaryButtonText = GetString("ReminderCompleteAction"),
        CloseButtonText = GetString("WindowsDeviceCancelButton"),
        DefaultButton = ContentDialogButton.Close
    };

    var result = await confirmation.ShowAsync();
    if (result != ContentDialogResult.Primary ||
        _activeEditor != dialog ||
        _existingEditorReminder?.SyncId != reminder.SyncId)
    {
        return;
    }

    _editorSaveRunning = true;
    EditorCompleteButton.IsEnabled = false;
    EditorDeleteButton.IsEnabled = false;
    EditorSaveButton.IsEnabled = false;
    EditorCancelButton.IsEnabled = false;
    try
    {
        // A repeating reminder is completed at its next occurrence from NextReminderCalculator. A
        // one-off reminder uses Unix milliseconds one minute in the past; for example, now
        // 1,000,000,000,000 gives 999,999,940,000.
        var completionTime = reminder.RepeatType != "NONE"
            ? NextReminderCalculator.CalculateNext(reminder)
            : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 60_000L;

        await _firebaseSyncService.CompleteReminderAsync(
            reminder.SyncId,
            completionTime);
        CloseEditor();
    }
    catch (Exception exception)
    {
        dialog.ShowSaveError(exception.Message);
    }
    finally
    {
        _editorSaveRunning = false;
        EditorCompleteButton.IsEnabled = true;
        EditorDeleteButton.IsEnabled = true;
        EditorSaveButton.IsEnabled = true;
        EditorCancelButton.IsEnabled = true;
    }
}

/// <summary>
/// Deletes the reminder after a confirmation that defaults to Cancel, checking again after the
/// dialog that the same editor and reminder are open. On failure the editor stays open with the
/// message.
/// </summary>
private async void EditorDeleteButton_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
{
    var reminder = _existingEditorReminder;
    if (reminder is null ||
        _activeEditor is not { } dialog ||
        _editorSaveRunning || _groupActionRunning)
    {
        return;
    }

    var confirmation = new ContentDialog
    {
        XamlRoot = AppRoot.XamlRoot,
        RequestedTheme = AppRoot.ActualTheme,
        Title = GetString("ReminderDeleteConfirmTitle"),
        Content = string.Format(
            GetString("ReminderDeleteConfirmBody"),
            reminder.Title),
        PrimaryButtonText = GetString("ReminderDeleteAction"),
        CloseButtonText = GetString("WindowsDeviceCancelButton"),
        DefaultButton = ContentDialogButton.Close
    };

    var result = await confirmation.ShowAsync();
    if (result != ContentDialogResult.Primary ||
        _activeEditor != dialog ||
        _existingEditorReminder?.SyncId != reminder.SyncId)
    {
        return;
    }

    _editorSaveRunning = true;
    EditorDeleteButton.IsEnabled = false;
    EditorSaveButton.IsEnabled = false;
    EditorCancelButton.IsEnabled = false;
    try
    {
        await _firebaseSyncService.DeleteReminderAsync(reminder.SyncId);
        CloseEditor();
    }
    catch (Exception exception)
    {
        dialog.ShowSaveError(exception.Message);
    }
    finally
    {
        _editorSaveRunning = false;
        EditorDeleteButton.IsEnabled = true;
        EditorSaveButton.IsEnabled = true;
        EditorCancelButton.IsEnabled = true;
    }
}

/// <summary>
/// Copies a share text for the reminder to the clipboard, then confirms with a dialog. Only the
/// share button is disabled while this runs, and any error is shown in the editor if it is still
/// open.
/// </summary>
private async void EditorShareButton_Click(
    object sender,
    Microsoft.UI.Xaml.RoutedEventArgs e)
{
    var reminder = _existingEditorReminder;
    if (reminder is null ||
        _activeEditor is not { } dialog ||
        _editorSaveRunning || _groupActionRunning)
    {
        return;
    }

    EditorShareButton.IsEnabled = false;

    try
    {
        string? anniversaryTypeName = null;
        string? anniversaryEmoji = null;
        var anniversaryDefault = false;

        // For anniversary reminders, the type's name, emoji and default flag come from the cloud
        // type with a matching SyncId. If no cloud type matches, only the three default ids have
        // built-in values and any other id throws into the catch below.
        if (reminder.ReminderType == "ANNIVERSARY" &&
            !string.IsNullOrWhiteSpace(reminder.AnniversaryTypeSyncId))
        {
            var documents =
                await _firebaseSyncService.GetAnniversaryTypesAsync();

            var selected = documents.FirstOrDefault(
                document =>
                    document.SyncId ==
                    reminder.AnniversaryTypeSyncId);

            if (selected is not null)
            {
                var fields = selected.Fields;

                anniversaryTypeName =
                    ReadString(fields, "name");

                anniversaryEmoji =
                    ReadString(fields, "emoji");

                // True only when isDefault.booleanValue exists and is true. GetBoolean throws on a
                // non-boolean value, which ends up as an error in the editor.
                anniversaryDefault =
                    fields.TryGetProperty(
                        "isDefault",
                        out var isDefaultValue) &&
                    isDefaultValue.TryGetProperty(
                        "booleanValue",
                        out var booleanValue) &&
                    booleanValue.GetBoolean();
            }
            else
            {
                (
                    anniversaryTypeName,
                    anniversaryEmoji,
                    anniversaryDefault
                ) = reminder.AnniversaryTypeSyncId switch
                {
                    "default-birthday" => (
                        "Geburtstag",
                        "🎂",
                        true),

                    "default-wedding" => (
                        "Hochzeitstag",
                        "💍",
                        true),

                    "default-memorial" => (
                        "Todestag",
                        "🕯️",
                        true),

                    _ => throw new InvalidOperationException(
                        "Jahrestagsart konnte nicht geladen werden.")
                };
            }
        }

        var shareText = ReminderShareLink.Create(
            reminder,
            anniversaryTypeName,
            anniversaryEmoji,
            anniversaryDefault);

        var package = new global::Windows.ApplicationModel.DataTransfer.DataPackage();
        package.SetText(shareText);
        global::Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(
            package);
        // Flush keeps the copied text on the clipboard after this app exits.
        global::Windows.ApplicationModel.DataTransfer.Clipboard.Flush();

        var confirmation = new ContentDialog
        {
            XamlRoot = AppRoot.XamlRoot,
            RequestedTheme = AppRoot.ActualTheme,
            Title = GetString("ReminderShareAction"),
            Content = GetString("ReminderShareCopied"),
            CloseButtonText = GetString("WindowsDeviceCancelButton")
        };

        await confirmation.ShowAsync();
    }
    catch (Exception exception)
    {
        if (_activeEditor == dialog)
        {
            dialog.ShowSaveError(exception.Message);
        }
    }
    finally
    {
        EditorShareButton.IsEnabled = true;
    }
}

/// <summary>
/// Hides the overlay, removes the dialog and resets every per-editor field and button. The drag
/// flag is cleared too, in case the editor closes in the middle of a drag.
/// </summary>
private void CloseEditor()
{
    _editorDragActive = false;
    EditorOverlay.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
    EditorHost.Children.Clear();
    _activeEditor = null;
    _editingExistingReminder = false;
    _existingEditorReminder = null;
    EditorDeleteButton.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
    EditorCompleteButton.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
    EditorShareButton.Visibility =
        Microsoft.UI.Xaml.Visibility.Collapsed;
    EditorHeaderText.Text = GetString("EditorHeader.Text");
}

private bool _editorDragActive;
/// <summary>
/// Pointer position in EditorCanvas coordinates at the start of a drag. The two values below are
/// the panel's position at that moment.
/// </summary>
private Windows.Foundation.Point _editorDragPointerStart;
private double _editorDragStartLeft;
private double _editorDragStartTop;
/// <summary>
/// Current clamped panel position, kept so that drags and overlay resizes start from the latest
/// position.
/// </summary>
private double _editorLeft;
private double _editorTop;

/// <summary>
/// Reads fields in typed-value form, where each field is an object holding a "stringValue" member.
/// It returns null when either level is missing, and GetString throws when the value is not a
/// string.
/// </summary>
private static string? ReadString(
    System.Text.Json.JsonElement fields,
    string key)
{
    return fields.TryGetProperty(key, out var field) &&
           field.TryGetProperty("stringValue", out var value)
        ? value.GetString()
        : null;
}

/// <summary>
/// UpdateLayout makes the overlay's ActualWidth and ActualHeight current right after it becomes
/// visible. The panel keeps an 8 px margin on each side, within 200 to 720 px wide and 160 to 700
/// px high. A 1000×700 overlay gives a 720×684 panel at left 140, top 8.
/// </summary>
private void PositionEditorInitially()
{
    EditorOverlay.UpdateLayout();

    EditorPanel.Width = Math.Min(
        720.0,
        Math.Max(200.0, EditorOverlay.ActualWidth - 16.0));

    EditorPanel.Height = Math.Min(
        700.0,
        Math.Max(160.0, EditorOverlay.ActualHeight - 16.0));

    EditorPanel.UpdateLayout();

    SetEditorPosition(
        (EditorOverlay.ActualWidth - EditorPanel.Width) / 2.0,
        (EditorOverlay.ActualHeight - EditorPanel.Height) / 2.0);
}

/// <summary>
/// Cancelling is blocked while a save, complete or delete is running.
/// </summary>
private void EditorCancelButton_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
{
    if (_editorSaveRunning)
    {
        return;
    }

    CloseEditor();
}

/// <summary>
/// Keeps the panel fully inside the overlay. For example, a 1000 px overlay with a 720 px panel
/// gives maxLeft 280, so a left of 300 becomes 280 and a left of -20 becomes 0. A panel wider than
/// the overlay is pinned at 0.
/// </summary>
private void SetEditorPosition(double left, double top)
{
    var maxLeft = Math.Max(0.0, EditorOverlay.ActualWidth - EditorPanel.Width);
    var maxTop = Math.Max(0.0, EditorOverlay.ActualHeight - EditorPanel.Height);

    _editorLeft = Math.Clamp(left, 0.0, maxLeft);
    _editorTop = Math.Clamp(top, 0.0, maxTop);

    Microsoft.UI.Xaml.Controls.Canvas.SetLeft(EditorPanel, _editorLeft);
    Microsoft.UI.Xaml.Controls.Canvas.SetTop(EditorPanel, _editorTop);
}

/// <summary>
/// Only the left button starts a drag. The start point and position are recorded, and the event is
/// marked handled only when the pointer capture succeeded.
/// </summary>
private void EditorDragHandle_PointerPressed(
    object sender,
    Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
{
    var point = e.GetCurrentPoint(EditorCanvas);
    if (!point.Properties.IsLeftButtonPressed)
    {
        return;
    }

    _editorDragPointerStart = point.Position;
    _editorDragStartLeft = _editorLeft;
    _editorDragStartTop = _editorTop;
    _editorDragActive = EditorDragHandle.CapturePointer(e.Pointer);
    if (_editorDragActive)
    {
        e.Handled = true;
    }
}

private void EditorDragHandle_PointerMoved(
    object sender,
    Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
{
    if (!_editorDragActive)
    {
        return;
    }

    // The new position is the drag's starting position plus the pointer's movement since the
    // press. For example, a start left of 140 with the pointer moving from x 50 to x 80 gives 170
    // before clamping.
    var point = e.GetCurrentPoint(EditorCanvas).Position;
    var nextLeft = _editorDragStartLeft + point.X - _editorDragPointerStart.X;
    var nextTop = _editorDragStartTop + point.Y - _editorDragPointerStart.Y;

    SetEditorPosition(nextLeft, nextTop);
    e.Handled = true;
}

/// <summary>
/// Ends the drag and releases the capture. Losing the capture on its own also clears the flag in
/// PointerCaptureLost.
/// </summary>
private void EditorDragHandle_PointerReleased(
    object sender,
    Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
{
    _editorDragActive = false;
    EditorDragHandle.ReleasePointerCapture(e.Pointer);
}

private void EditorDragHandle_PointerCanceled(
    object sender,
    Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
{
    _editorDragActive = false;
    EditorDragHandle.ReleasePointerCapture(e.Pointer);
}

private void EditorDragHandle_PointerCaptureLost(
    object sender,
    Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
{
    _editorDragActive = false;
}

/// <summary>
/// Only reacts while the editor is visible. It resizes the panel with the same limits as
/// PositionEditorInitially and then clamps the existing position again instead of centering the
/// panel.
/// </summary>
private void EditorOverlay_SizeChanged(
    object sender,
    Microsoft.UI.Xaml.SizeChangedEventArgs e)
{
    if (EditorOverlay.Visibility != Microsoft.UI.Xaml.Visibility.Visible)
    {
        return;
    }

    EditorPanel.Width = Math.Min(
        720.0,
        Math.Max(200.0, e.NewSize.Width - 16.0));

    EditorPanel.Height = Math.Min(
        700.0,
        Math.Max(160.0, e.NewSize.Height - 16.0));

    SetEditorPosition(_editorLeft, _editorTop);
}
}
