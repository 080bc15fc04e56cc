/*
 * Moves the IME composition window to the caret of an element. It maps the caret's top-left corner
 * from the element's own coordinates to the window's client area in device pixels, then sets that
 * point on the window's input context and releases the context. Nothing happens when the client is
 * not a Visual shown in a window, or when the window has no input context.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>Places the input method editor's composition window at the caret of the focused element (Windows IMM).</summary>
    public static class ImeHandler
    {
        private const int CFS_POINT = 0x0002;

        [StructLayout(LayoutKind.Sequential)]
        private struct CompositionForm
        {
            public int Style;
            public int X, Y;
            public int Left, Top, Right, Bottom;
        }

        [DllImport("imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll")]
        private static extern bool ImmSetCompositionWindow(IntPtr hIMC, ref CompositionForm form);

        public static void PositioningIme(IImeClient client)
        {
            var visual = client as Visual;
            var source = visual == null ? null : PresentationSource.FromVisual(visual) as HwndSource;
            if (source == null || source.CompositionTarget == null)
                return;
            // The caret's corner in the window's client area, in device pixels.
            Point corner = visual.TransformToAncestor(source.RootVisual).Transform(client.CaretBounds.TopLeft);
            // Example: at 144 DPI the device transform scales by 1.5, so a corner at (10, 20)
            // becomes (15, 30).
            corner = source.CompositionTarget.TransformToDevice.Transform(corner);
            IntPtr context = ImmGetContext(source.Handle);
            if (context == IntPtr.Zero)
                return;
            try
            {
                // With CFS_POINT only X and Y are used; the casts drop fractional pixels.
                var form = new CompositionForm { Style = CFS_POINT, X = (int)corner.X, Y = (int)corner.Y };
                ImmSetCompositionWindow(context, ref form);
            }
            finally
            {
                // In finally, so the context is released even when setting the window throws.
                ImmReleaseContext(source.Handle, context);
            }
        }
    }
}
