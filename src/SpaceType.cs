/// <summary>
/// The view space for a session; the tests expect space3D to use no inside view.
/// </summary>
public enum SpaceType
{
    space2D,
    space3D,
    space2D_and_space3D
}
