// EZGUI stand-in: a sprite of one image.
public class SimpleSprite : SpriteRoot
{
}
