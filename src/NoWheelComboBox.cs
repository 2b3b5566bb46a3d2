using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace SimpleReminder;

/// <summary>
/// Use this instead of ComboBox where scrolling over a closed list must leave the selection
/// unchanged.
/// </summary>
public sealed class NoWheelComboBox : ComboBox
{
    protected override void OnPointerWheelChanged(PointerRoutedEventArgs e)
    {
        // فهرست کشویی بسته است → رویداد چرخ ماوس را ببلعیم
        // تا ComboBox مقدار انتخابی را عوض نکند.
        if (!IsDropDownOpen)
        {
            e.Handled = true;
            return;
        }
        // فهرست کشویی باز است → رفتار پیش‌فرض چرخ ماوس اجرا شود.
        base.OnPointerWheelChanged(e);
    }
}
