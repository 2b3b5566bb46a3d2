/*
 * A small borderless window that lists enabled, non-deleted reminders. The user moves it by
 * dragging the header bar and resizes it with a corner grip. Its position and size are read from a
 * JSON file in local app data at construction and written back when it closes; any file or JSON
 * error is ignored. Clicks on the add button or on a list item are raised as events for the owner
 * to handle.
 */
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.Graphics;

namespace SimpleReminder;

public sealed partial class WidgetWindow : Window
{
    /// <summary>
    /// Lower bounds applied both when restoring saved settings and while resizing.
    /// </summary>
    private const int MinimumWidth = 220;
    private const int MinimumHeight = 160;

    private static readonly string WidgetSettingsFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SimpleReminder",
        "widget_settings.json");

    private bool _moving;
    private bool _resizing;
    private PointInt32 _pointerStart;
    private RectInt32 _boundsStart;

    /// <summary>
    /// Screen coordinates from GetCursorPos do not shift as the window moves under the pointer, so
    /// drag offsets stay consistent.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool GetCursorPos(out PointInt32 point);

    public WidgetWindow()
    {
        InitializeComponent();
        Closed += (_, _) => SaveWidgetSettings();
        AppWindow.Title = "SimpleReminder Plus";

        if (AppWindow.Presenter is OverlappedPresenter presenter)
        {
            presenter.SetBorderAndTitleBar(false, false);
            presenter.IsMaximizable = false;
            presenter.IsMinimizable = false;
        }

        try
        {
            // The saved position is used as is; only width and height are clamped. A missing file,
            // bad JSON or null result falls through to the default 320 by 420 size.
            if (File.Exists(WidgetSettingsFile) &&
                JsonSerializer.Deserialize<WidgetSettings>(File.ReadAllText(WidgetSettingsFile)) is { } saved)
            {
                AppWindow.MoveAndResize(new RectInt32(
                    saved.X,
                    saved.Y,
                    Math.Max(MinimumWidth, saved.Width),
                    Math.Max(MinimumHeight, saved.Height)));
                // Skips the default size.
                return;
            }
        }
        catch (Exception)
        {
        }

        AppWindow.Resize(new SizeInt32(320, 420));
    }

    public event Action? AddReminderRequested;

    public event Action<string>? EditReminderRequested;

    public void ApplyTheme(string preference)
    {
        WidgetRoot.RequestedTheme = preference switch
        {
            "light" => ElementTheme.Light,
            "dark" => ElementTheme.Dark,
            _ => ElementTheme.Default
        };
    }

    public void SetReminders(List<ReminderItem> reminders)
    {
        // Texts are set on every call, so they pick up the current language.
        HeaderText.Text = LiveLanguageResources.Get("WidgetTitle");
        ToolTipService.SetToolTip(AddButton, LiveLanguageResources.Get("WidgetAddReminder"));
        EmptyText.Text = LiveLanguageResources.Get("WidgetEmpty");

        // The list shows only enabled, non-deleted reminders, in the order given.
        var upcoming = reminders.Where(r => r.Enabled && !r.Deleted).ToList();
        ReminderList.ItemsSource = upcoming;
        EmptyText.Visibility = upcoming.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    public void SaveWidgetSettings()
    {
        try
        {
            // Creates the folder first, since WriteAllText fails if it is missing; any error is
            // ignored.
            Directory.CreateDirectory(Path.GetDirectoryName(WidgetSettingsFile)!);
            File.WriteAllText(
                WidgetSettingsFile,
                JsonSerializer.Serialize(new WidgetSettings(
                    AppWindow.Position.X,
                    AppWindow.Position.Y,
                    AppWindow.Size.Width,
                    AppWindow.Size.Height)));
        }
        catch (Exception)
        {
        }
    }

    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
        AddReminderRequested?.Invoke();
    }

    private void ReminderList_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is ReminderItem reminder)
        {
            EditReminderRequested?.Invoke(reminder.SyncId);
        }
    }

    private void HeaderBar_PointerPressed(object sender, PointerRoutedEventArgs e) => BeginDrag(HeaderBar, e, moving: true);

    private void ResizeGrip_PointerPressed(object sender, PointerRoutedEventArgs e) => BeginDrag(ResizeGrip, e, moving: false);

    private void HeaderBar_PointerMoved(object sender, PointerRoutedEventArgs e) => ContinueDrag();

    private void ResizeGrip_PointerMoved(object sender, PointerRoutedEventArgs e) => ContinueDrag();

    /// <summary>
    /// Starts only for a left-button press whose pointer capture succeeds and whose cursor position
    /// can be read. It records the starting screen point and window bounds, and each later move is
    /// applied as an offset from these.
    /// </summary>
    private void BeginDrag(UIElement element, PointerRoutedEventArgs e, bool moving)
    {
        if (!e.GetCurrentPoint(element).Properties.IsLeftButtonPressed ||
            !element.CapturePointer(e.Pointer) ||
            !GetCursorPos(out _pointerStart))
        {
            return;
        }

        _boundsStart = new RectInt32(AppWindow.Position.X, AppWindow.Position.Y, AppWindow.Size.Width, AppWindow.Size.Height);
        _moving = moving;
        _resizing = !moving;
        e.Handled = true;
    }

    private void ContinueDrag()
    {
        if ((!_moving && !_resizing) || !GetCursorPos(out var pointer))
        {
            return;
        }

        // For example, a press at (100,100) and a move to (130,90) on a 300 by 400 window resize
        // it to 330 by 390. Dragging the grip 200 pixels left from a width of 300 stops at 220.
        var dx = pointer.X - _pointerStart.X;
        var dy = pointer.Y - _pointerStart.Y;
        if (_moving)
        {
            AppWindow.Move(new PointInt32(_boundsStart.X + dx, _boundsStart.Y + dy));
        }
        else
        {
            AppWindow.Resize(new SizeInt32(
                Math.Max(MinimumWidth, _boundsStart.Width + dx),
                Math.Max(MinimumHeight, _boundsStart.Height + dy)));
        }
    }

    private void Drag_PointerReleased(object sender, PointerRoutedEventArgs e)
    {
        // Clearing both flags makes later pointer moves without a press do nothing.
        _moving = false;
        _resizing = false;
        ((UIElement)sender).ReleasePointerCapture(e.Pointer);
    }

    /// <summary>
    /// Shape of the JSON saved in the settings file.
    /// </summary>
    private sealed record WidgetSettings(int X, int Y, int Width, int Height);
}
