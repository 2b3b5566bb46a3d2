using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Controls;

namespace SimpleReminder;

/// <summary>The widget's resize corner: a Grid subclass, because only a subclass can set the pointer cursor.</summary>
public sealed class WidgetResizeGrip : Grid
{
    public WidgetResizeGrip()
    {
        ProtectedCursor = InputSystemCursor.Create(InputSystemCursorShape.SizeNorthwestSoutheast);
    }
}
