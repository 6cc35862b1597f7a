/*
 * Holds ready-made WPF animations as shared static instances: fades for a state panel, a margin
 * slide for a storage panel, and opacity and colour transitions for a property panel. The field
 * initialisers build the property-panel animations and the static constructor builds the rest, so
 * every field is set before any of them is first read.
 */
namespace PelroLor
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    /// <summary>
    /// AnimationFactory
    /// </summary>
    public static class AnimationFactory
    {
        #region StatePanel
        /// <summary>
        /// Fades from 0 to 1 over one second, so a target starts from invisible even if it is
        /// already partly shown.
        /// </summary>
        public static DoubleAnimation stateShowAnimation;
        public static DoubleAnimation stateHiddenAnimation;
        #endregion

        #region StoragePanel
        /// <summary>
        /// Shows by moving the bottom margin from -200 to -35 over 250 ms with the right margin
        /// fixed at 32, so the element rises by 165 units.
        /// </summary>
        public static ThicknessAnimation panelShowAnimation;
        public static ThicknessAnimation panelHiddenAnimation;
        #endregion

        #region PropertyPanel

        /// <summary>
        /// Has only a To value, so it starts from the target's current opacity and reaches 1 (or 0
        /// for the hidden one) in 250 ms.
        /// </summary>
        public static DoubleAnimation ShowAnimationOpacity = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(250)));
        public static DoubleAnimation HiddenAnimationOpacity = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
        public static ColorAnimation ShowAnimationColor = new ColorAnimation(Colors.Black, Colors.Transparent, new Duration(TimeSpan.FromMilliseconds(250)));

        #endregion

        /// <summary>
        /// Initializes the <see cref="AnimationFactory"/> class.
        /// </summary>
        static AnimationFactory()
        {
            #region StatePanel
            stateShowAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(1)));
            stateHiddenAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(250)));
            #endregion

            #region StoragePanel

            panelShowAnimation = new ThicknessAnimation(new Thickness(0, 0, 32, -200), new Thickness(0, 0, 32, -35), new Duration(TimeSpan.FromMilliseconds(250)));
            panelHiddenAnimation = new ThicknessAnimation(new Thickness(0, 0, 32, -35), new Thickness(0, 0, 32, -200), new Duration(TimeSpan.FromMilliseconds(250)));
            #endregion
        }
    }
}
