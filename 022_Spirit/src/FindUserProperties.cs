/*
 * Holds the find-and-replace state as dependency properties so UI can bind to it: search options,
 * last result status, the text to find and the replacement text. Changing the options or the find
 * text sets Status back to NoMatch, so an earlier result is not kept against new criteria. The
 * options callback also keeps at least one search direction set.
 */
namespace Spirit
{
    #region

    using System.Windows;
    using Valbeza;
    using Valbeza.Controls.Core;

    #endregion Using directives

    public class FindUserProperties : DependencyObject
    {
        #region Register Dependency Propertys

        /// <summary>
        /// The default searches both directions, and the changed callback keeps FindPrev or
        /// FindNext set.
        /// </summary>
        public static readonly DependencyProperty OptionsProperty
            = DependencyProperty.Register(
                "Options",
                typeof(FindOptions),
                typeof(FindUserProperties),
                new FrameworkPropertyMetadata(FindOptions.FindPrev | FindOptions.FindNext, OnOptionsChanged));
        /// <summary>
        /// No default is given, so Status starts at the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty StatusProperty
            = DependencyProperty.Register(
                "Status",
                typeof(FindStatus),
                typeof(FindUserProperties),
                new FrameworkPropertyMetadata());
        /// <summary>
        /// Registered under the name FindText, which bindings and the FindText wrapper use; with no
        /// default it starts as null, unlike ReplaceText.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty
            = DependencyProperty.Register(
                "FindText",
                typeof(string),
                typeof(FindUserProperties),
                new FrameworkPropertyMetadata(OnFindTextChanged));
        public static readonly DependencyProperty ReplaceTextProperty
            = DependencyProperty.Register(
                "ReplaceText",
                typeof(string),
                typeof(FindUserProperties),
                new FrameworkPropertyMetadata(""));
        #endregion

        #region Public Properties
        public FindOptions Options
        {
            get
            {
                return (FindOptions)this.GetValue(OptionsProperty);
            }
            set
            {
                this.SetValue(OptionsProperty, value);
            }
        }

        private static void OnOptionsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            FindUserProperties findProperties = d as FindUserProperties;
            DebugTools.DevAssert(null != findProperties);

            findProperties.Status = FindStatus.NoMatch;

            // make sure one of these is set
            if ((FindOptions.FindNext & findProperties.Options) == 0 &&
                (FindOptions.FindPrev & findProperties.Options) == 0)
            {
                // Example: if Options goes from FindNext to none, changed is FindNext, FindPrev is
                // not in it, so FindPrev is added and the search direction flips; going from
                // FindPrev to none adds FindNext. The assignment re-enters this callback, which
                // then finds a direction set and stops.
                FindOptions changed = (FindOptions)e.NewValue ^ (FindOptions)e.OldValue;
                DebugTools.DevAssert(0 != ((FindOptions.FindPrev | FindOptions.FindNext) & changed));

                // if prev is currently set, then set FindNext, otherwise set FindPrev
                findProperties.Options |= ((FindOptions.FindPrev & changed) != 0 ? FindOptions.FindNext : FindOptions.FindPrev);
            }
        }

        public FindStatus Status
        {
            get
            {
                return (FindStatus)this.GetValue(StatusProperty);
            }
            set
            {
                this.SetValue(StatusProperty, value);
            }
        }

        public string FindText
        {
            get
            {
                return (string)this.GetValue(SearchTextProperty);
            }
            set
            {
                this.SetValue(SearchTextProperty, value);
            }
        }

        private static void OnFindTextChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Any edit to the search text, including clearing it, drops Status back to NoMatch.
            DebugTools.DevAssert(null != d && d is FindUserProperties);  // sanity check
            (d as FindUserProperties).Status = FindStatus.NoMatch;
        }

        public string ReplaceText
        {
            get
            {
                return (string)this.GetValue(ReplaceTextProperty);
            }
            set
            {
                this.SetValue(ReplaceTextProperty, value);
            }
        }
        #endregion
    }
}
