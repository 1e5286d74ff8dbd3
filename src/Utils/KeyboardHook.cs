namespace BrineTor.Utils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;

    /// <summary>
    /// A system-wide hot key registered on a window's handle; pressing it raises HotKeyPressed.
    /// </summary>
    internal class KeyboardHook
    {
        private const int WmHotKey = 0x0312;
        private static int _lastId;
        private readonly int _id;

        public KeyboardHook(ModifierKeys modifierKeys, System.Windows.Forms.Keys key, Window window)
        {
            _id = ++_lastId;
            // The hook is built in the window's constructor, before it has a handle of its own:
            // the key is registered when the window's first Show() creates one.
            window.SourceInitialized += (sender, e) =>
            {
                var handle = new WindowInteropHelper(window).Handle;
                HwndSource.FromHwnd(handle).AddHook(WndProc);
                RegisterHotKey(handle, _id, (uint)modifierKeys, (uint)key);
            };
        }

        public event Action<KeyboardHook> HotKeyPressed;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmHotKey && wParam.ToInt32() == _id && HotKeyPressed != null)
            {
                HotKeyPressed(this);
                handled = true;
            }

            return IntPtr.Zero;
        }
    }
}
