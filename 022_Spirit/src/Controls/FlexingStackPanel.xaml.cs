/*
 * Lays out children in one row or column, in three measure passes grouped by the attached
 * SizeType. FullSize children are measured first with unlimited length along the axis. Adjustable
 * children get what is left after reserving the Stretch children's minimum lengths, and Stretch
 * children get whatever the first two groups left. Arrange places the children in collection
 * order, gives non-Stretch ones their desired length and splits the remaining length evenly among
 * the Stretch ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spirit.Controls
{
	public class FlexingStackPanel : Panel
	{
		public static readonly DependencyProperty OrientationProperty = DependencyProperty
			.Register("Orientation", typeof(Orientation), typeof(FlexingStackPanel), new PropertyMetadata(Orientation.Horizontal));

		/// <summary>
		/// Attached, so each child sets its own group. A child that does not set it counts as
		/// FullSize.
		/// </summary>
		public static readonly DependencyProperty SizeTypeProperty = DependencyProperty
			.RegisterAttached("SizeType", typeof(SizeType), typeof(FlexingStackPanel), new PropertyMetadata(SizeType.FullSize));

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public static void SetSizeType(UIElement element, SizeType value)
		{
			element.SetValue(SizeTypeProperty, value);
		}

		public static SizeType GetSizeType(UIElement element)
		{
			return (SizeType)element.GetValue(SizeTypeProperty);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			Size initialSize = availableSize;

			bool isHorizontal = Orientation == Orientation.Horizontal;

			var children = InternalChildren.Cast<UIElement>();

			var fullSizeElements = children.Where(element => GetSizeType(element) == SizeType.FullSize);
			var adjustableElements = children.Where(element => GetSizeType(element) == SizeType.Adjustable);
			var stretchElements = children.Where(element => GetSizeType(element) == SizeType.Stretch);

			if (isHorizontal)
			{
				// Along the main axis, FullSize children are unconstrained and get their natural
				// length; the cross axis keeps the given limit. Later groups start again from
				// initialSize.
				availableSize.Width = double.PositiveInfinity;
			}
			else
			{
				availableSize.Height = double.PositiveInfinity;
			}

			Size consumedFull = Measure(fullSizeElements, availableSize, isHorizontal);
			
			Size minStretchSize = GetMinSize(stretchElements, isHorizontal);
			// Horizontal example: 300 wide, FullSize children use 100 and Stretch minimums add up
			// to 50, so Adjustable children get 150. If they use 120, Stretch children get 300 -
			// 100 - 120 = 80.
			availableSize = SubtractSize(SubtractSize(initialSize, consumedFull, isHorizontal), minStretchSize, isHorizontal);

			Size consumedAdjustable = Measure(adjustableElements, availableSize, isHorizontal);

			availableSize = SubtractSize(SubtractSize(initialSize, consumedFull, isHorizontal), consumedAdjustable, isHorizontal);

			Size consumedStretch = Measure(stretchElements, availableSize, isHorizontal);


			// The desired size sums the three groups along the axis and takes the largest group on
			// the cross axis.
			if (isHorizontal)
			{
				availableSize.Height = Max(consumedFull.Height, consumedAdjustable.Height, consumedStretch.Height);
				availableSize.Width = consumedFull.Width + consumedAdjustable.Width + consumedStretch.Width;
			}
			else
			{
				availableSize.Height = consumedFull.Height + consumedAdjustable.Height + consumedStretch.Height;
				availableSize.Width = Max(consumedFull.Width, consumedAdjustable.Width, consumedStretch.Width);
			}

			return availableSize;
		}

		private static T Max<T>(params T[] args)
		{
			return args.Max();
		}

		/// <summary>
		/// Sums MinWidth or MinHeight of the visible children: the length reserved for Stretch
		/// children before Adjustable children are measured. The foreach cast requires each child
		/// to be a FrameworkElement.
		/// </summary>
		private static Size GetMinSize(IEnumerable<UIElement> children, bool isHorizontal)
		{
			Size min = new Size();

			foreach (FrameworkElement child in children)
			{
				if (child.Visibility != Visibility.Collapsed)
				{
					if (isHorizontal)
					{
						min.Width += child.MinWidth;
					}
					else
					{
						min.Height += child.MinHeight;
					}
				}
			}

			return min;
		}

		/// <summary>
		/// Subtracts along the main axis only, clamping at 0 so that a later group is never
		/// measured with a negative length.
		/// </summary>
		private static Size SubtractSize(Size size1, Size size2, bool isHorizontal)
		{
			if (isHorizontal)
			{
				if (size1.Width >= size2.Width)
				{
					size1.Width -= size2.Width;
				}
				else
				{
					size1.Width = 0;
				}
			}
			else
			{
				if (size1.Height >= size2.Height)
				{
					size1.Height -= size2.Height;
				}
				else
				{
					size1.Height = 0;
				}
			}

			return size1;
		}

		private static Size Measure(IEnumerable<UIElement> children, Size availableSize, bool isHorizontal)
		{
			Size measured = new Size();

			foreach (UIElement child in children)
			{
				child.Measure(availableSize);

				Size childDesiredSize = child.DesiredSize;

				if (isHorizontal)
				{
					measured.Height = Math.Max(measured.Height, childDesiredSize.Height);
					measured.Width += childDesiredSize.Width;
				}
				else
				{
					measured.Height += childDesiredSize.Height;
					measured.Width = Math.Max(measured.Width, childDesiredSize.Width);
				}

				// Each child is measured with what earlier children of the same group left, so
				// earlier children get their space first when it runs short.
				availableSize = SubtractSize(availableSize, childDesiredSize, isHorizontal);
			}

			return measured;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Rect rect = new Rect(finalSize);

			var isHorizontal = Orientation == Orientation.Horizontal;

			var children = InternalChildren.Cast<UIElement>();

			// A negative share is clamped to 0 when non-Stretch children already exceed the final
			// length.
			double strechLenght = Math.Max(0, GetStrechLenght(children, finalSize, isHorizontal));

			double rectSizePart = 0;

			foreach (var child in children)
			{
				if (isHorizontal)
				{
					// Moves past the previous child's length before sizing this one. rectSizePart
					// starts at 0, so the first child sits at the origin.
					rect.X += rectSizePart;
					rectSizePart = GetSizeType(child) != SizeType.Stretch ? child.DesiredSize.Width : strechLenght;
					rect.Width = rectSizePart;
					// The cross-axis size is the child's desired size, not the panel's final size.
					rect.Height = child.DesiredSize.Height;
				}
				else
				{
					rect.Y += rectSizePart;
					rectSizePart = GetSizeType(child) != SizeType.Stretch ? child.DesiredSize.Height : strechLenght;
					rect.Height = rectSizePart;
					rect.Width = child.DesiredSize.Width;
				}

				child.Arrange(rect);
			}

			return finalSize;
		}

		private double GetStrechLenght(IEnumerable<UIElement> children, Size finalSize, bool isHorizontal)
		{
			var count = children.Count(element => GetSizeType(element) == SizeType.Stretch);

			var restElements = children.Where(element => GetSizeType(element) != SizeType.Stretch);
			if (isHorizontal)
			{
				// Example: 300 wide, non-Stretch children want 220 in total, and there are two
				// Stretch children, so each gets (300 - 220) / 2 = 40.
				return (finalSize.Width - restElements.Sum(element => element.DesiredSize.Width)) / count;
			}

			return (finalSize.Height - restElements.Sum(element => element.DesiredSize.Height)) / count;
		}
	}
}
