namespace PelroLor
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;

    /// <summary>
    /// NewTextDialog.xaml 的互動邏輯
    /// </summary>
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class NewTextDialog : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        #region Public Field

        public static System.Drawing.Font font;

        public static string word;

        /// <summary>
        /// Textblock used to pre- view scaled text
        /// </summary>
        public static TextBlock textBlock;

        /// <summary>
        /// 字體選取Dialog
        /// </summary>
        private static System.Windows.Forms.FontDialog fontDialog;

        #endregion Public Field

        #region Private Field

        /// <summary>
        /// Used to scale the dialog
        /// </summary>
        internal System.Windows.Media.ScaleTransform mainScale;

        /// <summary>
        /// 文字輸入框
        /// </summary>
        internal System.Windows.Controls.TextBox textBox;

        /// <summary>
        /// 開啟字體對話窗
        /// </summary>
        internal System.Windows.Controls.Button btnFont;

        /// <summary>
        /// 確認並記錄文字 (記錄於 "word")
        /// </summary>
        internal System.Windows.Controls.Button btnOK;

        private bool _contentLoaded;

        #endregion Private Field

        /// <summary>
        /// Gets or sets the text font.
        /// </summary>
        /// <value>The text font.</value>
        public System.Drawing.Font TextFont
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
                textBox.FontFamily = new System.Windows.Media.FontFamily(value.FontFamily.Name);
            }
        }

        static NewTextDialog()
        {
            word = string.Empty;
            fontDialog = new System.Windows.Forms.FontDialog();
            font = new System.Drawing.Font(fontDialog.Font.FontFamily, fontDialog.Font.SizeInPoints);
            textBlock = new System.Windows.Controls.TextBlock();
            textBlock.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
            textBlock.FontWeight = font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            textBlock.FontStyle = font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewTextDialog"/> class.
        /// </summary>
        public NewTextDialog()
        {
            App.LoadLanguage(this);
            this.InitializeComponent();

            this.textBox.Text = word;
            this.textBox.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);

            try
            {
                double ratio = Convert.ToDouble(App.ConfigMain["UiScale"]);
                this.mainScale.ScaleX = ratio;
                this.mainScale.ScaleY = ratio;
            }
            catch (Exception ex) 
            { 
                MessageBox.Show(ex.Message,"CONFIG");
            }

        }

        #region Private Event Method

        /// <summary>
        /// Called when [btn font click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void btnFont_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (fontDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                this.TextFont = fontDialog.Font;
                NewTextDialog.textBlock.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
                NewTextDialog.textBlock.FontWeight = font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                NewTextDialog.textBlock.FontStyle = font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            }
        }

        /// <summary>
        /// Called when [BTN ok click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            word = this.textBox.Text;
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the MouseDown event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Handles the KeyDown event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                textBox.SelectedText = Environment.NewLine;
                textBox.Select(textBox.SelectionStart + Environment.NewLine.Length, 0);
                e.Handled = true;
            }
        }
        #endregion Private Event Method

        #region Private Method
        #region IComponentConnector Members

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;

            System.Uri resourceLocater = new System.Uri("/PelroLor;component/newtextdialog.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Connects the specified connection id.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="target">The target.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((PelroLor.NewTextDialog)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Window_MouseDown);
                    return;
                case 2:
                    this.mainScale = ((System.Windows.Media.ScaleTransform)(target));
                    return;
                case 3:
                    this.textBox = ((System.Windows.Controls.TextBox)(target));
                    this.textBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.textBox_KeyDown);
                    return;
                
                case 4:
                    this.btnFont = ((System.Windows.Controls.Button)(target));
                    this.btnFont.Click += new System.Windows.RoutedEventHandler(this.btnFont_Click);
                    return;
                case 5:
                    this.btnOK = ((System.Windows.Controls.Button)(target));
                    this.btnOK.Click += new System.Windows.RoutedEventHandler(this.btnOK_Click);
                    return;
            }
            this._contentLoaded = true;
        }
        #endregion IComponentConnector Members

        #endregion Private Method
    }
}
