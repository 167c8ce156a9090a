// Stands in for the AndHUD library (namespace-less here, as 001 names it bare): the HUD and its toasts go
// to the display, which the text screen prints. The mask is JALRANO.Client.Droid.MaskType, taken as an Enum.
using System;
using System.Threading;
using Android.Content;
using Android.Headless;

public sealed class AndHUD
{
    public static AndHUD Shared { get; } = new AndHUD();
    int generation;
    Timer timer;

    public void Show(Context context, string status = null, int progress = -1, Enum maskType = null, TimeSpan? timeout = null)
    {
        var text = (status ?? "") + (progress >= 0 ? " " + progress + "%" : "");
        Open(text.Trim().Length == 0 ? "(busy)" : text.Trim(), timeout);
    }

    public void ShowSuccessWithStatus(Context context, string status, Enum maskType = null, TimeSpan? timeout = null)
    { Display.Transient("hud success: " + status); Open("✓ " + status, timeout ?? TimeSpan.FromSeconds(2)); }

    public void ShowErrorWithStatus(Context context, string status, Enum maskType = null, TimeSpan? timeout = null)
    { Display.Transient("hud error: " + status); Open("✗ " + status, timeout ?? TimeSpan.FromSeconds(2)); }

    public void ShowToast(Context context, string status, Enum maskType = null, TimeSpan? timeout = null)
        => Display.Transient("toast: " + status);

    public void Dismiss(Context context = null) { Interlocked.Increment(ref generation); Display.DismissHud(); }

    void Open(string text, TimeSpan? timeout)
    {
        var g = Interlocked.Increment(ref generation);
        Display.ShowHud(text);
        if (timeout is TimeSpan t)
            timer = new Timer(_ => { if (Volatile.Read(ref generation) == g) Display.DismissHud(); }, null, t, Timeout.InfiniteTimeSpan);
    }
}
