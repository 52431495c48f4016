/*
 * Strategies that reposition cards on a canvas: the base layout leaves cards where they are, and
 * the tile layout stacks them in columns.
 */
namespace ko2co
{
    public class CtkLayouter
    {
        public virtual void Layout(CtkCanvas canvas, CtkCard[] cards)
        {

        }
    }

    public class CtkTileLayouter : CtkLayouter
    {
        /**
         * 横に敷き詰める
         */
        public override void Layout(CtkCanvas canvas, CtkCard[] cards)
        {
            // Uses a fixed 140x60 cell with 10-pixel gaps, not each card's own size, and fills
            // each column downward, starting a new column to the right once the next centre
            // reaches the canvas height. With a height of 200, centres fall at y 50, 120 and 190,
            // and the fourth card starts a new column at x 240, y 50.
            int sizeX = 140;
            int sizeY = 60;
            int ofsX = 10;
            int ofsY = 10;
            int x = 20 + (sizeX >> 1);
            int y = 20 + (sizeY >> 1);

            int cw = canvas.Width;
            int ch = canvas.Height;

            int cx = x;
            int cy = y;
            for(int i=0;i<cards.Length;i++)
            {
                cards[i].CX = cx;
                cards[i].CY = cy;

                cy += sizeY + ofsY;
                if(cy >= ch)
                {
                    cx += sizeX + ofsX;
                    cy = y;
                }
            }
        }
    }
}
