// EZGUI stand-in: an animated sprite from a packed atlas.
public class PackedSprite : AutoSpriteBase
{
}
