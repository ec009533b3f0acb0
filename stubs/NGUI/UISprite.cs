// Stand-in for NGUI's UISprite (Tasharen NGUI add-on): holds the name of its atlas sprite; renders nothing.
public class UISprite : UIBasicSprite
{
  public string spriteName { get; set; }
}
