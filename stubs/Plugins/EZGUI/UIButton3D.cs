// EZGUI stand-in: a button made of a 3D object.
public class UIButton3D : UIButton
{
}
