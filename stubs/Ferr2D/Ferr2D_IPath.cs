// Stand-in for Ferr2D's Ferr2D_IPath (Ferr2D terrain add-on): the interface of a path component.
public interface Ferr2D_IPath
{
}
