/*
 * On launch, sets the active language before creating the main window, then shows that window
 * unless the process got --autostart and the window's StartMinimizedWithWindows is set.
 */
using Microsoft.UI.Xaml;

namespace SimpleReminder;

public partial class App : Application
{
    private MainWindow? _window;

    public App()
    {
        InitializeComponent();
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        SetActiveLanguage(GetLanguagePreference());
        _window = new MainWindow();

        if (Environment.GetCommandLineArgs().Contains("--autostart") &&
            _window.StartMinimizedWithWindows)
        {
            _window.HideForAutostart();
        }
        else
        {
            _window.Activate();
        }
    }
}
