/*
 * Shows a single shared window that explains a locked premium functionality and places it beside
 * the item that was locked. Show takes the functionality key from its command parameter and looks
 * up the title, benefit text and help link in three resource dictionaries, walking up to parent
 * keys when a key has no entry. It then positions the window in the quarter of the owner where the
 * item sits, trying the other quarters in enum order when the window would not fit fully on one
 * screen's working area. The window closes when the owner's options dialog opens, when a valid
 * license appears, or from its close button. OnClosed unhooks every handler and clears the shared
 * instance, so the next call to Instance builds a fresh window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Valbeza;
using Valbeza.Controls;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.License;
using Valbeza.Win32;
using Valbeza.Wpf;

namespace Spirit.Freemium
{
	public partial class FreemiumAboutBox
	{
		#region Public Properties
		public static readonly DependencyProperty AboutCategoryTitleProperty =
			DependencyProperty.Register("AboutCategoryTitle", typeof(string), typeof(FreemiumAboutBox), new UIPropertyMetadata(null));

		public static readonly DependencyProperty BenefitTextProperty =
			DependencyProperty.Register("BenefitText", typeof(string), typeof(FreemiumAboutBox), new UIPropertyMetadata(null, OnBenefitTextChanged));

		public string AboutCategoryTitle
		{
			get
			{
				return (string)GetValue(AboutCategoryTitleProperty);
			}
			set
			{
				SetValue(AboutCategoryTitleProperty, value);
			}
		}

		public string BenefitText
		{
			get
			{
				return (string)GetValue(BenefitTextProperty);
			}
			set
			{
				SetValue(BenefitTextProperty, value);
			}
		}

		/// <summary>
		/// Scrolls the benefit text back to the top, so each new text is read from its start rather
		/// than from where the previous text was left scrolled.
		/// </summary>
		private static void OnBenefitTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreemiumAboutBox freemiumAboutBox = d as FreemiumAboutBox;
			if (freemiumAboutBox != null)
			{
				var scrollViewer = freemiumAboutBox.FindName("benefitTextScrollViewer") as ScrollViewer;
				if (scrollViewer != null)
				{
					scrollViewer.ScrollToHome();
				}
			}
		}
		#endregion

		/// <summary>
		/// The four values are tried in declaration order, wrapping around, by GetPopupLocation
		/// when the first choice does not fit.
		/// </summary>
		internal enum ItemQuarterLocationInOwnerWindow
		{ // The order defines the next preferred window appearance if does not fit in the desired one
			TopLeft,
			TopRight,
			BottomRight,
			BottomLeft
		}

		#region Private Properties
		private readonly ResourceDictionary _aboutCategoryTitleResourceDictionary;
		private readonly ResourceDictionary _premiumBenefitsResourceDictionary;
		private readonly ResourceDictionary _helpLinkResourceDictionary;

		/// <summary>
		/// Shared instance, set back to null in OnClosed so a closed window is never reused.
		/// </summary>
		private static FreemiumAboutBox _instance;

		/// <summary>
		/// Help topic passed to the display help command when the benefit hyperlink is clicked.
		/// </summary>
		private string MoreHelpHyperLink { get; set; }
		#endregion

		#region Life Cycle
		private FreemiumAboutBox()
		{
			_aboutCategoryTitleResourceDictionary = new ResourceDictionary
			{
				Source =
					new Uri("pack://application:,,,/MathcadPrime;component/Freemium/FreemiumAboutBoxAboutCategoryTitleResource.xaml")
			};

			_premiumBenefitsResourceDictionary = new ResourceDictionary
			{
				Source =
					new Uri("pack://application:,,,/MathcadPrime;component/Freemium/PremiumBenefits.xaml")
			};

			_helpLinkResourceDictionary = new ResourceDictionary
			{
				Source =
					new Uri("pack://application:,,,/MathcadPrime;component/Freemium/FreemiumAboutBoxHelpLinkResource.xaml")
			};

			Loaded += OnFreemiumAboutBoxLoaded;
			// This subscription lives until OnClosed, so a window that is never closed stays
			// subscribed.
			LicenseManager.Instance.LicenseStatusChanged += OnLicenseStatusChanged;

			InitializeComponent();
		}

		public static FreemiumAboutBox Instance
		{
			get
			{
				// Created lazily on first access; later calls return the same window until it is
				// closed.
				return _instance ?? (_instance = new FreemiumAboutBox());
			}
		}

		public void Show(object commandParameter, Window owner)
		{
			// The options dialog handler is moved from the previous owner to the new one, so only
			// the current owner can close this window.
			var previousMainWindow = Owner as SpiritMainWindow;
			if (previousMainWindow != null)
			{
				previousMainWindow.OptionsAboutDialogOpening -= OnOptionsWindowOpened;
			}
			Owner = owner;
			var mainWindow = owner as SpiritMainWindow;
			if (mainWindow != null)
			{
				mainWindow.OptionsAboutDialogOpening += OnOptionsWindowOpened;
			}

			// With a parameter of another type the texts, link and position keep their previous
			// values and the window is still shown.
			var parameter = commandParameter as DisplayFreemiumAboutBoxCommandParameter;
			if (parameter != null)
			{
				AboutCategoryTitle = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _aboutCategoryTitleResourceDictionary);
				BenefitText = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _premiumBenefitsResourceDictionary);
				MoreHelpHyperLink = GetSuitableResourceFromResourceDictionary(parameter.FunctionalityKey, _helpLinkResourceDictionary);
				SetWindowLocation(parameter.LockedItem);
			}
			else
				DebugTools.DevAssert(false, "Parameter for FreemiumAboutBox is not of DisplayFreemiumAboutBoxCommandParameter type.");

			Show();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Leaves the window where it was if the item is hidden or any step throws; the failure is
		/// only reported through a development assertion.
		/// </summary>
		private void SetWindowLocation(FrameworkElement lockedItem)
		{
			try
			{
				if (lockedItem.IsVisible)
				{
					Point popupLocationPoint = GetPopupLocation(lockedItem);
					Left = popupLocationPoint.X;
					Top = popupLocationPoint.Y;
				}
				else
				{
					DebugTools.DevAssert(false, "lockedItem is not visible in the application.");
				}
			}
			catch (Exception exception)
			{
				DebugTools.DevAssert(false, "The following exception has been thrown when trying to set the FreemiumAboutBox location:\n" + exception.Message);
			}
		}

		/// <summary>
		/// Ties count as top and left. For example, in an 800 by 600 owner an item at (400, 300) is
		/// in the top half (300 &lt;= 300) and left half (400 &lt;= 400), giving TopLeft.
		/// </summary>
		private ItemQuarterLocationInOwnerWindow GetLockedItemQuarterPosition(Point lockedItemRelativePointFromOwner)
		{
			bool isInTopHalf = lockedItemRelativePointFromOwner.Y <= Owner.ActualHeight / 2;
			bool isInLeftHalf = lockedItemRelativePointFromOwner.X <= Owner.ActualWidth / 2;

			if (isInTopHalf)
			{
				if (isInLeftHalf)
					return ItemQuarterLocationInOwnerWindow.TopLeft;
				else { return ItemQuarterLocationInOwnerWindow.TopRight; }
			}
			else if (isInLeftHalf)
				return ItemQuarterLocationInOwnerWindow.BottomLeft;
			else return ItemQuarterLocationInOwnerWindow.BottomRight;
		}

		private Point GetPopupLocation(FrameworkElement lockedItem)
		{
			Point popupPoint;

			var lockedItemAbsoluteScreenPoint = GetFrameworkElementScreenLocation(lockedItem);

			// This method will give the relative point of the rectangle, considering his owner height and width (the container context must be the owner)
			var lockedItemRelativePointFromOwner = lockedItem.TranslatePoint(new Point(0, 0), Owner);
			var itemQuarterPosition = GetLockedItemQuarterPosition(lockedItemRelativePointFromOwner);
			var isFullyVisible = GetPopupLocationAndVisibility(lockedItemAbsoluteScreenPoint, lockedItem.ActualHeight, lockedItem.ActualWidth, itemQuarterPosition, out popupPoint);
			if (!isFullyVisible)
			{
				var defaultPopUpPointFromQuarterPosition = new Point(popupPoint.X, popupPoint.Y);
				// Starting from BottomRight (2) with four values, the loop tries BottomLeft (3),
				// TopLeft (0) and TopRight (1), then stops before coming back to 2.
				int quarterLocationArrayLenght = Enum.GetValues(typeof(ItemQuarterLocationInOwnerWindow)).Length;
				int initialPositionEnumInt = (int)itemQuarterPosition;
				int nextPositionEnumInt = (initialPositionEnumInt + 1) % quarterLocationArrayLenght;
				while (!isFullyVisible && nextPositionEnumInt != initialPositionEnumInt)
				{
					ItemQuarterLocationInOwnerWindow positionToCheck;
					EnumHelper.TryParse(nextPositionEnumInt, out positionToCheck);

					isFullyVisible = GetPopupLocationAndVisibility(lockedItemAbsoluteScreenPoint, lockedItem.ActualHeight, lockedItem.ActualWidth, positionToCheck, out popupPoint);
					nextPositionEnumInt = (nextPositionEnumInt + 1) % quarterLocationArrayLenght;
				}

				// If no quarter fits, the placement for the item's own quarter is used even though
				// part of the window will be off screen.
				if (!isFullyVisible)
					popupPoint = defaultPopUpPointFromQuarterPosition;
			}

			return popupPoint;
		}

		/// <summary>
		/// PointToScreen gives device pixels; dividing by the DPI factor converts them to the
		/// device-independent units that Left and Top use. At a factor of 1.5, pixel 300 becomes
		/// 200.
		/// </summary>
		private Point GetFrameworkElementScreenLocation(FrameworkElement frameworkElement)
		{
			var dpiFactor = GetDpiFactor();
			Point absoluteScreenPoint = frameworkElement.PointToScreen(new Point(0, 0));
			return new Point(absoluteScreenPoint.X / dpiFactor.DpiFactorX, absoluteScreenPoint.Y / dpiFactor.DpiFactorY);
		}

		/// <summary>
		/// The window is set beside a corner of the item: right of it for left quarters, shifted
		/// left by the window Width for right quarters, below it for top quarters, shifted up by
		/// the window Height for bottom quarters.
		/// </summary>
		private bool GetPopupLocationAndVisibility(Point lockedItemAbsoluteScreenPoint, double lockedItemActualHeight, double lockedItemActualWidth, ItemQuarterLocationInOwnerWindow quarterLocation, out Point popupLocationPoint)
		{
			switch (quarterLocation)
			{
				case ItemQuarterLocationInOwnerWindow.TopLeft:
					popupLocationPoint = new Point(lockedItemAbsoluteScreenPoint.X + lockedItemActualWidth, lockedItemAbsoluteScreenPoint.Y + lockedItemActualHeight);
					break;
				case ItemQuarterLocationInOwnerWindow.TopRight:
					popupLocationPoint = new Point(lockedItemAbsoluteScreenPoint.X - Width, lockedItemAbsoluteScreenPoint.Y + lockedItemActualHeight);
					break;
				case ItemQuarterLocationInOwnerWindow.BottomLeft:
					popupLocationPoint = new Point(lockedItemAbsoluteScreenPoint.X + lockedItemActualWidth, lockedItemAbsoluteScreenPoint.Y - Height);
					break;
				case ItemQuarterLocationInOwnerWindow.BottomRight:
					popupLocationPoint = new Point(lockedItemAbsoluteScreenPoint.X - Width, lockedItemAbsoluteScreenPoint.Y - Height);
					break;
				default:
					throw new ArgumentOutOfRangeException("quarterLocation");
			}

			return IsPopUpWindowWillFullyShowOnScreen(popupLocationPoint);
		}

		/// <summary>
		/// Converts the point and the window size back to device pixels, because Windows Forms
		/// screens work in pixels. The check passes only when the whole rectangle lies inside the
		/// working area of the screen containing its top left corner; any exception counts as not
		/// visible.
		/// </summary>
		private bool IsPopUpWindowWillFullyShowOnScreen(Point popupLocationPoint)
		{
			bool isFullyVisible;
			try
			{
				var dpiFactor = GetDpiFactor();
				popupLocationPoint = new Point(popupLocationPoint.X * dpiFactor.DpiFactorX, popupLocationPoint.Y * dpiFactor.DpiFactorY);
				var point = new System.Drawing.Point(Convert.ToInt32(popupLocationPoint.X), Convert.ToInt32(popupLocationPoint.Y));
				System.Windows.Forms.Screen screenInPoint = System.Windows.Forms.Screen.FromPoint(point);
				var windowRectangle = new System.Drawing.Rectangle(point, new System.Drawing.Size(Convert.ToInt32(Width * dpiFactor.DpiFactorX), Convert.ToInt32(Height * dpiFactor.DpiFactorY)));
				isFullyVisible = screenInPoint.WorkingArea.Contains(windowRectangle);
			}
			catch (Exception exception)
			{
				DebugTools.DevAssert(false, "Problem with using Windows Forms API usage: " + exception.Message);
				isFullyVisible = false;
			}

			return isFullyVisible;
		}

		/// <summary>
		/// The diagonal of the owner's device transform holds the horizontal and vertical scale
		/// from device-independent units to pixels, for example 1.5 at 144 DPI.
		/// </summary>
		private DpiFactors GetDpiFactor()
		{
			var m = PresentationSource.FromVisual(Owner).CompositionTarget.TransformToDevice;
			double dpiFactorX = m.M11;
			double dpiFactorY = m.M22;
			return new DpiFactors(dpiFactorX, dpiFactorY);
		}

		private struct DpiFactors
		{
			public readonly double DpiFactorX;
			public readonly double DpiFactorY;

			public DpiFactors(double dpiFactorX, double dpiFactorY)
			{
				DpiFactorX = dpiFactorX;
				DpiFactorY = dpiFactorY;
			}
		}

		/// <summary>
		/// Looks the key up, and while nothing is found climbs to the parent key until NONE, which
		/// is also looked up. A missing dictionary key yields null, so the method returns null when
		/// no ancestor has an entry, after raising an assertion.
		/// </summary>
		internal static string GetSuitableResourceFromResourceDictionary(EnumFunctionalityKey functionalityKey, ResourceDictionary resourceDictionary)
		{
			var currentFunctionalityKey = functionalityKey;
			var key = resourceDictionary[currentFunctionalityKey] as string;
			while (key == null && currentFunctionalityKey != EnumFunctionalityKey.NONE)
			{
				currentFunctionalityKey = FunctionalitiesLimitationDictionary.GetParentFunctionalityKey(currentFunctionalityKey);
				key = resourceDictionary[currentFunctionalityKey] as string;
			}

			DebugTools.AssertNotNull(key, string.Format("Could not find the Suitable Resource for {0} functionality in the {1}.", functionalityKey, resourceDictionary.Source));
			return key;
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			Loaded -= OnFreemiumAboutBoxLoaded;
			LicenseManager.Instance.LicenseStatusChanged -= OnLicenseStatusChanged;

			var mainWindow = Owner as SpiritMainWindow;
			if (mainWindow != null)
			{
				mainWindow.OptionsAboutDialogOpening -= OnOptionsWindowOpened;
			}
			// Activates the owner if it is not already active, so focus returns to it once this
			// window is gone.
			if (!Owner.IsActive)
			{
				Owner.Activate();
			}
			_instance = null;
		}

		#endregion

		#region EventHandlers
		private void OnOptionsWindowOpened()
		{
			Close();
		}

		/// <summary>
		/// Once a valid license exists the premium explanation no longer applies, so the window
		/// closes itself.
		/// </summary>
		private void OnLicenseStatusChanged()
		{
			if (LicenseManager.Instance.HasValidLicense)
			{
				Close();
			}
		}

		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void BenefitHyperlinkClick(object sender, RoutedEventArgs e)
		{
			AppCommands.DisplayHelp.Execute(MoreHelpHyperLink, Owner);
		}

		/// <summary>
		/// The window handle first exists here, so the system menu can only be edited from this
		/// point on.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			RemoveMinimizeMaximizeRestoreOptions();
		}

		private void RemoveMinimizeMaximizeRestoreOptions()
		{
			IntPtr hWnd = new WindowInteropHelper(this).Handle;

			if (hWnd != IntPtr.Zero)
			{
				IntPtr menu = User32.GetSystemMenu(hWnd, false);
				if (menu != IntPtr.Zero)
				{
					User32.DeleteMenu(menu, (uint)User32.SC.SC_MINIMIZE, (uint)User32.MF.MF_BYCOMMAND);
					User32.DeleteMenu(menu, (uint)User32.SC.SC_MAXIMIZE, (uint)User32.MF.MF_BYCOMMAND);
					User32.DeleteMenu(menu, (uint)User32.SC.SC_RESTORE, (uint)User32.MF.MF_BYCOMMAND);
				}
			}
		}

		/// <summary>
		/// Fixes minimum sizes once the layout is known: the card's width before it spans two
		/// columns plus the other width around it, and a benefit text viewport only one text line
		/// tall plus the other height.
		/// </summary>
		private void OnFreemiumAboutBoxLoaded(object sender, RoutedEventArgs e)
		{
			Window parentWindow = sender as Window;

			if (parentWindow != null)
			{
				if (benefitTextScrollViewer != null && benefitTextBlock != null && vCardDisplay != null)
				{
					// The font size is treated as points and converted to device-independent
					// units, giving the height of about one line.
					double benefitTextRequiredHeight = WpfUtils.PointsToDips(benefitTextBlock.FontSize);
					double vCardDisplayActualWidth = vCardDisplay.ActualWidth;  // must be saved before changing the ColumnSpan
					vCardDisplay.SetValue(Grid.ColumnSpanProperty, 2);
					vCardDisplay.UpdateLayout(); // by default, layout is only updated at the end of the current context

					//Add extra size, to avoid problems with the window layout height or width changes along the window lifetime
					parentWindow.MinWidth = vCardDisplayActualWidth + (parentWindow.ActualWidth - vCardDisplay.ActualWidth);
					parentWindow.MinHeight = benefitTextRequiredHeight + (parentWindow.ActualHeight - benefitTextScrollViewer.ViewportHeight);
				}
				else
				{
					DebugTools.DevAssert(false, "One of the window elements was not found.");
				}
			}
		}
		#endregion
	}
}
