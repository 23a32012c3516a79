namespace Lorvator.Languages
{
    /// <summary>
    /// A window that takes its texts from the strings table.
    /// </summary>
    public interface ILocalizable
    {
        void Localize();
    }
}
