namespace PelroLor
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Borderless Windows Forms window that LightDX draws the live video into. VideoChannel sizes and
    /// places it over its borderHost and makes it a child of its own window (InitializedForm); the
    /// transparent WinCanvas lies over it.
    /// </summary>
    public partial class WinForm : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WinForm"/> class.
        /// </summary>
        public WinForm()
        {
            // VideoChannel sets Location before Show, so the form must not place itself.
            this.StartPosition = FormStartPosition.Manual;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.BackColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// The window handle given to LightDXDLL.AD_SetupParentWindow; the video is drawn in it.
        /// Reading it creates the handle if the form has not been shown yet.
        /// </summary>
        public IntPtr UseHandle
        {
            get { return this.Handle; }
        }
    }
}
