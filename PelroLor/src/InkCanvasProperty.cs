/*
 * Holds the pen and layout settings for an ink canvas as a bindable object that raises
 * PropertyChanged from its setters. Colour, width and pen type all write into one
 * DrawingAttributes instance, and those setters raise the DrawAttributes notification so bindings
 * read it again. PenType decides how Height follows Width, and setting either DrawLength or
 * PenType recomputes Height from the current Width. ItemMode has to be set before ItemHeight and
 * ItemWidth, because those setters halve the incoming value according to the mode at the moment
 * they run.
 */
namespace PelroLor {
    using System.Media;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;

    public class InkCanvasProperty : System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Field
        private byte itemMode;
        private double _itemHeight;
        private double _itemWidth;
        private System.Windows.Controls.InkCanvasEditingMode _inkMode;
        private System.Windows.Media.Color _color;
        private System.Windows.Ink.DrawingAttributes _drawAttributes;
        private byte _pentype;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="InkCanvasProperty"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="color">The color.</param>
        public InkCanvasProperty(System.Windows.Controls.InkCanvasEditingMode value,Color color)
        {
            // Starts in mode 3, so until ItemMode changes, both item sizes are stored at half of
            // what is assigned.
            this.itemMode = 3;
            this._drawAttributes = new System.Windows.Ink.DrawingAttributes();
            this._drawAttributes.Color = color;
            this._color = color;
            this._inkMode = value;
            this._pentype = 0;
        }

        public byte ItemMode { 
            get { return itemMode; }
            set
            {
                itemMode = value;
                OnPropertyChanged("ItemMode");
            }
        }
        public double ItemHeight {
            get
            {
                return _itemHeight;
            }
            set
            {
                // Modes 1 and 3 halve the height. In mode 3, assigning 600 stores 300, while in
                // mode 2 it stores 600. Changing ItemMode later does not rescale a value already
                // stored.
                if (itemMode == 1 || itemMode == 3)
                    _itemHeight = value / 2;
                else _itemHeight = value;
                OnPropertyChanged("ItemHeight");
            }
        }
        public double ItemWidth {
            get
            {
            return _itemWidth;
            }
            set
            {
                // Modes 2 and 3 halve the width, so mode 3 halves both sizes and any mode other
                // than 1, 2 or 3 keeps both as given.
                if(itemMode == 2 || itemMode == 3)
                    _itemWidth = value /2;
                else _itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        #region Properties
        public System.Windows.Controls.InkCanvasEditingMode InkMode
        {
            get
            {
                return _inkMode;
            }
            set
            {
                _inkMode = value;
                OnPropertyChanged("InkMode");
            }
        }
        public Color ColorPen
        {
            get
            {
                return _color;
            }
            set
            {
                // Updates both the field and the shared attributes, and raises both names so
                // bindings to either one refresh.
                _color = value;
                _drawAttributes.Color = value;
                OnPropertyChanged("DrawAttributes");
                OnPropertyChanged("ColorPen");
            }
        }
        public DrawingAttributes DrawAttributes
        {
            get
            {
                return _drawAttributes;
            }
            set
            {
                // Replacing the object breaks its link with _color: ColorPen keeps returning the
                // old colour until it is set again. Later DrawLength and PenType changes apply to
                // the new object.
                _drawAttributes = value;
                OnPropertyChanged("DrawAttributes");
            }
        }
        public double DrawLength
        {
            get
            {
                return _drawAttributes.Width;
            }
            set
            {
                _drawAttributes.Width = value;

                // Pen type 0 keeps Height equal to Width. Pen type 1 makes it three times as tall,
                // so width 4 gives height 12. Any other type changes only Width.
                switch (_pentype)
                {
                    case 0:
                        _drawAttributes.Height = value;
                        break;
                    case 1:
                        _drawAttributes.Height = value * 3;
                        break;
                }
                
                OnPropertyChanged("DrawAttributes");
            }
        }
        public byte PenType
        {
            get
            {
                return _pentype;
            }
            set
            {
                _pentype = value;
                // Reapplies the height rule to the current width, so going from 1 to 0 at width 4
                // takes height from 12 back to 4. Values other than 0 and 1 are stored but leave
                // tip, highlighter and height unchanged.
                switch (value)
                {
                    case 0:
                        this._drawAttributes.StylusTip = System.Windows.Ink.StylusTip.Ellipse;
                        this._drawAttributes.IsHighlighter = false;
                        _drawAttributes.Height = _drawAttributes.Width;
                        break;
                    case 1:
                        this._drawAttributes.StylusTip = System.Windows.Ink.StylusTip.Rectangle;
                        this._drawAttributes.IsHighlighter = true;
                        _drawAttributes.Height = _drawAttributes.Width * 3;
                        break;
                }
                OnPropertyChanged("DrawAttributes");
            }
        }
        #endregion
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot leave a null to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
    }
}
