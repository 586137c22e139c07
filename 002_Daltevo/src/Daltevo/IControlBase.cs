namespace Daltevo
{
    /// <summary>
    /// Marks the two control base classes; no member is read through it.
    /// </summary>
    public interface IControlBase
    {
    }
}
