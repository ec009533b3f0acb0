// Stand-in for NGUI's UIButtonColor (Tasharen NGUI add-on): base of UIButton; colours are not rendered.
public class UIButtonColor : UIWidgetContainer
{
}
