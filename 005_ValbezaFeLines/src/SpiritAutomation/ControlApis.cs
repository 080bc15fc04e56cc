/*
 * Each class wraps the one control or document passed to its constructor, so that scripts receive
 * it as an IPrimeApi. The equation and spec-table wrappers expose their controls only to
 * subclasses. The worksheet wrapper finds the focused region, and the converter wrapper forwards
 * RemoveAllWorksheets.
 */
using System.Linq;
using System.Windows;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using WorkSheetConverterControl.View;

namespace Valbeza.SpiritAutomation
{
    /// <summary>The worksheet control under test, for the scripts.</summary>
    public class WorksheetControlApi : IPrimeApi
    {
        public WorksheetControlApi(EngineeringDocument document)
        {
            Document = document;
        }

        protected EngineeringDocument Document { get; private set; }

        /// <summary>The region that has the keyboard focus, as itself rather than its wrapper; null without one.</summary>
        public FrameworkElement GetUnwrappedActiveRegion()
        {
            return GetUnwrappedActiveRegion(Document);
        }

        /// <summary>
        /// Static, so other code that already has a document can use it without a wrapper.
        /// </summary>
        internal static FrameworkElement GetUnwrappedActiveRegion(EngineeringDocument document)
        {
            if (document == null) return null;
            // An ActiveItem that is not a FrameworkElement yields null.
            var active = document.WorksheetControl.ActiveItem as FrameworkElement;
            var wrapper = active as System.Windows.Controls.ContentControl;
            // A ContentControl that holds a FrameworkElement yields that element; a ContentControl
            // that holds a string yields the ContentControl itself.
            return wrapper != null && wrapper.Content is FrameworkElement ? (FrameworkElement)wrapper.Content : active;
        }
    }

    public class EquationControlApi : IPrimeApi
    {
        public EquationControlApi(EquationControl control)
        {
            Control = control;
        }

        /// <summary>
        /// Only subclasses can reach the control; this class alone gives scripts nothing to call.
        /// </summary>
        protected EquationControl Control { get; private set; }
    }

    public class SpecTableControlApi : IPrimeApi
    {
        public SpecTableControlApi(SpecTableControl control)
        {
            Control = control;
        }

        protected SpecTableControl Control { get; private set; }
    }

    /// <summary>The worksheet converter under test, for the scripts.</summary>
    public class WorksheetConverterControlApi : IPrimeApi
    {
        private readonly WorksheetConverterControl _control;

        public WorksheetConverterControlApi(WorksheetConverterControl control)
        {
            _control = control;
        }

        public void RemoveAllWorksheets()
        {
            _control.RemoveAllWorksheets();
        }
    }
}
