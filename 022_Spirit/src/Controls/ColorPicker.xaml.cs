/*
 * A palette colour picker. Choosing a brush in ColorList runs Command with it, or writes it to
 * SelectedColor when no Command is set, and an outside change to SelectedColor selects the nearest
 * palette brush. Whenever the code sets ColorList.SelectedItem itself, it detaches
 * OnColorListSelectionChanged first, so a programmatic selection never feeds back into
 * ApplySelection. LastUsed holds the brush last applied, or DefaultColor, and reports its changes
 * through PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Valbeza.Controls.Core;

namespace Spirit.Controls {
	/// <summary>
	/// Interaction logic for ColorPicker.xaml
	/// </summary>
	public partial class ColorPicker : UserControl, INotifyPropertyChanged {
		#region DependencyPropertyDefinitions

		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register( "SelectedColor", typeof( Brush ), typeof( ColorPicker ), new PropertyMetadata( OnSelectedColorChanged ) );

		public static readonly DependencyProperty DefaultColorProperty = DependencyProperty.Register( "DefaultColor", typeof( Brush ), typeof( ColorPicker ), new PropertyMetadata( OnDefaultColorChanged ) );

		public static readonly DependencyProperty HasNoColorOptionProperty = DependencyProperty.Register( "HasNoColorOption", typeof( bool ), typeof( ColorPicker ), new PropertyMetadata( false ) );

		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ColorPicker), new PropertyMetadata(null));

		#endregion DependencyPropertyDefinitions

		#region Constructor

		public ColorPicker() {
			InitializeComponent();
			ColorList.SelectionChanged += OnColorListSelectionChanged;
			NoColorCheckBox.Click += OnNoColorCheckBoxClicked;
		}
		#endregion Constructor

		#region Properties

		public Brush SelectedColor
		{
			get { return (Brush)GetValue( SelectedColorProperty ); }
			set { SetValue( SelectedColorProperty, value ); }
		}

		public Brush DefaultColor
		{
			get { return (Brush)GetValue( DefaultColorProperty ); }
			set { SetValue( DefaultColorProperty, value ); }
		}


		public bool HasNoColorOption
		{
			get { return (bool)GetValue( HasNoColorOptionProperty ); }
			set { SetValue( HasNoColorOptionProperty, value ); }
		}

		/// <summary>
		/// A plain CLR property, not a dependency property. It is read each time a selection is
		/// applied.
		/// </summary>
		public ICommand Command
		{
			get;
			set;
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}


		/// <summary>
		/// Backing field for LastUsed. Changes go through the setter so that PropertyChanged fires
		/// for bindings.
		/// </summary>
		private Brush _lastUsed;
		public Brush LastUsed
		{
			get { return _lastUsed; }
			private set 
			{ 
				_lastUsed = value; 
				FireProperyChanged( "LastUsed" );
			}
		}
		#endregion Properties

		private void OnColorListSelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			ApplySelection();
		}

		/// <summary>
		/// Clicking the item that is already selected raises no SelectionChanged, so this handler
		/// applies it again, letting the same colour be used twice in a row.
		/// </summary>
		private void OnColorListItemPreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			if( object.Equals( ( (FrameworkElement)sender ).DataContext, ColorList.SelectedItem ) ) {
				ApplySelection();
			}
		}
		private void ApplySelection()
		{
			LastUsed = ColorList.SelectedItem as Brush;
			if( Command != null ) {
				// CommandParameter takes precedence when set; otherwise the chosen brush itself is
				// the parameter. SelectedColor is left unchanged in this branch.
				Command.Execute( CommandParameter ?? LastUsed );
			} else {
				SelectedColor = LastUsed;
			}
		}

		private void OnNoColorCheckBoxClicked( object sender, RoutedEventArgs e )
		{
			// Clearing the selection with the handler detached keeps ApplySelection from running
			// with a null brush.
			ColorList.SelectionChanged -= OnColorListSelectionChanged;
			ColorList.SelectedItem = null;
			ColorList.SelectionChanged += OnColorListSelectionChanged;
			if( Command != null )
			{
				Command.Execute( null );
				LastUsed = null;
			}
			e.Handled = true;
		}

		private static void OnSelectedColorChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			ColorPicker self = target as ColorPicker;
			if( self != null ) {
				SolidColorBrush selectedColor = self.SelectedColor as SolidColorBrush;
				// A null brush, a non-solid brush or one matching Transparent all count as no
				// colour, and each of them checks NoColorCheckBox.
				if( selectedColor == null || ColorPickerHelper.AreBrushesSame( selectedColor, Brushes.Transparent ) ) {
					selectedColor = null;
				} else {
					// Snaps an arbitrary colour to the nearest palette entry, so the list can show
					// a selection even when the exact brush is not in it.
					selectedColor = ColorPickerHelper.FindClosestMatchingColorInPalette( self.SelectedColor as SolidColorBrush, self.ColorList.Items );

				}
				self.ColorList.SelectionChanged -= self.OnColorListSelectionChanged;
				self.ColorList.SelectedItem = selectedColor;
				self.ColorList.SelectionChanged += self.OnColorListSelectionChanged;
				self.NoColorCheckBox.IsChecked = selectedColor == null;
			}
		}

		private static void OnDefaultColorChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			ColorPicker self = target as ColorPicker;
			if( self != null ) {
				// A new default replaces the last-used brush, which keeps it until the user picks
				// a colour.
				self.LastUsed = e.NewValue as Brush;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void FireProperyChanged( string propertyName ) {
			if( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}
