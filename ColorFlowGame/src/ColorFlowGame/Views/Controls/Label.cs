/*
 * Font label that starts in the theme text colour; the short constructor chains to the full one
 * with default FTextParams.
 */
namespace ColorFlowGame.Views.Controls
{
    public class Label : FLabel
    {
        public Label(string fontName, string text) : this(fontName, text, new FTextParams())
        {
            color = Theme.Instance.TextColor;
        }

        public Label(string fontName, string text, FTextParams textParams) : base(fontName, text, textParams)
        {
            color = Theme.Instance.TextColor;
        }
    }
}
