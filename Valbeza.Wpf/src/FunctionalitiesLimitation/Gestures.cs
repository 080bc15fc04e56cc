using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>The key gestures of the program's commands.</summary>
    public static class Gestures
    {
        /// <summary>
        /// KeyGesture accepts a key without modifiers only for keys such as function keys. It
        /// throws for a lone letter. Because these are static fields, that error would surface on
        /// the first use of Gestures.
        /// </summary>
        public static readonly KeyGesture F1 = new KeyGesture(Key.F1);
        public static readonly KeyGesture F2 = new KeyGesture(Key.F2);
        public static readonly KeyGesture F3 = new KeyGesture(Key.F3);
        /// <summary>
        /// A KeyGesture cannot change after construction, so one instance serves every binding that
        /// uses it.
        /// </summary>
        public static readonly KeyGesture CtrlF = new KeyGesture(Key.F, ModifierKeys.Control);
        public static readonly KeyGesture CtrlN = new KeyGesture(Key.N, ModifierKeys.Control);
        public static readonly KeyGesture CtrlO = new KeyGesture(Key.O, ModifierKeys.Control);
        public static readonly KeyGesture CtrlS = new KeyGesture(Key.S, ModifierKeys.Control);
        public static readonly KeyGesture CtrlW = new KeyGesture(Key.W, ModifierKeys.Control);
        public static readonly KeyGesture CtrlF4 = new KeyGesture(Key.F4, ModifierKeys.Control);
        public static readonly KeyGesture CtrlInsert = new KeyGesture(Key.Insert, ModifierKeys.Control);
        public static readonly KeyGesture CtrlAltF1 = new KeyGesture(Key.F1, ModifierKeys.Control | ModifierKeys.Alt);
        public static readonly KeyGesture AltBack = new KeyGesture(Key.Back, ModifierKeys.Alt);
        public static readonly KeyGesture AltInsert = new KeyGesture(Key.Insert, ModifierKeys.Alt);
        public static readonly KeyGesture ShiftDelete = new KeyGesture(Key.Delete, ModifierKeys.Shift);
        public static readonly KeyGesture ShiftInsert = new KeyGesture(Key.Insert, ModifierKeys.Shift);
    }
}
