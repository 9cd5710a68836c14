/*
 * Switches on the application-wide wait cursor for the life of a using block and restores the
 * setting it found on Dispose. SetWaitCursor sends a message to the active form's handle after
 * each real change.
 */
using System;
using System.Windows.Forms;

public sealed class WaitCursorScope : IDisposable
{
    // An inner scope gives back the state it found, so an outer scope keeps its wait cursor.
    private readonly bool previous = Application.UseWaitCursor;

    public WaitCursorScope()
    {
        SetWaitCursor(true);
    }

    public void Dispose()
    {
        SetWaitCursor(previous);
    }

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

    public static bool IsWaitCursorShown()
    {
        return Application.UseWaitCursor;
    }

    public static void SetWaitCursor(bool value)
    {
        // Returns early when nothing changes, so no message is sent.
        if (value == Application.UseWaitCursor)
            return;
        Application.UseWaitCursor = value;
        var form = Form.ActiveForm;
        if (form != null)
        {
            // Only the active form receives the message; other open forms do not.
            SendMessage(form.Handle, 0x20, form.Handle, (IntPtr)1);
        }
    }
}
