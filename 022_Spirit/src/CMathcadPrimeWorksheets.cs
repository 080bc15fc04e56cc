namespace Spirit
{
    using Valbeza;
    using Valbeza.Controls.Core;
    using Valbeza.MathcadPrime.Automation;
    using System.Windows.Threading;

    /// <summary>
    /// This class provides a collection interface for the open worksheets.
    /// </summary>
    public class CMathcadPrimeWorksheets : IMathcadPrimeWorksheets
    {
        /// <summary>
        /// Handed on to every CMathcadPrimeWorksheet that this collection creates.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;
        #region CMathcadPrimeWorksheets Constructor

        /// <summary>
        /// Constructor for the sheet containers.
        /// </summary>
        /// <param name="isUiInteractiveModeDisabled">The UI state (enabled/disabled).</param>
        public CMathcadPrimeWorksheets(bool isUiInteractiveModeDisabled)
        {
            _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
        }
        #endregion

        #region CMathcadPrimeWorksheets Setup

        #region IMathcadPrimeWorksheets Members

        /// <summary>
        /// Retrieves the count of open worksheets.
        /// </summary>
        /// <returns>The number of open worksheets, or 0 if none are open or the count cannot be retrieved.</returns>
        public int Count
        {
            get
            {
                try
                {
                    // The count is read inside a delegate passed to InvokeDelegate at Normal
                    // dispatcher priority. If the result is null, unboxing it to int throws, and
                    // the catch turns that into 0.
                    DelegateFunction0<int> method = DoGetCount;
                    return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate( method, DispatcherPriority.Normal );
                }
                catch
                {
                }
                return 0;
            }
        }

        private static int DoGetCount()
        {
            try
            {
                if( MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null )
                {
                    return MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count;
                }
            }
            catch
            {
            }
            return 0;
        }
        #endregion

        #region IMathcadPrimeWorksheets Members

        /// <summary>
        /// Every call builds a new CMathcadPrimeWorksheet wrapper, so two calls with the same index
        /// return distinct objects for one document.
        /// </summary>
        public IMathcadPrimeWorksheet2 Item(int indexArg)
        {
            try
            {
                DelegateFunction0<IMathcadPrimeWorksheet2> method = () =>
                    DoGetOpenItemByIndex( indexArg );
                // The as cast yields null when the delegate result is not an
                // IMathcadPrimeWorksheet2.
                return MathcadPrimeComServerManager.Instance.InvokeDelegate( method, DispatcherPriority.Normal ) as IMathcadPrimeWorksheet2;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Executes the DoGetOpenItemByIndex function.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Returns the open worksheet at the given index, or null.</returns>
        private IMathcadPrimeWorksheet2 DoGetOpenItemByIndex(int index)
        {
            try
            {
                // A negative index, a missing list, or an index at or past Count all give null
                // rather than an exception.
                if( index >= 0 && MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null &&
                    MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count > index )
                {
                    IEngineeringDocument retVal = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList[index];
                    if( retVal != null )
                    {
                        return new CMathcadPrimeWorksheet( retVal, _isUiInteractiveModeDisabled );
                    }
                }
            }
            catch
            {
            }
            return null;
        }


        #endregion
        #endregion
    }
}
