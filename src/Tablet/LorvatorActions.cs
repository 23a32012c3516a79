namespace Lorvator.ActionPoint.Tablet
{
    /// <summary>
    /// The actions of the LorvatorAction type, which the editor does not offer; this program names
    /// none of them.
    /// </summary>
    public enum LorvatorActions
    {
    }
}
