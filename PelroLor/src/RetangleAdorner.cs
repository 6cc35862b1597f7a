/*
 * Draws a single 8-unit spring-green square centred on one of the adorned element's corners or
 * edge midpoints, chosen by a byte code fixed in the constructor.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelroLor
{
    public class RetangleAdorner : Adorner
    {
        //The side to draw the Adorner on.
        private byte locationType;
        // Used to draw the adorner.
        private Brush renderBrush;
        Color color;
        public byte LocationType
        {
            get
            {
                return this.locationType;
            }
        }
        /// <summary>
        /// Side length of the handle square, in WPF device-independent units.
        /// </summary>
        private double length = 8.0;

        public RetangleAdorner(UIElement adornedElement, byte locateValue) : base(adornedElement)
        {
            locationType = locateValue;
            color = Colors.SpringGreen;
            renderBrush = new SolidColorBrush(color);
        }
		
		// Override the OnRender method to draw a small square handle at the chosen point of the AdornedElement.
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Starts as the element's full bounds at (0,0), so the switch only has to move the
            // location.
            Rect rect = new Rect(AdornedElement.RenderSize);

            // Move the rectangle's location to the chosen handle point.
            switch (locationType)
            {
                // Codes: 0 and any value above 7 keep the top-left corner; 1 is top middle, 2 top
                // right, 3 left middle, 4 right middle, 5 bottom left, 6 bottom middle and 7
                // bottom right.
                case 1:
                    rect.X = rect.Width / 2;
                    break;
                case 2:
                    rect.X = rect.Right;
                    break;
                case 3:
                    rect.Y = rect.Height / 2;
                    break;
                case 4:
                    rect.Y = rect.Height / 2;
                    rect.X = rect.Right;
                    break;
                case 5:
                    rect.Location = rect.BottomLeft;
                    break;
                case 6:
                    rect.Y = rect.Bottom;
                    rect.X = rect.Width / 2;
                    break;
                case 7:
                    rect.Location = rect.BottomRight;
                    break;
                default:
                    break;
            }

            Size size = new Size(length, length);
            // The offset is applied before the size shrinks, so the square is centred on the
            // chosen point: for a 100x60 element with code 4 the point is (100,30) and the square
            // spans 96..104 by 26..34.
            rect.Offset(-size.Width / 2, -size.Height / 2);
            rect.Size = size;
            drawingContext.DrawRectangle(renderBrush, null, rect);
        }
    }
}
